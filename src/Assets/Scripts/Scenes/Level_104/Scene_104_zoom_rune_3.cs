/*
 * Zoom on the third rune, built like the first. Applying "105_rune_3" sets "104_run3_set", plays
 * the rune animation and reveals the slingshot. Taking "104_slingshot_gum" sets
 * "104_slingshot_took" and closes the zoom after 1.5 s, or at once if it was already taken. The
 * hourglass scene shows the rune and hides the slingshot from these flags.
 */
using UnityEngine;

public class Scene_104_zoom_rune_3 : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyRune;

    [SerializeField]
    private ActiveZone m_zoneTakeSlingshot;

    [SerializeField]
    private Sprite m_layerSlingshot;

    [SerializeField]
    private CompositionSequence m_animationRune;

    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneApplyRune, "104_rune_slingshot", "104_rune_slingshot1");
        m_animationRune.Stop();
        m_zoneTakeSlingshot.Hide();
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("105_rune_3", m_zoneApplyRune, delegate(Task task)
        {
            m_zoneApplyRune.Hide();
            if (!task.complete)
            {
                GameState.Set("104_run3_set", true);
                PlaySound("104/magic_1", false);
                m_animationRune.Play();
                m_animationRune.onFinish = delegate
                {
                    m_zoneTakeSlingshot.Show();
                };
            }
            else
            {
                // Already applied: skips the sound and the onFinish wait, and shows the slingshot
                // zone right away.
                m_animationRune.Rewind(false);
                m_animationRune.Rewind(true);
                m_zoneTakeSlingshot.Show();
            }
        }, false);
        AddFindToolTask("104_slingshot_gum", m_layerSlingshot.gameObject, m_zoneTakeSlingshot, delegate(Task task)
        {
            if (!task.complete)
            {
                GameState.Set("104_slingshot_took", true);
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        });
    }
}

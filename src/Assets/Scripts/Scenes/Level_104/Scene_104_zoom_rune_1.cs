/*
 * Zoom on the first rune. Applying the "107_rune_1" tool sets "104_run1_set", plays the rune
 * animation and then reveals the tape; taking the tape sets "104_tape_took". The hourglass scene's
 * ValidateLayers reads both flags, and the zoom disables itself once the tape is gone.
 */
using UnityEngine;

public class Scene_104_zoom_rune_1 : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyRune;

    [SerializeField]
    private ActiveZone m_zoneTakeTape;

    [SerializeField]
    private Sprite m_layerTape;

    [SerializeField]
    private CompositionSequence m_animationRune;

    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneApplyRune, "104_rune_tape", "104_rune_tape1");
        m_animationRune.Stop();
        m_zoneTakeTape.Hide();
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("107_rune_1", m_zoneApplyRune, delegate(Task task)
        {
            m_zoneApplyRune.Hide();
            if (!task.complete)
            {
                GameState.Set("104_run1_set", true);
                PlaySound("104/magic_1", false);
                m_animationRune.Play();
                m_animationRune.onFinish = delegate
                {
                    m_zoneTakeTape.Show();
                };
            }
            else
            {
                // Already applied: skips the sound and the wait for onFinish, and reveals the tape
                // zone directly.
                m_animationRune.Rewind(false);
                m_animationRune.Rewind(true);
                m_zoneTakeTape.Show();
            }
        }, false);
        AddFindToolTask("104_tape", m_layerTape.gameObject, m_zoneTakeTape, delegate(Task task)
        {
            if (!task.complete)
            {
                GameState.Set("104_tape_took", true);
                // Closes the zoom 1.5 s after a fresh pickup; when the tape was already taken it
                // closes at once.
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        });
    }
}

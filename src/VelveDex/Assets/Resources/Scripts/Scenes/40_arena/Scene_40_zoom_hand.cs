/*
 * Zoom on Laura's hand where the dreamcatcher tool is applied, with a click tip that depends on
 * whether that tool is owned. Applying it swaps the hand for its second pose and fades in the
 * dreamcatcher and shadow. The first time, it sets "40_dreamcatcher_applied" and disables after
 * 1.5 seconds; Laura's zoom reads that flag on close and loads the outro.
 */
using UnityEngine;

public class Scene_40_zoom_hand : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyDreamcatcher;

    [SerializeField]
    private Sprite m_layerDreamcatcher;
    [SerializeField]
    private Sprite m_layerFinger;
    [SerializeField]
    private Sprite m_layerHand;
    [SerializeField]
    private Sprite m_layerHandSecond;
    [SerializeField]
    private Sprite m_layerShadow;

    public override void Awake()
    {
        base.Awake();

        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyDreamcatcher.name, "40_dreamcatcher_parts_found", true);

        if (!GameState.Has("get_dreamcatcher_tool"))
            ShowTipOnClick(m_zoneApplyDreamcatcher, new string[] { "40_no_dreamcatcher" });
        else
            ShowTipOnClick(m_zoneApplyDreamcatcher, new string[] { "40_have_dreamcatcher" });

        m_layerDreamcatcher.Hide();
        m_layerFinger.Hide();
        m_layerHandSecond.Hide();
        m_layerShadow.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("40_dreamcatcher", m_zoneApplyDreamcatcher, (Task task) =>
        {
            m_zoneApplyDreamcatcher.Hide();
            m_layerHand.Hide();
            m_layerHandSecond.Show();
            m_layerFinger.Show();
            m_layerDreamcatcher.ShowAndFadeIn();
            m_layerShadow.ShowAndFadeIn();

            // Both branches show the applied layers first, so a completed task restores the
            // finished picture before disabling.
            if (!task.complete)
            {
                GameState.Set("40_dreamcatcher_applied", true);
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        }, false);
    }
}

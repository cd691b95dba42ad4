/*
 * Close-up of the angry flower. It starts the flower sound in Start. Applying the feather sets
 * "22_feather_applied", swaps the cycle animation for the feather animation and disables the view
 * when that finishes. If the task is already complete, the view is disabled at once. The forest
 * scene reads the same flag to play Tim's release.
 */
using UnityEngine;

public class Scene_22_zoom_angry_flower : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyFeather;
    [SerializeField]
    private CompositionSequence m_animationApplyFeather;
    [SerializeField]
    private CompositionSequence m_animationCycle;

    public override void Awake()
    {
        base.Awake();

        // Clicking the zone without the right tool shows one of three help tips.
        ShowTipOnClick(m_zoneApplyFeather, "22_tim_help_1", "22_tim_help_2", "22_tim_help_3");
        m_animationApplyFeather.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        PlaySound("22/angry_flower", true);
        AddApplyToolTask("23_feather", m_zoneApplyFeather, delegate(Task task) {
            m_zoneApplyFeather.Hide();
            if (!task.complete) {
                PlaySound("22/22_pero", false);
                GameState.Set("22_feather_applied", true);
                m_animationCycle.StopAndHide();
                m_animationApplyFeather.ShowAndPlay();
                m_animationApplyFeather.onFinish = delegate(CompositionSequence a) {
                    Disable();
                };
            } else
                Disable();
        }, false);
    }
}

/*
 * Lets the player apply the milk tool to the plate. The first application sets 17_milk_done, which
 * the chair zoom reads to remove the sleeping cat and show the clasp. It then plays the pouring
 * animation and calls DisableAt with that animation's duration. An already complete task calls
 * Disable at once.
 */
using UnityEngine;

public class Scene_17_zoom_plate : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyMilk;
    [SerializeField]
    private CompositionSequence m_animationApplyMilk;
    
    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneApplyMilk, new string[] { "17_milk_click" });

        m_animationApplyMilk.Stop();
        m_animationApplyMilk.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("20_milk", m_zoneApplyMilk, (Task task) =>
        {
            m_zoneApplyMilk.Hide();
            if (!task.complete)
            {
                GameState.Set("17_milk_done", true);
                PlaySound("17/zoom_plate");
                m_animationApplyMilk.ShowAndPlay();
                DisableAt(m_animationApplyMilk.duration);
            }
            else
            {
                Disable();
            }
        }, false);
    }

}

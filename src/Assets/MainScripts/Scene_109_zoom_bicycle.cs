/*
 * Bicycle close-up: applying 110_screwdriver plays the screwdriver animation, then the bell sound,
 * and flies the ring bell to the inventory panel, where 109_ring_bell is added and the inventory
 * reloaded.
 */
using UnityEngine;


public class Scene_109_zoom_bicycle : ZoomScene
{
    [SerializeField] ActiveZone m_zoneApplyScrewdriver;
    [SerializeField] Sprite m_layerRingBell;
    [SerializeField] CompositionSequence m_animationApplyScrewdriver;
    [SerializeField] CompositionSequence m_animationStripes;


    public override void Awake()
    {
        base.Awake();

        m_animationApplyScrewdriver.Stop();
        m_animationStripes.Play();
        ShowTipOnClick(m_zoneApplyScrewdriver, "109_bell", "109_bell1");
    }


    public override void Start()
    {
        base.Start();

        AddApplyToolTask("110_screwdriver", m_zoneApplyScrewdriver, (task) =>
        {
            m_zoneApplyScrewdriver.Hide();

            if (!task.complete)
            {
                PlaySound("109/screwdriver", false);
                m_animationApplyScrewdriver.Play();

                m_animationApplyScrewdriver.onFinish = (finish) =>
                {
                    PlaySound("109/bell", false);

                    ToolFoundScreen.FlyToPanel(m_layerRingBell, (a) =>
                    {
                        Tools.Add("109_ring_bell");
                        InventoryPanel.Reload(true);
                    });
                };

                // The disable delay is counted from now, so it falls 1.5 after the animation ends:
                // a 2 animation disables at 3.5. A completed task disables at once with no tool
                // added.
                DisableAt(m_animationApplyScrewdriver.duration + 1.5f);
            }
            else
            {
                Disable();
            }
        }, false);
    }
}

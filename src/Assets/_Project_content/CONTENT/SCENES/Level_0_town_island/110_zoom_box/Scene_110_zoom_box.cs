/*
 * Runs the box close-up: applying the crowbar opens the box and reveals a shovel and a brush to
 * collect. The crowbar flag it sets is what the house interior reads to show the open box. A
 * composite task over both finds disables the scene once both are taken.
 */
using UnityEngine;

public class Scene_110_zoom_box : ZoomScene
{
    //////////////////////////////////////////////////////////////////////////
    // properties

    // zoom graphic
    [SerializeField] private Sprite m_layerShovel;
    [SerializeField] private Sprite m_layerBrush;

    // zoom zone
    [SerializeField] private ActiveZone m_zoneApplyCrowbar;
    [SerializeField] private ActiveZone m_zoneTakeShovel;
    [SerializeField] private ActiveZone m_zoneTakeBrush;

    [SerializeField] private CompositionSequence m_animationOpeningBox;

    public override void Awake()
    {
        base.Awake();
        // The opening animation is stopped and both take zones are hidden, so nothing in the box
        // can be taken before it opens.
        m_animationOpeningBox.Stop();

        m_zoneTakeBrush.Hide();
        m_zoneTakeShovel.Hide();

        // zone apply crowbar
        ShowTipOnClick(m_zoneApplyCrowbar, new string[] { "110_box" });
    }

    public override void Start()
    {
        base.Start();

        // apply crowbar task
        AddApplyToolTask("108_crowbar", m_zoneApplyCrowbar, delegate(Task task)
        {
            m_zoneApplyCrowbar.Hide();

            // A new opening plays with sound and shows the take zones only in onFinish. When the
            // task is already complete, both Rewind calls run and the zones show at once.
            if (!task.complete)
            {
                PlaySound("110/zoom_open_box");
                GameState.Set("110_crowbar_applied", true);
                m_animationOpeningBox.Play();
                m_animationOpeningBox.onFinish = delegate(CompositionSequence finish)
                {
                    m_zoneTakeBrush.Show();
                    m_zoneTakeShovel.Show();
                };
            }
            else
            {
                m_animationOpeningBox.Rewind();
                m_animationOpeningBox.Rewind(true);

                m_zoneTakeBrush.Show();
                m_zoneTakeShovel.Show();
            }
        }, false);

        // Each find hides its own zone, and both tasks go into the composite below.
        Task[] findTasks = new Task[] 
        {
            AddFindToolTask("110_shovel", m_layerShovel.gameObject, m_zoneTakeShovel, delegate(Task task)
            {
                m_zoneTakeShovel.Hide();

                if (!task.complete)
                { 
                
                }
            }),

            AddFindToolTask("110_brush", m_layerBrush.gameObject, m_zoneTakeBrush, delegate(Task task)
            {
                m_zoneTakeBrush.Hide();

                if (!task.complete)
                { 
                
                }
            })
        };

        // find all parts task
        CompositeTask composition = MakeCompositeTask("110_box_unused", findTasks);
        // Fires when both the shovel and brush finds are done, and the scene disables 1.5 later.
        composition.onComplete += delegate(Task a)
        {
            DisableAt(1.5f);
        };
    }
}

/*
 * Runs the bed close-up: applying the knife cuts the mattress and reveals a screwdriver and a
 * planet, while a rune can be taken from the start. A composite task over the three finds disables
 * the scene once all are collected. The knife is shared with the wheel close-up, and
 * CheckApplyKnife resets the tool once both scenes have used it.
 */
using UnityEngine;

public class Scene_110_zoom_bed : ZoomScene
{
    //////////////////////////////////////////////////////////////////////////
    // properties

    // zoom zone
    [SerializeField] private ActiveZone m_zoneApplyKnife;
    [SerializeField] private ActiveZone m_zoneTakeScrewdriver;
    [SerializeField] private ActiveZone m_zoneTakeRune;
    [SerializeField] private ActiveZone m_zoneTakePlanet;

    // zoom graphic
    [SerializeField] private Sprite m_layerRune;
    [SerializeField] private Sprite m_layerScrewdriver;
    [SerializeField] private Sprite m_layerPlanet;

    [SerializeField] private CompositionSequence m_animationCuttingMattress;


    public override void Awake()
    {
        base.Awake();

        // zoneApplyKnife
        ShowTipOnClick(m_zoneApplyKnife, new string[] { "110_seam" });

        // zoneTakeScrewdriver + zoneTakePlanet
        m_zoneTakeScrewdriver.Hide();
        m_zoneTakePlanet.Hide();

        m_animationCuttingMattress.Stop();
    }

    public override void Start()
    {
        base.Start();

        // apply knife task
        AddApplyToolTask("104_knife", m_zoneApplyKnife, delegate(Task task)
        {
            m_zoneApplyKnife.Hide();

            // A new cut plays with sound and shows the zones only in onFinish. An already complete
            // task rewinds and shows them at once.
            if (!task.complete)
            {
                PlaySound("110/zoom_matras");
                // Set before CheckApplyKnife so that the wheel scene's check sees this use later.
                GameState.Set("110_knife_applied", true);
                CheckApplyKnife();
                m_animationCuttingMattress.Play();
                m_animationCuttingMattress.onFinish = delegate(CompositionSequence finish)
                {
                    m_zoneTakeScrewdriver.Show();
                    m_zoneTakePlanet.Show();
                };
            }
            else
            {
                m_animationCuttingMattress.Rewind();
                m_animationCuttingMattress.Rewind(true);

                m_zoneTakeScrewdriver.Show();
                m_zoneTakePlanet.Show();
            }
        }, true);

        // All three finds feed the composite, and the rune needs no knife, so it can be found
        // first.
        Task[] findTasks = new Task[] 
        {
            AddFindToolTask("106_planets#2", m_layerPlanet.gameObject, m_zoneTakePlanet, delegate(Task task)
            { 
                m_zoneTakePlanet.Hide();

                if (!task.complete)
                { 
                
                }
            }),

            AddFindToolTask("110_screwdriver", m_layerScrewdriver.gameObject, m_zoneTakeScrewdriver, delegate(Task task)
            {
                m_zoneTakeScrewdriver.Hide();
                
                if (!task.complete)
                { 
                
                }
            }),

            AddFindToolTask("110_rune_2", m_layerRune.gameObject, m_zoneTakeRune, delegate(Task task)
            {
                if (!task.complete)
                { 
                
                }
            })
        };

        // find all parts task
        CompositeTask composition = MakeCompositeTask("110_find", findTasks);
        // Fires after the planet, screwdriver and rune are all found. For example, if the rune is
        // taken last, the scene disables 1.5 after it.
        composition.onComplete = delegate(Task complete)
        {
            DisableAt(1.5f);
        };
    }
    /// <summary>
    /// Drops the held knife. If the wheel scene also applied it (109_knife_applied), the knife's
    /// state is set to 0 and the inventory reloads.
    /// </summary>
    private void CheckApplyKnife()
    {
        GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
        if (GameState.Has("109_knife_applied"))
        {
            Tools.Get("104_knife").state = 0;
            InventoryPanel.Reload(true);
        }
    }
}

/*
 * Runs the wheel close-up: finding the green key reveals the knife zone, and applying the knife
 * plays the cut, flies the wheel into the inventory and disables the scene. The knife is shared
 * with the bed close-up, and each scene sets its own applied flag.
 */
using UnityEngine;

public class Scene_109_zoom_wheel : ZoomScene
{
    //////////////////////////////////////////////////////////////////////////
    // properties

    // wheel scene
    [SerializeField] private ActiveZone m_zoneApplyKnife;
    [SerializeField] private ActiveZone m_zoneTakeKeyGreen;

    // wheel graphic
    [SerializeField] private Sprite m_layerKeyGreen;
    [SerializeField] private Sprite m_layerWheel;

    [SerializeField] private CompositionSequence m_animationApplyKnife;

    public override void Awake()
    {
        base.Awake();

        // zoneApplyKnife
        ShowTipOnClick(m_zoneApplyKnife, new string[] { "109_wheel", "109_wheel1" });

        // wheel zone
        m_zoneApplyKnife.Hide();
        m_animationApplyKnife.Stop();
    }

    public override void Start()
    {
        base.Start();

        // green key task
        AddFindToolTask("109_key_green", m_layerKeyGreen.gameObject, m_zoneTakeKeyGreen, delegate(Task task)
        {
            // The knife zone shows only once the key task callback has run, whether the task is
            // new or already complete.
            m_zoneApplyKnife.Show();

            if (!task.complete)
            { 

            }
        });

        // apply knife task
        AddApplyToolTask("104_knife", m_zoneApplyKnife, delegate(Task task)
        {
            m_zoneApplyKnife.Hide();

            if (!task.complete)
            {
                // This scene's flag is set before CheckApplyKnife so that the bed scene's check
                // can see it later.
                GameState.Set("109_knife_applied", true);
                CheckApplyKnife();
                m_animationApplyKnife.Play();

                m_animationApplyKnife.onFinish = delegate(CompositionSequence a)
                {
                    ToolFoundScreen.FlyToPanel(m_layerWheel, delegate(ToolFoundScreen b)
                        {
                            Tools.Add("109_wheel");
                            InventoryPanel.Reload(true);
                        });
                };

                // Disables 1.5 after the cut animation ends; for example, a 2-second animation
                // gives DisableAt(3.5).
                DisableAt(m_animationApplyKnife.duration + 1.5f);
            }
            else
            {
                Disable();
            }
        }, true);
    }
    /// <summary>
    /// Drops the held knife. Once the bed scene has also used it (110_knife_applied), the knife's
    /// state is set to 0 and the inventory reloads.
    /// </summary>
    private void CheckApplyKnife()
    {
        GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
        if (GameState.Has("110_knife_applied"))
        {
            Tools.Get("104_knife").state = 0;
            InventoryPanel.Reload(true);
        }
    }
}

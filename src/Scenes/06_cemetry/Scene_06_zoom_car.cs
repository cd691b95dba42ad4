/*
 * Applying the towing cable shows the cable layer and, the first time, sets 06_cable_show and
 * closes after 1.5 s; the main scene's ValidateLayers reads that flag to draw the cable on the
 * car. When the task is already complete, the zoom disables itself at once.
 */
using UnityEngine;

public class Scene_06_zoom_car : ZoomScene
{
    [SerializeField] private Sprite m_layerCable;
    [SerializeField] private ActiveZone m_zoneApplyCable;

    public override void Awake()
    {
        base.Awake();
        // Слои
        m_layerCable.Hide();

        // Подсказки
        ShowTipOnClick(m_zoneApplyCable, "06_click_on_cable");
    }

    public override void Start()
    {
        base.Start();

        // ApplyTool
        AddApplyToolTask("09_towing_cable", m_zoneApplyCable, (task) =>
        {
            m_zoneApplyCable.Hide();
            ShowItemForTask(m_layerCable, task);
            if (!task.complete)
            {
                ShowTip("06_apply_cable");
                GameState.Set("06_cable_show", true);
                this.DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        }, false);

        RecalcTasksFlag();
    }
}

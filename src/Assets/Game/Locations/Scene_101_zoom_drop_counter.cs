/*
 * A zoom on the drop counter where the drug is applied. The first application sets
 * 101_laura_slept, which the laboratory reads in ValidateLayers once this zoom closes.
 */
using UnityEngine;

public class Scene_101_zoom_drop_counter : ZoomScene {
    [SerializeField] private ActiveZone m_zoneApplyDrug;
    [SerializeField] private GameContainer m_layerBottle;

    public override void Awake() {
        base.Awake();

        ShowTipOnClick(m_zoneApplyDrug, "101_drop_counter");

        m_layerBottle.Hide();
    }

    public override void Start() {
        base.Start();

        AddApplyToolTask(
            "102_drug",
            m_zoneApplyDrug,
            delegate(Task task) {
                m_zoneApplyDrug.Hide();
                m_layerBottle.Show();

                // The first completion closes the zoom through DisableAt(1), while a restored task
                // closes it at once through Disable.
                if (!task.complete) {
                    GameState.Set("101_laura_slept", true);

                    DisableAt(1);
                } else {
                    Disable();
                }
            },
            false
        );
    }
}

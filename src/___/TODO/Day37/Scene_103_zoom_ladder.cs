/*
 * A zoom view where applying the 103_steps tool places the ladder. The first time, it sets
 * 103_stairs_set, which the dreamworld scene reads on return, and closes after 1 s.
 */
using UnityEngine;

public class Scene_103_zoom_ladder : ZoomScene {
    [SerializeField] private ActiveZone m_zoneApplyLadder;
    [SerializeField] private Sprite m_layerLadder;

    public override void Awake() {
        base.Awake();
        
        ShowTipOnClick(m_zoneApplyLadder, new string[]{ "103_click_without_ladder" });
        
        m_layerLadder.Hide();
    }

    public override void Start() {
        base.Start();
        
        AddApplyToolTask("103_steps", m_zoneApplyLadder, task => {
            m_zoneApplyLadder.Hide();
            m_layerLadder.Show();
            if (!task.complete) {
                GameState.Set("103_stairs_set");
                DisableAt(1.0f);
            } else {
                Disable();
            }
        }, false);
    }
}

/*
 * A zoom on the red lock. Applying 108_key_red sets 103_professor_released, which the dreamworld
 * scene turns into the sandglass cutscene when this zoom closes. Trying the green or yellow key
 * shows the wrong-key tip instead.
 */
using UnityEngine;

public class Scene_103_zoom_lock_red : ZoomScene {
    [SerializeField] private ActiveZone m_zoneApplyKey;
    [SerializeField] private Sprite m_layerKey;
    [SerializeField] private Sprite m_layerKeyPush;

    public override void Awake() {
        base.Awake();
        
        ShowTipOnClick(m_zoneApplyKey, new string[]{ "103_red_lock" });
        
        m_layerKey.Hide();
        m_layerKeyPush.Hide();
    }

    public override void Start() {
        base.Start();
        
        AddApplyToolTask("108_key_red", m_zoneApplyKey, task => {
            m_zoneApplyKey.Hide();
            // The first time, the key layer appears and crossfades to the pushed-key layer after
            // 0.5 s, halfway through the 1 s before the view closes. On restore the view closes
            // with no animation.
            if (!task.complete) {
                GameState.Set("103_professor_released");
                
                m_layerKey.Show();
                AddTimer(0.5f, t => {
                    m_layerKey.FadeOutAndHide();
                    m_layerKeyPush.ShowAndFadeIn();
                });

                DisableAt(1.0f);
            } else {
                Disable();
            }
        }, false);
    }

    public override void OnWrongTool(ApplyToolTask task) {
        string toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;
        if (task.trigger == m_zoneApplyKey) {
            switch (toolName) {
                case "109_key_green":
                case "108_key_yellow":{
                    ShowTip("103_on_wrong_key");
                    break;
                }
                default: {
                    base.OnWrongTool(task);
                    break;
                }
            }
        } else {
            base.OnWrongTool(task);
        }
    }
}

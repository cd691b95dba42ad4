using UnityEngine;

/// <summary>
/// A zoom on the yellow lock. Applying 108_key_yellow opens it and exposes the diamond sign, and
/// taking the sign closes the view after 1.5 s. Trying the red or green key shows the wrong-key
/// tip.
/// </summary>
public class Scene_103_zoom_lock_yellow : ZoomScene {
    [SerializeField] private ActiveZone m_zoneApplyKey;
    [SerializeField] private ActiveZone m_zoneTakeDiamond;
    [SerializeField] private Sprite m_layerDiamond;
    [SerializeField] private CompositionSequence m_animationOpenLock;
    
    public override void Awake() {
        base.Awake();
        
        ShowTipOnClick(m_zoneApplyKey, new string[]{ "103_yellow_lock" });
        m_zoneTakeDiamond.Hide();
        m_animationOpenLock.Stop();
    }

    public override void Start() {
        base.Start();
        
        AddApplyToolTask("108_key_yellow", m_zoneApplyKey, task => {
            m_zoneApplyKey.Hide();
            if (!task.complete) {
                PlaySound("103/open_yellow_lock");
                m_animationOpenLock.Play();
                m_animationOpenLock.onFinish = (finish) => {
                    m_zoneTakeDiamond.Show();
                };
            } else {
                // The restore path shows the diamond zone before the animation and starts it at
                // 1.4 s, not from the beginning.
                m_zoneTakeDiamond.Show();
                m_animationOpenLock.PlayFrom(1.4f);
            }
        }, false);
        AddFindToolTask("103_diamond_sign", m_layerDiamond.gameObject, m_zoneTakeDiamond, task => {
            // The diamond zone is hidden on both paths, but only a first pickup closes the view.
            m_zoneTakeDiamond.Hide();
            if (!task.complete) {
                DisableAt(1.5f);
            }
        });
    }

    public override void OnWrongTool(ApplyToolTask task) {
        string toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;
        if (task.trigger == m_zoneApplyKey) {
            switch(toolName) {
                case "108_key_red":
                case"109_key_green":{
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

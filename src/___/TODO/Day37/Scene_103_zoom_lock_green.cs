/*
 * A zoom on the green lock. Applying 109_key_green plays the opening animation, and only when it
 * finishes are the matches exposed. Picking them up closes the view after 1.5 s. Trying the red or
 * yellow key gives a dedicated wrong-key tip.
 */
using UnityEngine;

public class Scene_103_zoom_lock_green : ZoomScene {
    [SerializeField] private Sprite m_layerMatches;
    [SerializeField] private ActiveZone m_zoneApplyKey;
    [SerializeField] private ActiveZone m_zoneTakeMatches;
    [SerializeField] private CompositionSequence m_animationOpenLock;
    
    public override void Awake() {
        base.Awake();

        ShowTipOnClick(m_zoneApplyKey, new string[] { "103_green_lock" });
        
        m_animationOpenLock.Stop();
        m_zoneTakeMatches.Hide();
    }

    public override void Start() {
        base.Start();
        
        AddApplyToolTask("109_key_green", m_zoneApplyKey, task => {
            m_zoneApplyKey.Hide();
            if (!task.complete) {
                PlaySound("103/open_green_lock");
                m_animationOpenLock.Play();
                m_animationOpenLock.onFinish = (finish) => {
                    m_zoneTakeMatches.Show();
                };
            } else {
                // On restore the lock animation is rewound rather than played, and the matches
                // zone is shown at once.
                m_animationOpenLock.Rewind(false);
                m_animationOpenLock.Rewind(true);
                m_zoneTakeMatches.Show();
            }
        }, false);
        // The view closes only on the first pickup; when the task is already complete, the view
        // stays open.
        AddFindToolTask("103_matches", m_layerMatches.gameObject, m_zoneTakeMatches, task => {
            if (!task.complete) {
                DisableAt(1.5f);
            }
        });
    }
    
    /// <summary>
    /// The wrong-key tip applies only to the key zone and the two other lock keys. Any other tool,
    /// or any other zone, falls back to the base handling.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task) {
        string tool = GenericPanel<InventoryPanel>.instance.activeTool.name;
        if (task.trigger == m_zoneApplyKey) {
            switch(tool) {
                case "108_key_red":
                case"108_key_yellow": {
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

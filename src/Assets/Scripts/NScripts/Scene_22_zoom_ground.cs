/*
 * Close-up of the ground revealed after Tim is freed, holding a dreamcatcher part and the cork. A
 * trigger task for the dreamcatcher and a find-tool task for the cork are grouped in a composite.
 * When both are done, it sets "22_zoom_ground_unused" and disables after 1.5 seconds; the forest
 * scene uses that flag to stop showing this zoom and its items.
 */
using UnityEngine;
using System;

public class Scene_22_zoom_ground : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneTakeDreamcatcher;
    [SerializeField]
    private ActiveZone m_zoneTakeCork;
    [SerializeField]
    private Sprite m_layerCork;
    [SerializeField]
    private Sprite m_layerCorkShadow;
    [SerializeField]
    private Sprite m_layerDreamcatcher;
    [SerializeField]
    private Sprite m_layerDreamcatcherShadow;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        MakeCompositeTask("22_zoom_ground_unused", new Task[] {AddTriggerTask(m_zoneTakeDreamcatcher, delegate(Task task) {
            m_zoneTakeDreamcatcher.Hide();
            m_layerDreamcatcherShadow.Hide();
            if (!task.complete) {
                GameState.Set("22_take_dreamcatcher_part_6", true);
                // "22_take_dreamcatcher_part_6" is one of the two flags the forest scene needs
                // before loading the next level.
                GameState.Set("dreamcatcher_part6", 1.0f);
                PlaySound("common/dreamcatcher_fly", false);
                ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985, 135, -5750), delegate(ToolFoundScreen tfs) {
                    IngamePanel.instance.ActivateDreamCatcher();
                });
            } else {
                // An already-taken dreamcatcher layer is destroyed and its field nulled, so it
                // cannot reappear in this view.
                UnityEngine.Object.Destroy(m_layerDreamcatcher.gameObject);
                m_layerDreamcatcher = null;
            }
        }, Cursor.Type.HandAnimated), AddFindToolTask("22_cork", m_layerCork.gameObject, m_zoneTakeCork, delegate(Task task) {
            m_layerCorkShadow.Hide();
            // The cork flag is set only on the first take; the forest scene uses it to hide its
            // own cork and shadow layers.
            if (!task.complete)
                GameState.Set("22_take_cork", true);
        })}).onComplete += delegate(Task a) {
            GameState.Set("22_zoom_ground_unused", true);
            DisableAt(1.5f);
        };
    }
}

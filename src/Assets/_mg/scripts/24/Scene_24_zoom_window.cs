/*
 * Runs the window close-up that the main location opens after the desert. Its two pickups, a
 * dreamcatcher part and the red pencil, are grouped into one composite task. When both are done,
 * the zoom sets 24_zoom_window_unused, which stops the main location from showing this zoom again,
 * and closes itself after 1.5 s.
 */
using UnityEngine;

public class Scene_24_zoom_window : ZoomScene
{

    #region Zones

    [SerializeField]
    private ActiveZone m_zoneTakeDreamcatcher;

    [SerializeField]
    private ActiveZone m_zoneTakeRedPencil;

    #endregion

    #region Layers

    [SerializeField]
    private Sprite m_layerDreamcatcher;

    [SerializeField]
    private Sprite m_layerDreamcatcherShadow;

    [SerializeField]
    private Sprite m_layerRedPencil;

    #endregion

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        MakeCompositeTask("24_window_unused",
            AddTriggerTask(m_zoneTakeDreamcatcher, task =>
            {
                m_zoneTakeDreamcatcher.Hide();
                m_layerDreamcatcherShadow.Hide();

                if (!task.complete)
                {
                    // On a live pickup, the part flag is set to 1f and the sprite flies over 1.5 s
                    // to the panel position (985, 135, -5750). The dream catcher is activated only
                    // once the flight finishes.
                    GameState.Set("dreamcatcher_part15", 1f);
                    PlaySound("common/dreamcatcher_fly");
                    ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985, 135, -5750), tfs =>
                    {
                        IngamePanel.instance.ActivateDreamCatcher();
                    });
                }
                else
                {
                    // On restore, the part is already collected. The sprite is destroyed and the
                    // field nulled, so nothing can use the removed object.
                    Destroy(m_layerDreamcatcher.gameObject);
                    m_layerDreamcatcher = null;
                }
            }, Cursor.Type.HandAnimated),
            AddFindToolTask("24_red_pencil", m_layerRedPencil.gameObject, m_zoneTakeRedPencil, task =>
            {
            })
        ).onComplete += a =>
        {
            GameState.SetIfNot("24_zoom_window_unused", true);
            DisableAt(1.5f);
        };
    }
}

/*
 * Zoom on Benny, entered from the arena, which plays his movie on the first visit and then lets
 * the player take a dreamcatcher part. The first visit sets "40_hide_benny" before the movie so
 * the arena hides his idle figure, and the dreamcatcher layer appears only after the movie ends.
 * Taking the part sets "40_zoom_benny_unused" and "dreamcatcher_part13", flies the layer to the
 * panel, and reloads the arena after two seconds. If the task was already complete, the layer is
 * destroyed and the arena loads at once.
 */
using UnityEngine;

public class Scene_40_zoom_benny : QuestScene
{

    [SerializeField]
    private ActiveZone m_zoneTakeDreamcatcher;

    [SerializeField]
    private Sprite m_layerDreamcatcher;

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "40_arena";

        CreateLevelLink("portal_back", "40_arena", Cursor.Type.MoveDown);

        m_layerDreamcatcher.Hide();
    }

    public override void Start()
    {
        base.Start();

        if (!GameState.Has("40_zoom_benny_first_in"))
        {
            GameState.Set("40_zoom_benny_first_in", true);
            GameState.Set("40_hide_benny", true);
            // The fade is made fully opaque before the movie starts and faded out when the movie
            // finishes.
            m_movieFade.Show();
            m_movieFade.opacity = 1f;
            PlaySound("40/benny");
            PlayMovie("40_benny", 11f).onFinish = delegate() 
            {
                StopSound("40/benny");
                m_movieFade.FadeOutAndHide();
                ShowTip("40_benny_give");
                m_layerDreamcatcher.Show();
            };
            
        }
        else
        {
            m_layerDreamcatcher.Show();
        }
        

        AddTriggerTask(m_zoneTakeDreamcatcher, (Task task) =>
        {
            m_zoneTakeDreamcatcher.Hide();
            if (!task.complete)
            {
                GameState.Set("40_zoom_benny_unused", true);
                GameState.Set("dreamcatcher_part13", 1.0f);
                PlaySound("common/dreamcatcher_fly");
                ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985, 135, -5750), (ToolFoundScreen tfs) =>
                {
                    IngamePanel.instance.ActivateDreamCatcher();
                });
                AddTimer(2f, (Timer t) =>
                {
                    App.LoadLevel("40_arena");
                });
            }
            else
            {
                Destroy(m_layerDreamcatcher.gameObject);
                m_layerDreamcatcher = null;
                App.LoadLevel("40_arena");
            }
        }, Cursor.Type.HandAnimated);
    }
}

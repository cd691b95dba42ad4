/*
 * Runs the gate close-up as a full QuestScene with its own portal back and a return location.
 * Garden shears remove the ivy, and Benny then arrives and sits, which exposes the Benny and
 * microphone zooms. Validatelayers runs after setup and after each child zoom closes, applying
 * 06_no_benny and 06_take_ornament from the Benny zoom and 06_open_gate. The gate-opening movie
 * plays once and reveals the wrench. Taking the wrench sets 06_zoom_gate_disable and loads the
 * main scene, which then hides the gate zone.
 */
using UnityEngine;

public class Scene_06_zoom_gate : QuestScene
{
    [SerializeField] private Sprite m_layerGateClose;
    [SerializeField] private Sprite m_layerGateOpen;
    [SerializeField] private Sprite m_layerWrench;
    [SerializeField] private Sprite m_layerMicFirst;
    [SerializeField] private Sprite m_layerOrnament;
    [SerializeField] private ActiveZone m_zoneTakeWrench;
    [SerializeField] private ActiveZone m_zoneMicrophone;
    [SerializeField] private ActiveZone m_zoneApplyGardenShears;
    [SerializeField] private ActiveZone m_zoneTipWrench;
    [SerializeField] private ActiveZone m_zoneBenny;
    [SerializeField] private ActiveZone m_zoneTipGate;
    [SerializeField] private CompositionSequence m_animationBennySitting;
    [SerializeField] private Sprite m_animationBennyCome;
    [SerializeField] private CompositionSequence m_animationIvy;
    [SerializeField] private CompositionSequence m_animationRemoveIvy;

    public override void Awake()
    {
        base.Awake();

        // The return location is the main cemetery scene.
        m_returnLocationID = "06_cemetry";

        // Подсказки
        ShowTipOnClick(m_zoneTipWrench, "06_obana_wrench");
        ShowTipOnClick(m_zoneApplyGardenShears, "06_gate_with_ivy");
        ShowTipOnClick(m_zoneTipGate, "06_zoom_gate_while_closed");
       
        // Ссылки
        CreateLevelLink("portal_back", "06_cemetry", Cursor.Type.MoveDown);

        // Слои
        m_layerGateOpen.Hide();
        m_layerOrnament.Hide();

        // Зоны
        CreateZoomLink(m_zoneBenny, "06_zoom_benny");
        CreateZoomLink(m_zoneMicrophone, "06_zoom_microphone");

        // Анимации
        m_animationBennySitting.Stop();
        m_animationBennySitting.Hide();
        m_animationBennyCome.Hide();
        m_animationRemoveIvy.StopAndHide();

        // These zones appear only as the ivy, Benny and gate stages complete.
        m_zoneTakeWrench.Hide();
        m_zoneTipGate.Hide();
        m_zoneBenny.Hide();
        m_zoneMicrophone.Hide();
    }

    public override void Start()
    {
        base.Start();

        // Added on every Start; nothing in this scene removes it.
        Profiles.current.journal.GoalsAdd("goals_006_click_gate");
        AddApplyToolTask("08_garden_shears", m_zoneApplyGardenShears, (task) =>
        {
            m_zoneApplyGardenShears.Hide();
            m_animationIvy.StopAndHide();
            if(!task.complete)
            {
                GameState.Set("06_remove_ivy", true);
                this.PlaySound("06/remove_ivy");
                // The zoom-out lasts through both animations: a 2 s ivy sequence and a 48-frame,
                // 24 FPS Benny arrival give 2 + 2 = 4 s.
                ZoomOut(m_animationRemoveIvy.duration + m_animationBennyCome.framesCount / m_animationBennyCome.FPS);
                m_animationRemoveIvy.ShowAndPlay();
                m_animationRemoveIvy.onFinish = a =>
                {
                    m_animationRemoveIvy.Hide();
                    m_zoneTipGate.Show();
                    this.PlaySound("06/benny_come");

                    m_animationBennyCome.Show();
                    // The chain runs from ivy removal to Benny's one-shot arrival, then to the
                    // sitting loop with the Benny and microphone zones.
                    m_animationBennyCome.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
                    {
                        m_animationBennyCome.Hide();
                        ShowTip("06_zoom_gate_benny_escaped");
                        m_animationBennySitting.Show();
                        m_animationBennySitting.Play();
                        m_zoneBenny.Show();
                        m_zoneMicrophone.Show();
                    };
                };
            }
            else
            {
                m_zoneTipGate.Show();
                m_zoneMicrophone.Show();
                m_animationBennySitting.Show();
                m_animationBennySitting.Play();
                m_zoneBenny.Show();
            }
        }, false);
        // Runs after the shears task, so a completed-task restore that shows Benny sitting is
        // corrected here when 06_no_benny is set.
        Validatelayers();
        
        AddFindToolTask("06_wrench", m_layerWrench.gameObject, m_zoneTakeWrench, (task) =>
        {
            if (!task.complete)
            {
                // Setting this flag makes the main scene hide its gate zone; the level reload
                // happens 1.5 s later.
                GameState.Set("06_zoom_gate_disable", true);
                this.AddTimer(1.5f, t => App.LoadLevel("06_cemetry"));
            }
        });

        RecalcTasksFlag();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        Validatelayers();
    }

    private void Validatelayers()
    {
        // Benny has left, so the sitting loop is removed and the ornament he left behind is shown.
        if (GameState.Has("06_no_benny"))
        {
            m_animationBennySitting.Stop();
            m_animationBennySitting.Hide();
            m_layerOrnament.Show();
        }

        // Once the ornament is taken, the Benny zoom and the ornament are both gone.
        if (GameState.Has("06_take_ornament"))
        {
            m_zoneBenny.Hide();
            m_layerOrnament.Hide();
        }

        // An opened gate removes the microphone and closed-gate tip zones.
        if(GameState.Has("06_open_gate"))
        {
            m_zoneMicrophone.Hide();
            m_zoneTipGate.Hide();

            // 06_gate_opening guards the movie, so it plays only once. Later runs set the
            // open-gate layers and the wrench zone directly.
            if (!GameState.Has("06_gate_opening"))
            {
                GameState.Set("06_gate_opening", true);
                ZoomOut(0.3f);

                m_movieFade.ShowAndFadeIn();

                this.AddTimer(0.3f, t =>
                {
                    this.PlaySound("06/06_gate_opening_cutscene");
                    var movie = PlayMovie("06_open_gate", 12.25f);
                    movie.onFinish = () =>
                    {
                        this.StopSound("06/06_gate_opening_cutscene");
                        m_movieFade.RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(1.0f), Actions.CallFunc.Create(() => { m_movieFade.Hide(); })));

                        m_layerGateClose.Hide();
                        m_layerMicFirst.Hide();
                        m_layerGateOpen.Show();

                        m_zoneTipWrench.Hide();
                        m_zoneTakeWrench.Show();
                    };
                });
            }
            else
            {
                m_layerGateClose.Hide();
                m_layerMicFirst.Hide();
                m_layerGateOpen.Show();

                m_zoneTipWrench.Hide();
                m_zoneTakeWrench.Show();
            }
        }
    }
}

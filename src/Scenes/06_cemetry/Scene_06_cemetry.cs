/*
 * Runs the main cemetery location. Awake registers hints, tool rules, portals and zoom links, then
 * hides the layers and zones that story progress reveals later. Start adds the watcher eye,
 * rebuilds the view from GameState, starts the intro and the ambient loops, and registers the
 * Laura trigger. ValidateLayers maps saved flags to visible layers, and it runs both at Start and
 * after every zoom closes, so flags set inside a zoom take effect on return. Each one-time
 * cutscene sets a guard flag before it plays, so a later visit takes the else branch and sets the
 * final layers directly.
 */
using UnityEngine;

public class Scene_06_cemetry : QuestScene
{
    /// <summary>
    /// Alternative scene layers. Awake hides most of them, and ValidateLayers and the cutscene
    /// callbacks swap them as GameState flags appear.
    /// </summary>
    [SerializeField] private Sprite m_layerPosterBroken;
    [SerializeField] private Sprite m_layerDiaryPage;
    [SerializeField] private Sprite m_layerCar;
    [SerializeField] private Sprite m_layerCarCable;
    [SerializeField] private Sprite m_layerCarFinal;
    [SerializeField] private Sprite m_layerDoorOpened;
    [SerializeField] private Sprite m_layerDoorOpenedWithCar;
    [SerializeField] private Sprite m_layerDoorClosed;
    [SerializeField] private Sprite m_layerGateOpened;
    [SerializeField] private Sprite m_layerGateClosed;
    [SerializeField] private Sprite m_layerGateIvy;
    [SerializeField] private Sprite m_layerGrave;
    [SerializeField] private Sprite m_layerGraveBroken;
    [SerializeField] private Sprite m_layerGraveOpened;
    /// <summary>
    /// The three Laura dialog frames, passed in this order to CreateDialog, which indexes them 0 to
    /// 2 in ShowLauraDialog.
    /// </summary>
    [SerializeField] private Sprite m_lauraDialog1;
    [SerializeField] private Sprite m_lauraDialog2;
    [SerializeField] private Sprite m_lauraDialog3;
    [SerializeField] private ActiveZone m_zonePoster;
    [SerializeField] private ActiveZone m_zoneDoor;
    [SerializeField] private ActiveZone m_zoneGate;
    [SerializeField] private ActiveZone m_zoneCar;
    [SerializeField] private ActiveZone m_zoneGrave;
    [SerializeField] private ActiveZone m_zoneFinish;
    [SerializeField] private ActiveZone m_zoneLaura;
    [SerializeField] private ActiveZone m_portalForwardGarage;
    /// <summary>
    /// A sprite played as a looping animation (StartToEndCycled) from the moment the grave opens
    /// until Laura disappears.
    /// </summary>
    [SerializeField] private Sprite m_animationLaura;
    /// <summary>
    /// Ambient sequences; each one is replayed forever by its own RandomAnimation method after a
    /// random delay.
    /// </summary>
    [SerializeField] private CompositionSequence m_animationFlock;
    [SerializeField] private CompositionSequence m_animationLeaves1;
    [SerializeField] private CompositionSequence m_animationLeaves2;
    [SerializeField] private CompositionSequence m_animationLeaves3;
    /// <summary>
    /// Eye sprites and zones handed to Beholder.AddBeholderEye in Start.
    /// </summary>
    [SerializeField] private Sprite m_eyeCome;
    [SerializeField] private Sprite m_eyeHide;
    [SerializeField] private Sprite m_eyeIdle;
    [SerializeField] private ActiveZone m_zoneEyeHide;
    [SerializeField] private ActiveZone m_zoneEyeIdle;

    public override void Awake()
    {
        base.Awake();

        // The keys of these first-visit hints match flags that PlayVideoCarDriveOut,
        // ValidateLayers and PlayVideoGraveBreaking set with SetIfNot, so each hint's flag is
        // written only once. The grave zone carries two hints: one for the cable stage and one for
        // the broken-grave stage.
        GlobalHint.RegisterMiniQuestInfo(name, m_portalForwardGarage.name, "09_no_car_first_in", true);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneGrave.name, "06_grave_with_cable_first_in", true);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneGrave.name, "06_grave_broken_first_in", true);

        // Pairs each tool id with the main-scene zone whose zoom consumes it; for example, the car
        // zoom applies 09_towing_cable and the door zoom applies 08_rust_remover.
        RegisterClosesApplyTool("09_towing_cable", m_zoneCar);
        RegisterClosesApplyTool("08_rust_remover", m_zoneDoor);
        RegisterClosesApplyTool("08_microphone", m_zoneGate);
        RegisterClosesApplyTool("09_iron_bar", m_zoneGrave);

        // Laura stays hidden until PlayVideoLauraGetOut shows her after 06_grave_opened.
        m_animationLaura.Hide();

        AudioSystem.UnlockMusic("sand_man_3");
        AudioSystem.PlayInternoise("06/06_idle");

        // Порталы
        CreateLevelLink("portal_forward_chapel_street", "07_chapel_street", Cursor.Type.MoveLeftUp);
        // This portal is hidden further down and only becomes visible in ValidateLayers once
        // 06_door_opened is set.
        CreateLevelLink(m_portalForwardGarage, "09_garage", Cursor.Type.MoveRightUp);

        // Зумы
        CreateZoomLink(m_zonePoster, "06_zoom_poster");
        CreateZoomLink(m_zoneDoor, "06_zoom_door");
        CreateZoomLink(m_zoneFinish, "06_zoom_finish");
        // Unlike the other zoom links, the gate opens as a full-screen zoom with a MoveUp cursor.
        CreateFSZoomLink(m_zoneGate, "06_zoom_gate", Cursor.Type.MoveUp);
        CreateZoomLink(m_zoneCar, "06_zoom_car");
        CreateZoomLink(m_zoneGrave, "06_zoom_grave");

        // Слои
        m_layerDoorOpenedWithCar.Hide();
        // Only the default state remains visible: closed door, closed gate with ivy, intact grave.
        // ValidateLayers swaps layers from here.
        m_layerDoorOpened.Hide();
        m_layerGateOpened.Hide();
        m_layerCar.Hide();
        m_layerCarCable.Hide();
        m_layerCarFinal.Hide();
        m_layerGraveBroken.Hide();
        m_layerGraveOpened.Hide();
        m_layerPosterBroken.Hide();
        m_layerDiaryPage.Hide();

        // Кнопки и зоны
        m_portalForwardGarage.Hide();
        // The car zone appears after the car drives out, the finish zone after Laura disappears,
        // and the Laura zone after she gets out of the grave.
        m_zoneCar.Hide();
        m_zoneFinish.Hide();
        m_zoneLaura.Hide();

        // Диалог
        m_lauraDialog1.Hide();
        m_lauraDialog2.Hide();
        m_lauraDialog3.Hide();
    }

    public override void Start()
    {
        base.Start();
        // A single eye is added for this level, which matches the count of 1 set on the next line.
        Beholder.AddBeholderEye(this.name, 8, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
        Beholder.SetLevelBeholdersCount(this.name, 1);

        // Rebuilds the layers from saved flags before the intro and ambient loops start; on a
        // first visit no flag is set, so the Awake defaults remain.
        ValidateLayers();

        PlayVideoIntro();
        RandomAnimationFlock();
        RandomAnimationLeaves1();
        RandomAnimationLeaves2();
        RandomAnimationLeaves3();
        // Only registers the trigger; its zone stays hidden until PlayVideoLauraGetOut shows it.
        ShowLauraDialog();
    }

    private void PlayVideoIntro()
    {
        // The flag is set before the movie starts, so the intro plays at most once per profile,
        // even if the scene is left mid-movie.
        if (!GameState.Has("04_jump_to_06"))
        {
            GameState.Set("04_jump_to_06", true);
            m_movieFade.Show();
            // Opacity is forced to 1 so that the fade covers the screen at once instead of fading
            // in.
            m_movieFade.opacity = 1.0f;
            this.PlaySound("06/06_intro_sfx");
            this.PlayVoice("06/06_intro_voice");

            var movie = PlayMovie("06_intro", 35.41f);
            // When the movie ends, the sound and voice started above are stopped, the cover fades
            // out, and the tip waits one second so it appears after the fade.
            movie.onFinish = () =>
            {
                StopSound("06/06_intro_sfx");
                StopVoice("06/06_intro_voice");

                m_movieFade.FadeOutAndHide();
                this.AddTimer(1.0f, t => this.ShowTip("06_after_cut_scene"));
                Profiles.current.journal.GoalsAdd("goals_006_after_intro");
            };

            // Subtitles are loaded on the returned movie object after its finish handler is
            // attached.
            movie.LoadSubtitles("06_intro.srt");
        }
    }

    /// <summary>
    /// On the first trigger, the Laura zone zooms out, fades in the cover and plays a three-frame
    /// dialog, followed by the disappearance movie. When the task is already complete, for example
    /// on a later visit, only the end state is restored: Laura hidden, the diary page shown unless
    /// it was taken, and the finish zone shown.
    /// </summary>
    private void ShowLauraDialog()
    {
        this.AddTriggerTask(m_zoneLaura, (task) =>
        {
            m_zoneLaura.Hide();
            if (!task.complete)
            {
                this.ZoomOut(0.5f);

                m_movieFade.ShowAndFadeIn();

                // The 0.5 s timer matches the 0.5 s zoom-out and fade-in, so the dialog is built
                // only once the view is settled.
                this.AddTimer(0.5f, tt =>
                {
                    // Centers the dialogs child horizontally on the screen while keeping its y and
                    // z.
                    var dialogs = this.GetChild("dialogs");
                    Vector3 pos = dialogs.transform.position;
                    pos.x = App.ScreenWidth / 2;
                    dialogs.transform.position = pos;
                    m_lauraDialog1.StopVideo();
                    m_lauraDialog2.StopVideo();
                    m_lauraDialog3.StopVideo();

                    var dlg = this.CreateDialog(
                        m_lauraDialog1, "06_laura_1",
                        m_lauraDialog2, "06_laura_2",
                        m_lauraDialog3, "06_laura_3"
                    );

                    dlg.onFinish += () =>
                    {
                        // The flag is set first, so PlayVideoLauraGetOut's else-if never shows
                        // Laura again on later visits. The input blocker keeps clicks out while
                        // the movie plays.
                        GameState.Set("06_laura_disappear", true);
                        m_inputBlocker.Show();
                        this.PlaySound("06/laura_disappear");
                        var m = PlayMovie("06_laura_disappear", 4.13f);
                        m.onFinish = () =>
                        {
                            StopSound("06/laura_disappear");

                            m_movieFade.FadeOutAndHide();

                            m_animationLaura.StopAnimation();
                            m_animationLaura.Hide();

                            // The diary page and finish zone become available; the finish zoom
                            // later sets 06_take_diary_page, which ValidateLayers uses to hide the
                            // page.
                            m_layerDiaryPage.Show();
                            m_zoneFinish.Show();

                            m_inputBlocker.Hide();

                            ShowTip("06_after_disappear_lora");
                        };
                    };

                    // Display times are set after the finish handler is attached and before Play.
                    // The indices follow the CreateDialog argument order, giving 18 + 18 + 19 = 55
                    // s of dialog in total.
                    dlg.frames[0].displayTime = 18.0f;
                    dlg.frames[1].displayTime = 18.0f;
                    dlg.frames[2].displayTime = 19.0f;
                    dlg.Play();
                });
            }
            else
            {
                m_animationLaura.StopAnimation();
                m_animationLaura.Hide();
                // The page reappears only if it has not been taken in the finish zoom yet.
                if (!GameState.Has("06_take_diary_page"))
                {
                    m_layerDiaryPage.Show();
                }
                m_zoneFinish.Show();
            }
        }, Cursor.Type.Zoom);
    }

    /// <summary>
    /// Waits a random 10 to 20 seconds and then plays the flock. The finish handler is reassigned
    /// each time to call this method again, so the loop never ends while the scene lives.
    /// </summary>
    private void RandomAnimationFlock()
    {
        int timerTime = Randomizer.Int(10, 20);
        this.AddTimer(timerTime, t =>
        {
            m_animationFlock.Play();
            m_animationFlock.onFinish = a =>
            {
                RandomAnimationFlock();
            };
        }
        );
    }

    /// <summary>
    /// The same self-rescheduling loop as RandomAnimationFlock, applied to the first leaves
    /// sequence; each of the four loops draws its own delay.
    /// </summary>
    private void RandomAnimationLeaves1()
    {
        int timerTime = Randomizer.Int(10, 20);
        this.AddTimer(timerTime, t =>
        {
            m_animationLeaves1.Play();
            m_animationLeaves1.onFinish = a =>
            {
                RandomAnimationLeaves1();
            };
        }
        );
    }

    /// <summary>
    /// The same self-rescheduling loop for the second leaves sequence.
    /// </summary>
    private void RandomAnimationLeaves2()
    {
        int timerTime = Randomizer.Int(10, 20);
        this.AddTimer(timerTime, t =>
        {
            m_animationLeaves2.Play();
            m_animationLeaves2.onFinish = a =>
            {
                RandomAnimationLeaves2();
            };
        }
        );
    }

    /// <summary>
    /// The same self-rescheduling loop for the third leaves sequence.
    /// </summary>
    private void RandomAnimationLeaves3()
    {
        int timerTime = Randomizer.Int(10, 20);
        this.AddTimer(timerTime, t =>
        {
            m_animationLeaves3.Play();
            m_animationLeaves3.onFinish = a =>
            {
                RandomAnimationLeaves3();
            };
        }
        );
    }

    /// <summary>
    /// Re-runs ValidateLayers after any zoom closes, so flags that the zoom set (door, cable,
    /// finish and others) change this scene right away.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Each flag block is independent and checked in order. The three PlayVideo calls at the end
    /// run last, so their layer changes override earlier ones: grave breaking hides the car layer
    /// that car drive-out has just shown.
    /// </summary>
    private void ValidateLayers()
    {
        // 06_finished is set by the finish zoom's composite task; it sends the player to the
        // dreamworld level.
        if (GameState.Has("06_finished"))
        {
            App.LoadLevel("03_dreamworld_green");
        }
        // 06_door_opened comes from the door zoom, and 06_door_is_opened records that the opening
        // has been shown. The first time, the view zooms out over 1.5 s, the sound plays at 1 s,
        // and the layers swap at 1.5 s, when the zoom-out ends. Later visits swap the layers
        // directly.
        if (GameState.Has("06_door_opened"))
        {
            if (!GameState.Has("06_door_is_opened"))
            {
                GameState.SetIfNot("06_door_is_opened", true);
                this.ZoomOut(1.5f);
                this.AddTimer(1.0f, t =>
                {
                    PlaySound("06/open_garage_gate");
                });
                this.AddTimer(1.5f, t =>
                {
                    m_layerDoorClosed.Hide();
                    m_layerDoorOpenedWithCar.Show();
                    m_layerDoorOpenedWithCar.FadeIn();
                    m_portalForwardGarage.Show();
                });
            }
            else
            {
                m_layerDoorClosed.Hide();
                m_layerDoorOpenedWithCar.Show();
                m_portalForwardGarage.Show();
            }
        }

        // The car zoom sets 06_cable_show; this also marks the cable-stage hint for the grave as
        // used.
        if (GameState.Has("06_cable_show"))
        {
            GameState.SetIfNot("06_grave_with_cable_first_in", true);
            m_layerCarCable.Show();
        }

        if (GameState.Has("06_open_gate"))
        {
            m_layerGateClosed.Hide();
            m_layerGateOpened.Show();
        }

        // Set by the gate scene after the wrench is taken, which removes the gate zoom from this
        // scene.
        if (GameState.Has("06_zoom_gate_disable"))
        {
            m_zoneGate.Hide();
        }

        if (GameState.Has("06_poster_broken"))
        {
            m_layerPosterBroken.Show();
        }

        if (GameState.Has("06_remove_ivy"))
        {
            m_layerGateIvy.Hide();
        }

        if (GameState.Has("06_take_diary_page"))
        {
            m_layerDiaryPage.Hide();
        }

        PlayVideoCarDriveOut();
        PlayVideoGraveBreaking();
        PlayVideoLauraGetOut();
    }

    /// <summary>
    /// Runs only after 10_car_out. The first time, it swaps the journal goals, sets
    /// 06_car_drive_out and plays the drive-out movie behind the cover; once the movie ends, it
    /// shows the car and its zone and replaces the door-with-car layer with the empty open door. A
    /// later visit applies the same layers immediately.
    /// </summary>
    private void PlayVideoCarDriveOut()
    {
        if (GameState.Has("10_car_out"))
        {
            GameState.SetIfNot("09_no_car_first_in", true);
            if (!GameState.Has("06_car_drive_out"))
            {
                Profiles.current.journal.GoalsAdd("goals_006_when_roll_out_catafalque");
                Profiles.current.journal.GoalsRemove("goals_010_catafalque"); 
                GameState.Set("06_car_drive_out", true);
                this.ZoomOut(0.3f);

                m_movieFade.ShowAndFadeIn();

                this.AddTimer(0.3f, t =>
                {
                    this.PlaySound("06/car_out");
                    var movie = PlayMovie("06_car_out", 9.62f);
                    movie.onFinish = () =>
                    {
                        this.StopSound("06/car_out");
                        m_movieFade.FadeOutAndHide();
                        m_layerCar.Show();
                        m_zoneCar.Show();
                        m_layerDoorOpenedWithCar.Hide();
                        m_layerDoorOpened.Show();
                    };
                });
            }
            else
            {
                m_layerCar.Show();
                // The car zone stays hidden once 06_zoom_car_disabled is set, while the car layer
                // itself still shows.
                if (!GameState.Has("06_zoom_car_disabled"))
                {
                    m_zoneCar.Show();
                }
                m_layerDoorOpenedWithCar.Hide();
                m_layerDoorOpened.Show();
            }
        }
    }

    /// <summary>
    /// Unlike the car drive-out, the broken-grave layers are swapped immediately, before the
    /// one-time movie, so the scene behind the cover is already in its final state. 06_car_second
    /// guards the movie and the goal change.
    /// </summary>
    private void PlayVideoGraveBreaking()
    {
        if (GameState.Has("06_grave_broken"))
        {
            GameState.SetIfNot("06_grave_broken_first_in", true);
            m_layerCar.Hide();
            m_layerCarCable.Hide();
            m_layerGrave.Hide();
            m_layerCarFinal.Show();
            m_layerGraveBroken.Show();
            if (!GameState.Has("06_car_second"))
            {
                GameState.Set("06_car_second", true);
                Profiles.current.journal.GoalsRemove("goals_006_when_roll_out_catafalque");
                Profiles.current.journal.GoalsAdd("goals_006_when_grave_broken");
                this.ZoomOut(0.3f);

                m_movieFade.ShowAndFadeIn();

                this.AddTimer(0.3f, t =>
                {
                    this.PlaySound("06/06_car_cutscene");
                    var movie = PlayMovie("06_car_second", 6.7f);
                    movie.onFinish = () =>
                    {
                        // Fades the cover out over one second and hides it only when the fade
                        // ends, using an action sequence.
                        m_movieFade.RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(1.0f), Actions.CallFunc.Create(() => { m_movieFade.Hide(); })));
                        StopSound("06/06_car_cutscene");
                    };
                });
            }
        }
    }

    /// <summary>
    /// Once 06_grave_opened is set, the opened grave replaces the broken one. The first time, a
    /// get-out movie plays and then Laura loops and her zone appears. On later visits, Laura and
    /// her zone are restored only while 06_laura_disappear is unset.
    /// </summary>
    private void PlayVideoLauraGetOut()
    {
        if (GameState.Has("06_grave_opened"))
        {
            m_layerGraveBroken.Hide();
            m_layerGraveOpened.Show();
            if (!GameState.Has("06_laura_get_out"))
            {
                GameState.Set("06_laura_get_out", true);
                this.ZoomOut(0.3f);

                m_movieFade.ShowAndFadeIn();

                this.AddTimer(0.3f, t =>
                {
                    this.PlaySound("06/laura_get_out");
                    var movie = PlayMovie("06_laura_get_out", 3.23f);
                    movie.onFinish = () =>
                    {
                        StopSound("06/laura_get_out");

                        m_movieFade.FadeOutAndHide();

                        m_animationLaura.Show();
                        m_animationLaura.PlayAnimation(ChangeType.StartToEndCycled);

                        m_zoneLaura.Show();
                    };
                });
            }
            else if (!GameState.Has("06_laura_disappear"))
            {
                m_animationLaura.Show();
                m_animationLaura.PlayAnimation(ChangeType.StartToEndCycled);
                m_zoneLaura.Show();
            }
        }
    }
}

/*
 * Drives the first dreamworld scene: a one-time intro movie, then a click on Laura that plays her
 * video and unlocks three level portals and a dreamcatcher pickup. Until Laura's video has been
 * triggered, an input blocker stays up and the hint points at her. Persistent GameState flags
 * decide at Start which bats, door and strip layers to restore. The scene also runs interactive
 * bats, a pushable man, a randomly repeating sand animation, two beholder eyes, and tutorial steps
 * 14 to 18, which advance on the dreamcatcher and eye clicks. The tutorial fades in and out as the
 * scene gains or loses top position.
 */
using UnityEngine;
using System;

public class Scene_03_dreamworld : QuestScene
{
#pragma warning disable 649
    [SerializeField]
    private Sprite m_layerLift;
    [SerializeField]
    private Sprite m_layerLaura;
    [SerializeField]
    private Sprite m_layerDoorOpened;
    [SerializeField]
    private ActiveZone m_portalHeadForward;
    [SerializeField]
    private ActiveZone m_portalLiftForward;
    [SerializeField]
    private ActiveZone m_zoneLaura;
    [SerializeField]
    private ActiveZone m_portalCryptForward;
    [SerializeField]
    private ActiveZone m_zonePushLeftBats;
    [SerializeField]
    private ActiveZone m_zonePushRightBat;
    [SerializeField]
    private ActiveZone m_zonePushMan;
    [SerializeField]
    private ActiveZone m_zoneTakeDreamcatcher;
    [SerializeField]
    private CompositionSequence m_animationDreamcatcher;
    [SerializeField]
    private CompositionSequence m_animationBothSand;
    [SerializeField]
    private CompositionSequence m_animationLeftBats;
    [SerializeField]
    private CompositionSequence m_animationFlyoutLeftBats;
    [SerializeField]
    private CompositionSequence m_animationRightBat;
    [SerializeField]
    private CompositionSequence m_animationFlyoutRightBat;
    [SerializeField]
    private CompositionSequence m_animationMan;
    [SerializeField]
    private CompositionSequence m_animationPushMan;
    [SerializeField]
    private CompositionSequence m_animationDarkFocus;
    [SerializeField]
    private CompositionSequence m_animationStrip;

    [SerializeField]
    private Sprite m_eyeCome;
    [SerializeField]
    private Sprite m_eyeHide;
    [SerializeField]
    private Sprite m_eyeIdle;
    [SerializeField]
    private ActiveZone m_zoneEyeHide;
    [SerializeField]
    private ActiveZone m_zoneEyeIdle;

    [SerializeField]
    private Sprite m_eyeCome2;
    [SerializeField]
    private Sprite m_eyeHide2;
    [SerializeField]
    private Sprite m_eyeIdle2;
    [SerializeField]
    private ActiveZone m_zoneEyeHide2;
    [SerializeField]
    private ActiveZone m_zoneEyeIdle2;
#pragma warning restore 649

    public override void Awake ()
    {
        base.Awake();

        Profiles.current.journal.GoalsAdd("goals_003_Find_lora");

        AudioSystem.UnlockMusic("sand_man_1");
        AudioSystem.PlayInternoise("03/03_idle");

        // This handler is attached to onMouseEnter, so the push animation fires on hover, not on
        // click. The zone stays hidden until Laura's task runs.
        m_zonePushMan.onMouseEnter = OnZonePushManClick;
        m_zonePushMan.Hide();

        m_zonePushLeftBats.onMouseClick = OnPushLeftBatsClick;
        m_zonePushLeftBats.cursor = Cursor.Type.HandAnimated;

        m_zonePushRightBat.onMouseClick = OnPushRightBatsClick;
        m_zonePushRightBat.cursor = Cursor.Type.HandAnimated;

        m_layerDoorOpened.Hide();
        m_layerLift.Hide();

        // The portals are created here but stay hidden until Laura's video finishes or her task is
        // restored as completed.
        CreateLevelLink(m_portalLiftForward, "11_lift", Cursor.Type.MoveUp);
        CreateLevelLink(m_portalCryptForward, "04_crypt_street", Cursor.Type.MoveLeftUp);
        CreateLevelLink(m_portalHeadForward, "05_head_street", Cursor.Type.MoveRightUp);

        m_portalLiftForward.Hide();
        m_portalCryptForward.Hide();
        m_portalHeadForward.Hide();
        m_zoneTakeDreamcatcher.Hide();
        // Each alternate animation (fly-outs, push, dark focus) is stopped and hidden so that only
        // the idle versions show at start.
        m_animationFlyoutLeftBats.Stop();
        m_animationFlyoutLeftBats.Hide();
        m_animationFlyoutRightBat.Stop();
        m_animationFlyoutRightBat.Hide();
        m_animationPushMan.Stop();
        m_animationPushMan.Hide();
        m_animationDarkFocus.Stop();
        m_animationDarkFocus.Hide();
    }

    public override void Start()
    {
        base.Start();

        // Eyes are registered under the scene name with indices 1 and 2, and the level's beholder
        // count is set to match those two eyes.
        Beholder.AddBeholderEye(name, 1, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
        Beholder.AddBeholderEye(name, 2, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
        Beholder.SetLevelBeholdersCount(name, 2);

        // PlayLauraFirstVideo registers the Laura trigger task before ValidateLayers raises the
        // input blocker.
        PlayIntro();
        PlayLauraFirstVideo();

        ValidateLayers();
        RandomAnimationSand();

        AddTriggerTask(m_zoneTakeDreamcatcher, (task) => {
            m_zoneTakeDreamcatcher.Hide();
            if (!task.complete) {
                GameState.Set("03_take_dreamcatcher", true);
                GameState.Set("dreamcatcher_part1", 1f);

                PlaySound("common/dreamcatcher_fly");
                // The dreamcatcher animation flies to a fixed point on the panel over 1.5 s. The
                // panel's dreamcatcher is activated and the tutorial advanced only once the flight
                // completes.
                ToolFoundScreen.FlyToPanel(m_animationDreamcatcher, 1.5f, new Vector3(985, 135, -5750), (tfs) => {
                    IngamePanel.instance.ActivateDreamCatcher();
                    AfterTakeDreamcatcher();
                });
            } else {
                // When the pickup is already done, the animation object is destroyed and the field
                // nulled, so the flying dreamcatcher never appears again.
                Destroy(m_animationDreamcatcher.gameObject);
                m_animationDreamcatcher = null;
            }
        }, Cursor.Type.HandAnimated);
    }

    private void ValidateLayers()
    {
        // The blocker stays up until Laura's video has been triggered. The Laura task callback
        // hides it.
        if (!GameState.Has("03_laura_getout")) {
            m_inputBlocker.Show();
        }
        if (GameState.Has("04_mg_rotations_complete")) {
            m_layerDoorOpened.Show();
        }
        if (GameState.Has("11_take_strip")) {
            m_animationStrip.Stop();
            m_animationStrip.Hide();
        }
        // Left bats that already flew away are shown as their fly-out animation rewound to its end
        // state, not as the idle flock.
        if (GameState.Has("03_left_bats_getout")) {
            m_zonePushLeftBats.Hide();
            m_animationLeftBats.Stop();
            m_animationLeftBats.Hide();
            m_animationFlyoutLeftBats.Show();
            m_animationFlyoutLeftBats.Rewind(true);
        }
        if (GameState.Has("03_right_bats_getout")) {
            m_zonePushRightBat.Hide();
            m_animationRightBat.Stop();
            m_animationRightBat.Hide();
        }
    }

    /// <summary>
    /// Each cycle waits a random 10–20 s delay, plays the sand animation, and reschedules itself
    /// from onFinish. This makes a loop that lasts for the scene's lifetime, with the onFinish
    /// handler reassigned every pass.
    /// </summary>
    private void RandomAnimationSand()
    {
        int delay = Randomizer.Int(10, 20);
        AddTimer(delay, (t) => {
            m_animationBothSand.Play();
            m_animationBothSand.onFinish = (a) => {
                RandomAnimationSand();
            };
        });
    }

    private void OnZonePushManClick(MouseResponder m)
    {
        // Swaps the idle man for the push animation. When the push finishes, it is reset, hidden,
        // and the idle animation resumes.
        m_animationMan.Stop();
        m_animationMan.Hide();
        m_animationPushMan.Show();

        m_animationPushMan.Play();
        m_animationPushMan.onFinish = (a) => {
            m_animationPushMan.Rewind(false);
            m_animationPushMan.Stop();
            m_animationPushMan.Hide();
            m_animationMan.Show();
            m_animationMan.Play();
        };
    }

    private void OnPushLeftBatsClick(MouseResponder m)
    {
        m_zonePushLeftBats.Hide();
        // The flag is set before the animation so that ValidateLayers restores the flown-away
        // state on the next visit.
        GameState.Set("03_left_bats_getout", true);
        PlaySound("03/left_bats");
        m_animationLeftBats.Stop();
        m_animationLeftBats.Hide();
        m_animationFlyoutLeftBats.Show();
        m_animationFlyoutLeftBats.Play();
    }

    private void OnPushRightBatsClick(MouseResponder m)
    {
        m_zonePushRightBat.Hide();
        GameState.Set("03_right_bats_getout", true);
        PlaySound("03/right_bat");
        m_animationRightBat.Stop();
        m_animationRightBat.Hide();
        m_animationFlyoutRightBat.Show();
        // Unlike the left bats, the right bat's fly-out is rewound to 2.5 before playing.
        m_animationFlyoutRightBat.Rewind(2.5f);
        m_animationFlyoutRightBat.Play();
    }

    private void PlayIntro()
    {
        // The flag is set before the movie plays, so the intro runs only on the first entry even
        // if the movie is interrupted.
        if (!GameState.Has("01_jump_to_03")) {
            GameState.Set("01_jump_to_03", true);
            // The fade layer is forced to full opacity to cover the scene while the 18.06 s movie
            // plays.
            m_movieFade.Show();
            m_movieFade.opacity = 1;
            
            PlaySound("03/load_dream");
            PlayMovie("03_intro", 18.06f).onFinish = delegate () {
                StopSound("03/load_dream");
                m_movieFade.FadeOutAndHide();
                AddTimer(1f, (t) => {
                    // Laura's state is checked again both after the 1 s delay and when dark focus
                    // finishes, because the player may click Laura in between. In that case
                    // neither the dark focus nor the tip appears.
                    if (!GameState.Has("03_laura_getout")) {
                        m_animationDarkFocus.ShowAndPlay();
                        m_animationDarkFocus.onFinish = (a) => {
                            if (!GameState.Has("03_laura_getout")) {
                                ShowTip("03_first_in");
                            }
                        };
                    }
                });
            };
        } else if (!GameState.Has("03_laura_getout")) {
            m_animationDarkFocus.Show();
            m_animationDarkFocus.Rewind(true);
        }
    }

    private void PlayLauraFirstVideo()
    {
        AddTriggerTask(m_zoneLaura, (task) => {
            // These steps run in both branches: the goal is added, the push-man zone appears and
            // the input blocker is lifted.
            m_zoneLaura.Hide();
            Profiles.current.journal.GoalsAdd("goals_003_explore_dreamworld");
            m_zonePushMan.Show();
            m_inputBlocker.Hide();

            if (!task.complete) {
                GameState.Set("03_laura_getout", true);
                // The view zooms out over 0.3 s while the fade comes in. The Laura movie (10.06 s)
                // starts once both are done.
                ZoomOut(0.3f);

                m_movieFade.ShowAndFadeIn();
                AddTimer(0.3f, (t) => {
                    PlaySound("03/03_laura");
                    PlayMovie("03_laura", 10.06f).onFinish = delegate () {
                        StopSound("03/03_laura");
                        m_movieFade.FadeOutAndHide();

                        m_zoneTakeDreamcatcher.Show();
                        m_portalCryptForward.Show();
                        m_portalHeadForward.Show();
                        m_portalLiftForward.Show();
                        m_layerLaura.Hide();
                        m_animationDarkFocus.Hide();
                        ShowTip("03_first_laura");

                        // The blocker is raised again for 1 s after the movie so that clicks meant
                        // for closing it don't land on the newly shown zones. The tutorial starts
                        // only after that.
                        m_inputBlocker.Show();
                        AddTimer(1f, (tt) => {
                            m_inputBlocker.Hide();
                            AddTutorial();
                        });
                    };
                });
            } else {
                m_zoneTakeDreamcatcher.Show();
                m_portalCryptForward.Show();
                m_portalHeadForward.Show();
                m_portalLiftForward.Show();
                m_layerLaura.Hide();
                m_animationDarkFocus.Hide();

                AddTutorial();
            }
        }, Cursor.Type.Zoom);
    }

    /// <summary>
    /// Until Laura's video has been triggered, hints point at Laura, since nothing else is
    /// reachable.
    /// </summary>
    public override Vector2? HintCandidate()
    {
        if (!GameState.Has("03_laura_getout")) {
            return m_zoneLaura.globalPos;
        }

        return base.HintCandidate();
    }

    /// <summary>
    /// GameState.Get defaults to true here, so the tutorial runs only when "tutorial_closed" is
    /// explicitly false. For example, step 16 has no step added in this scene; it disables the hint
    /// button (14 &lt; 16 &lt;= 18) and opens the dreamcatcher screen.
    /// </summary>
    private void AddTutorial()
    {
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            Tutorial.CreateTutorial(this);
            PrepareInfoForTutorial();
            if ((Tutorial.GetCurrentStep() == 14) || (Tutorial.GetCurrentStep() == 15)) {
                Tutorial.ShowCurrentStep();
            }
            if ((Tutorial.GetCurrentStep() > 14) && (Tutorial.GetCurrentStep() <= 18)) {
                IngamePanel.SetHintButtonIgnoreMouse(true);
            }
            if (Tutorial.GetCurrentStep() == 16) {
                DreamcatcherScreen.Load();
            }
            if ((Tutorial.GetCurrentStep() == 17) || (Tutorial.GetCurrentStep() == 18)) {
                Tutorial.ShowCurrentStep();
            }
        }
    }

    private void PrepareInfoForTutorial()
    {
        // Steps 14, 15, 17 and 18 are defined here. The phone layout moves step 15's two
        // positions, for example (658,300) becomes (670,333).
        Tutorial.AddTutorialStep(14, "03_take_dreamcatcher", "03_take_dreamcatcher_click", new Vector2(363, 312), new Vector2(360, 517), 48, m_zoneTakeDreamcatcher);
        {
            Tutorial.AddTutorialStep(15, "03_first_dreamcatcher_part", "03_first_dreamcatcher_part_click",
                                     App.isPhone ? new Vector2(670, 333) : new Vector2(658, 300),
                                     App.isPhone ? new Vector2(922, 255) : new Vector2(911, 222),
                                     315, null as ActiveZone);
        }
        Tutorial.AddTutorialStep(17, "03_beholder", "03_beholder_click", new Vector2(450, 310), new Vector2(695, 245), 315, m_zoneEyeHide);
        Tutorial.AddTutorialStep(18, "03_about_beholder", "03_about_beholder_click", new Vector2(390, 310), new Vector2(645, 225), 315, m_zoneEyeIdle);

        // Handlers are added with += so that existing eye click handlers keep working. Each
        // handler removes itself once its step is done.
        m_zoneEyeHide.onMouseClick += OnZoneEyeHideClick;
        m_zoneEyeIdle.onMouseClick += OnZoneEyeIdleClick;
    }

    private void AfterTakeDreamcatcher()
    {
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            // Taking the dreamcatcher completes step 14 and shows step 15. The hint button stays
            // disabled until step 18 is done.
            if (Tutorial.GetCurrentStep() == 14) {
                Tutorial.CurrentStepDone(14);
                Tutorial.ShowCurrentStep();

                IngamePanel.SetHintButtonIgnoreMouse(true);
            }
        }
    }

    private void OnZoneEyeHideClick(MouseResponder m)
    {
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            if (Tutorial.GetCurrentStep() == 17) {
                Tutorial.CurrentStepDone(17);
                Tutorial.ShowCurrentStep();

                m_zoneEyeHide.onMouseClick -= OnZoneEyeHideClick;
            }
        }
    }

    private void OnZoneEyeIdleClick(MouseResponder m)
    {
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            // Step 18 is the last step here: the tutorial fades out and the hint button is
            // re-enabled.
            if (Tutorial.GetCurrentStep() == 18) {
                Tutorial.FadeOutTutorial();
                Tutorial.CurrentStepDone(18);

                IngamePanel.SetHintButtonIgnoreMouse(false);

                m_zoneEyeIdle.onMouseClick -= OnZoneEyeIdleClick;
            }
        }
    }

    public override void OnBecameTop()
    {
        // The tutorial is recreated when the scene returns to the top. Step 14 fades in only after
        // Laura is out, because the dreamcatcher zone is hidden before that.
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            Tutorial.CreateTutorial(this);
            if ((Tutorial.GetCurrentStep() == 14) && GameState.Has("03_laura_getout")) {
                Tutorial.FadeInTutorial();
            }
            if ((Tutorial.GetCurrentStep() == 15) || (Tutorial.GetCurrentStep() == 18)) {
                Tutorial.FadeInTutorial();
            }
            if (Tutorial.GetCurrentStep() == 17) {
                Tutorial.ShowCurrentStep();
            }
        }

        base.OnBecameTop();
    }

    public override void OnResignTop()
    {
        // Fading out on resign and hiding on leave keep the tutorial overlay from showing over
        // other screens.
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            Tutorial.FadeOutTutorial();
        }

        base.OnResignTop();
    }

    public override void OnLeave()
    {
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            Tutorial.HideTutorial();
        }

        base.OnLeave();
    }
}

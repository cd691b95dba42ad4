/*
 * Runs the green state of the dreamworld location. Awake wires the links, including the hidden
 * forward portal and the apple zoom, and hides every layer of later progress. Start registers the
 * three eyes under the snowy scene's key, plays a first-visit intro that can end demo or survey
 * builds, and applies GameState through ValidateLayer. It then starts three ambient loops: the
 * collibri reschedules itself, the butterfly idle cycles, and the bugs run an endless timer chain.
 * ValidateLayer runs again on every zoom close. It opens the hole once the board zoom has set its
 * flag, and it switches to the full-green layers once "22_finished" exists, playing a one-time
 * movie the first time.
 */
using UnityEngine;

public class Scene_12_dreamworld_2_green : QuestScene
{
    [SerializeField] private Sprite m_layerBagClosed;
    [SerializeField] private Sprite m_layerBagOpened;
    [SerializeField] private Sprite m_layerPaperGirl;
    [SerializeField] private Sprite m_layerApple;
    [SerializeField] private Sprite m_layerDreamcatcher;

    [SerializeField] private ActiveZone m_portalForwardDreamworld3;
    [SerializeField] private ActiveZone m_zoneDoor;
    [SerializeField] private ActiveZone m_zoneRail;
    [SerializeField] private ActiveZone m_zoneApple;
    [SerializeField] private ActiveZone m_zonePushButterfly;
    [SerializeField] private ActiveZone m_zoneTipBoard;

    [SerializeField] private CompositionSequence m_animationBoard;
    [SerializeField] private CompositionSequence m_animationHoleOpen;
    [SerializeField] private CompositionSequence m_animationButterflyComein;
    [SerializeField] private CompositionSequence m_animationButterflyGetout;
    [SerializeField] private Sprite m_animationButterflyIdle;
    [SerializeField] private CompositionSequence m_animationCollibri;
    [SerializeField] private CompositionSequence m_animationBug;
    [SerializeField] private CompositionSequence m_animationBugs;
    [SerializeField] private CompositionSequence m_animationTree;
    [SerializeField] private CompositionSequence m_animationTreeGreenFull;

    [SerializeField] private GameContainer m_layersGreen;
    [SerializeField] private GameContainer m_layersGreenFull;

    [SerializeField] private ActiveZone   m_zoneEye1Hide;
    [SerializeField] private ActiveZone   m_zoneEye1Idle;
    [SerializeField] private CompositionSequence m_eye1Come;
    [SerializeField] private CompositionSequence m_eye1Hide;
    [SerializeField] private CompositionSequence m_eye1Idle;

    [SerializeField] private ActiveZone   m_zoneEye2Hide;
    [SerializeField] private ActiveZone   m_zoneEye2Idle;
    [SerializeField] private CompositionSequence m_eye2Come;
    [SerializeField] private CompositionSequence m_eye2Hide;
    [SerializeField] private CompositionSequence m_eye2Idle;

    [SerializeField] private ActiveZone   m_zoneEye3Hide;
    [SerializeField] private ActiveZone   m_zoneEye3Idle;
    [SerializeField] private CompositionSequence m_eye3Come;
    [SerializeField] private CompositionSequence m_eye3Hide;
    [SerializeField] private CompositionSequence m_eye3Idle;

    public override void Awake()
    {
        base.Awake();

        AudioSystem.PlayInternoise("12/12_green_idle");

        CreateLevelLink ("portal_back", "11_lift", Cursor.Type.MoveDown);
        // The portal stays hidden until ValidateLayer sees "12_board_down".
        CreateLevelLink (m_portalForwardDreamworld3, "16_dreamworld_3", Cursor.Type.MoveLeftUp);
        CreateFSZoomLink(m_zoneDoor, "12_zoom_door_green", Cursor.Type.MoveRightUp);
        CreateZoomLink  (m_zoneRail, "12_zoom_rail");
        CreateZoomLink  (m_zoneApple, "12_zoom_apple");

        m_portalForwardDreamworld3.Hide();
        // The apple zoom is offered only after "22_finished", and is withdrawn again once
        // "12_zoom_apple_unused" is set.
        m_zoneApple.Hide();

        // Plain assignment, so this replaces any handler the zone already had.
        m_zonePushButterfly.onMouseClick = OnZonePushButterflyClick;

        ShowTipOnClick(m_zoneTipBoard, "12_click_board");

        // The hole, butterfly transition, bug and full-green tree sequences start stopped and
        // hidden; the board check, the butterfly click, the bug chain and the full-green switch
        // each show and play them when needed.
        m_animationHoleOpen.Stop();
        m_animationHoleOpen.Hide();
        m_animationButterflyComein.Stop();
        m_animationButterflyComein.Hide();
        m_animationButterflyGetout.Stop();
        m_animationButterflyGetout.Hide();
        m_animationBug.Stop();
        m_animationBug.Hide();
        m_animationBugs.Stop();
        m_animationBugs.Hide();
        m_animationTreeGreenFull.Stop();
        m_animationTreeGreenFull.Hide();

        m_layersGreenFull.Hide();

        m_layerBagOpened.Hide();
        m_layerPaperGirl.Hide();
        m_layerApple.Hide();
        m_layerDreamcatcher.Hide();
    }

    public override void Start()
    {
        base.Start();

		// A literal key is used rather than this object's name, with the same ids 20 to 22 the
		// snowy scene registers.
		Beholder.AddBeholderEye("12_dreamworld_2", 20, m_zoneEye1Hide, m_eye1Hide, m_eye1Come, m_zoneEye1Idle, m_eye1Idle);
		Beholder.AddBeholderEye("12_dreamworld_2", 21, m_zoneEye2Hide, m_eye2Hide, m_eye2Come, m_zoneEye2Idle, m_eye2Idle);
		Beholder.AddBeholderEye("12_dreamworld_2", 22, m_zoneEye3Hide, m_eye3Hide, m_eye3Come, m_zoneEye3Idle, m_eye3Idle);
		Beholder.SetLevelBeholdersCount("12_dreamworld_2", 3);

        PlayIntro();

        ValidateLayer();

        // Subscribed before the first call, so every finish schedules another run with a new
        // random value between 5 and 10.
        m_animationCollibri.onFinish += PlayRandomAnimation;
        PlayRandomAnimation(m_animationCollibri);

        // The idle butterfly loops from start to end continuously until a click stops it.
        m_animationButterflyIdle.PlayAnimation(ChangeType.StartToEndCycled);

        PlayRandomAnimationWithBugs();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        ValidateLayer();
    }

    private void PlayRandomAnimation(CompositionSequence seq)
    {
        seq.PlayAt(Randomizer.Float(5.0f, 10.0f));
    }

    /// <summary>
    /// One round waits Randomizer.Int(3, 7) seconds, plays the single bug, hides it, waits another
    /// random span, plays the bug swarm, hides it and calls itself again. For example, drawing 4
    /// and then 6 starts the bug 4 s after the call and the swarm 6 s after the bug ends. A new
    /// round starts only after the swarm finishes, so the two sequences never overlap. Handlers are
    /// assigned with = rather than +=, so each round replaces the previous callback instead of
    /// stacking another.
    /// </summary>
    private void PlayRandomAnimationWithBugs()
    {
        float t = (float)Randomizer.Int(3, 7);
        AddTimer(t, delegate
        {
            m_animationBug.Show();
            m_animationBug.Play();
            m_animationBug.onFinish = delegate
            {
                m_animationBug.Hide();
                float t2 = (float)Randomizer.Int(3, 7);
                AddTimer(t2, delegate
                {
                    m_animationBugs.Show();
                    m_animationBugs.Play();
                    m_animationBugs.onFinish = delegate
                    {
                        m_animationBugs.Hide();
                        PlayRandomAnimationWithBugs();
                    };
                });
            };
        });
    }

    /// <summary>
    /// The zone is hidden first so the player cannot click again mid-sequence. It is shown again
    /// only at the very end, after the fly-out, a random pause from Randomizer.Int(2, 4) and the
    /// fly-in have all finished, and the idle loop has restarted.
    /// </summary>
    private void OnZonePushButterflyClick(MouseResponder m)
    {
        m_zonePushButterfly.Hide();
        m_animationButterflyIdle.StopAnimation();
        m_animationButterflyIdle.Hide();
        m_animationButterflyGetout.Show();
        m_animationButterflyGetout.Play();
        m_animationButterflyGetout.onFinish = delegate
        {
            m_animationButterflyGetout.Hide();
            float t = (float)Randomizer.Int(2, 4);
            AddTimer(t, delegate
            {
                m_animationButterflyComein.Show();
                m_animationButterflyComein.Play();
                m_animationButterflyComein.onFinish = delegate
                {
                    m_animationButterflyComein.Hide();
                    m_animationButterflyIdle.Show();
                    m_animationButterflyIdle.PlayAnimation(ChangeType.StartToEndCycled);
                    m_zonePushButterfly.Show();
                };
            });
        };
    }

    /// <summary>
    /// Each block only moves toward later progress. The order matters, because the take-flag checks
    /// further down must run after the blocks that show those layers.
    /// </summary>
    private void ValidateLayer()
    {
        // When the weight has lowered the board in its zoom, the swinging board is replaced by the
        // opening hole. The board tip is withdrawn, the way forward is shown and the hall loop
        // starts.
        if (GameState.Has("12_board_down"))
        {
            PlaySound("12/opened_hall", true);
            m_zoneTipBoard.Hide();
            m_portalForwardDreamworld3.Show();
            m_animationBoard.Stop();
            m_animationBoard.Hide();
            m_animationHoleOpen.Show();
            m_animationHoleOpen.Play();
        }

        if (GameState.Has("12_open_bag"))
        {
            m_layerBagClosed.Hide();
            m_layerBagOpened.Show();
            m_layerPaperGirl.Show();
        }

        if (GameState.Has("12_take_paper_girl"))
        {
            m_layerPaperGirl.Hide();
        }

        // The door zoom is replaced by the apple zoom. The first time, the flag is set before the
        // movie, and the swap to the full-green layers happens in onFinish while the opaque fade
        // still covers the scene. Later runs swap at once, so both branches must make the same
        // layer changes.
        if (GameState.Has("22_finished"))
        {
            m_zoneDoor.Hide();
            m_zoneApple.Show();

            if (GameState.Has("12_load_full_green") == false)
            {
                GameState.Set("12_load_full_green", true);
                m_movieFade.Show();
                m_movieFade.opacity = 1.0f;
                PlaySound("12/12_full_green_intro", false);
                QuestMovieLayer q = PlayMovie("12_full_green_intro", 8.4f);
                q.onFinish = delegate()
                {
                    StopSound("12/12_full_green_intro");
                    // The fade runs for 1 second and is then hidden through a CallFunc queued in
                    // the same sequence, so Hide waits until the fade-out completes.
                    m_movieFade.RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(1.0f), Actions.CallFunc.Create(delegate
                        {
                            m_movieFade.Hide();
                        })));
                    ShowTip("12_full_green_first");

                    m_animationTree.StopAndHide();
                    m_animationTreeGreenFull.ShowAndPlay();
                    m_layersGreen.Hide();
                    m_layersGreenFull.Show();
                    m_layerDreamcatcher.Show();
                    m_layerApple.Show();
                };
            }
            else
            {
                m_animationTree.StopAndHide();
                m_animationTreeGreenFull.ShowAndPlay();
                m_layersGreen.Hide();
                m_layersGreenFull.Show();
                m_layerDreamcatcher.Show();
                m_layerApple.Show();
            }
        }

        // These checks come after the full-green block, so an item already taken stays hidden even
        // though that block has just shown it.
        if (GameState.Has("12_take_apple"))
        {
            m_layerApple.Hide();
        }

        if (GameState.Has("12_take_dreamcatcher"))
        {
            m_layerDreamcatcher.Hide();
        }

        // The apple zoom sets this flag once both of its items are taken, which removes the zone
        // for good.
        if (GameState.Has("12_zoom_apple_unused"))
        {
            m_zoneApple.Hide();
        }
    }

    /// <summary>
    /// On the first visit the demo or survey ending waits for the 8.54-second intro to finish; on
    /// later visits it is triggered at once. Both flags are checked separately, so a build with
    /// both set starts both endings.
    /// </summary>
    private void PlayIntro()
    {
        if (GameState.Has("12_video_load_green") == false)
        {
            GameState.Set("12_video_load_green", true);
            m_movieFade.Show();
            m_movieFade.opacity = 1.0f;
            PlaySound("12/intro_green", false);
            QuestMovieLayer q = PlayMovie("12_green_intro", 8.54f);
            q.onFinish = delegate()
            {
                StopSound("12/intro_green");
                m_movieFade.FadeOutAndHide();
                ShowTip("12_green_first");

                if (App.DEMO)
                {
                    ShowEndDemo();
                }
                if (App.SURVEY)
                {
                    ShowEndSurvey();
                }
            };
        }
        else
        {
            if (App.DEMO)
            {
                ShowEndDemo();
            }
            if (App.SURVEY)
            {
                ShowEndSurvey();
            }
        }
    }

    /// <summary>
    /// The input blocker goes up at once so nothing can be clicked during the 2-second wait. After
    /// the wait the panels are closed, and the movie fade-out is run only when HideDynamically
    /// returns false, before the end-of-demo level loads.
    /// </summary>
    private void ShowEndDemo()
    {
        m_inputBlocker.Show();
        AddTimer(2.0f, delegate(Timer a)
        {
            InventoryPanel.Hide();
            MinigamePanel.Hide();
            if (!IngamePanel.HideDynamically())
            {
                IngamePanel.MovieFadeOut();
            }
            App.LoadLevel("end_of_demo");
        });
    }

    /// <summary>
    /// The dialog text and the action taken when it closes both follow solvelix. Set to true, as it
    /// is here, the survey text is shown and closing the dialog quits the application; otherwise it
    /// returns to the main menu.
    /// </summary>
    private void ShowEndSurvey()
    {
        bool solvelix = true;
        m_inputBlocker.Show();
        AddTimer(2.0f, delegate(Timer a)
        {
            MessageDialog.DoShow("message_dialog", Localization.GetString(solvelix ? "end_of_survey_solvelix" : "end_of_survey"), delegate(MessageDialog dialog)
            {
                if (solvelix)
                {
                    Application.Quit();
                    return;
                }
                App.LoadScreen("main_menu");
            });
        });
    }
}

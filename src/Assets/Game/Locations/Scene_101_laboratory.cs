/*
 * Sets up the laboratory location and moves its story forward from GameState flags. Awake hides
 * the zoom zones and portals. Start keeps the room blocked until the first Laura dialog.
 * ValidateLayers runs in Start and after each zoom closes, and applies the flags set by the zoom
 * scenes and the oscillograph minigame. Putting Laura to sleep and finishing the oscillograph each
 * trigger a one-time reaction, and whichever of the two comes second loads the dream world
 * chapter.
 */
using System;

using UnityEngine;

public class Scene_101_laboratory : QuestScene {
    [SerializeField] private ActiveZone m_portalForward;
    [SerializeField] private ActiveZone m_portalMgOscillograph;
    [SerializeField] private ActiveZone m_zoneZoomBed;
    [SerializeField] private ActiveZone m_zoneZoomDropCounter;
    [SerializeField] private ActiveZone m_zoneZoomProfessor;
    [SerializeField] private ActiveZone m_zoneZoomShelf;
    [SerializeField] private ActiveZone m_zoneLauraFirst;
    [SerializeField] private ActiveZone m_zoneLauraSecond;

    [SerializeField] private ActiveZone m_zoneTipProfessor;

    [SerializeField] private CompositionSequence m_animationDrop1;
    [SerializeField] private CompositionSequence m_animationDrop2;
    [SerializeField] private CompositionSequence m_animationDrop3;
    [SerializeField] private CompositionSequence m_animationBubbles;
    [SerializeField] private CompositionSequence m_animationFireball;
    [SerializeField] private CompositionSequence m_animationGlowBulb;
    [SerializeField] private CompositionSequence m_animationLauraIdle;
    [SerializeField] private CompositionSequence m_animationProfessorHandDown;
    [SerializeField] private CompositionSequence m_animationProfessorHandUp;


    [SerializeField] private CompositionElement m_layerBrokenMicroscheme;

    [SerializeField] private GameContainer m_layerDropCounter;
    [SerializeField] private Sprite m_layerLauraSlept;
    [SerializeField] private Sprite m_layerMgIncopmlete;
    [SerializeField] private Sprite m_layerMgComplete;
    [SerializeField] private Sprite m_layerDarkFocus;

    public override void Awake() {
        base.Awake();

        AudioSystem.PlayInternoise("101/101_idle");

        ShowTipOnClick(m_zoneTipProfessor, "101_click_professor");

        CreateLevelLink(m_portalForward, "102_storage_room", Cursor.Type.MoveLeftUp);
        CreateMGLink(m_portalMgOscillograph, "101_mg_oscillograph", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomDropCounter, "101_zoom_drop_counter");
        CreateFSZoomLink(m_zoneZoomProfessor, "101_zoom_professor", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomShelf, "101_zoom_shelf");
        CreateZoomLink(m_zoneZoomBed, "101_zoom_bed");

        // These zones and portals start hidden. The first-dialog trigger, or its restore branch,
        // reveals them.
        m_zoneTipProfessor.Hide();

        m_portalForward.Hide();
        m_portalMgOscillograph.Hide();

        m_zoneZoomDropCounter.Hide();
        m_zoneZoomProfessor.Hide();
        m_zoneZoomShelf.Hide();

        m_zoneLauraSecond.Hide();
        m_zoneLauraSecond.cursor = Cursor.Type.Zoom;
        m_zoneLauraSecond.onMouseClick = OnZoneLauraSecondClick;

        // The drops are only stopped here; Start restarts each of them through
        // RandomAnimationDrop.
        m_animationDrop1.Stop();
        m_animationDrop2.Stop();
        m_animationDrop3.Stop();
        m_animationGlowBulb.StopAndHide();
        m_animationBubbles.StopAndHide();
        m_animationFireball.StopAndHide();
        m_animationProfessorHandDown.StopAndHide();

        m_layerDropCounter.Hide();
        m_layerLauraSlept.Hide();

        m_layerMgComplete.Hide();
    }

    public override void Start() {
        base.Start();

        m_layerDarkFocus.Show();

        // The focus layer fades in only on the first visit. Later visits show it at full opacity
        // at once.
        if (!GameState.Has("101_first_in")) {
            GameState.Set("101_first_in", true);

            m_layerDarkFocus.RunAction(Actions.FadeIn.Create(1));
        } else {
            m_layerDarkFocus.opacity = 1;
        }

        // Before the first Laura dialog, the input blocker covers the room and x is reset to 0.
        // After it, scrolling is allowed and the arrows may blink.
        if (!GameState.Has("101_laura_first_dialog")) {
            m_inputBlocker.Show();

            x = 0;
        } else {
            scrolled = true;

            BlinkScrollArrowsIfNeeded();
        }

        AddTriggerTask(
            m_zoneLauraFirst,
            delegate(Task task) {
                m_zoneLauraFirst.Hide();
                m_inputBlocker.Hide();

                if (!task.complete) {
                    GameState.Set("101_laura_first_dialog", true);

                    x = 0;

                    ZoomOut(0.3f);

                    m_movieFade.ShowAndFadeIn();

                    // The 0.3 s delay matches the ZoomOut time. The focus layer is then hidden,
                    // and the voice, movie and subtitles start together.
                    AddTimer(
                        0.3f,
                        delegate(Timer tt) {
                            m_layerDarkFocus.Hide();

                            PlayVoice("101/101_laura_dialog_first_voice");

                            Movie movie = PlayMovie("101_laura_dialog_first", 25);
                            // When the movie ends, the voice stops, scrolling is unlocked, and
                            // every zone and portal is revealed.
                            movie.onFinish = delegate() {
                                StopVoice("101/101_laura_dialog_first_voice");

                                m_movieFade.FadeOutAndHide();

                                scrolled = true;

                                BlinkScrollArrowsIfNeeded();

                                m_zoneLauraSecond.Show();

                                m_portalForward.Show();
                                m_portalMgOscillograph.Show();

                                m_zoneZoomDropCounter.Show();
                                m_zoneZoomProfessor.Show();
                                m_zoneZoomShelf.Show();
                            };
                            movie.LoadSubtitles("101_laura_dialogue.srt");
                        }
                    );
                } else {
                    m_layerDarkFocus.Hide();

                    m_portalForward.Show();
                    m_zoneLauraSecond.Show();

                    // Each zone stays hidden once its flag marks that step as done: the minigame,
                    // Laura's sleep, taking the microscheme and emptying the shelf.
                    if (!GameState.Has("101_mg_oscillograph_complete")) {
                        m_portalMgOscillograph.Show();
                    }

                    if (!GameState.Has("101_laura_slept")) {
                        m_zoneZoomDropCounter.Show();
                    }

                    if (!GameState.Has("101_take_broken_microsheme")) {
                        m_zoneZoomProfessor.Show();
                    }

                    if (!GameState.Has("101_zoom_shelf_unused")) {
                        m_zoneZoomShelf.Show();
                    }
                }
            },
            Cursor.Type.Zoom
        );

        // Called here and from OnZoomClose, so flags set in a zoom scene take effect as soon as
        // that zoom closes.
        ValidateLayers();

        // Each drop restarts itself when it finishes, so the three drops keep looping during the
        // stay, each with its own random timing.
        m_animationDrop1.onFinish += RandomAnimationDrop;
        m_animationDrop2.onFinish += RandomAnimationDrop;
        m_animationDrop3.onFinish += RandomAnimationDrop;

        RandomAnimationDrop(m_animationDrop1);
        RandomAnimationDrop(m_animationDrop2);
        RandomAnimationDrop(m_animationDrop3);

        m_scrollLeftDistance = 208f;
        m_scrollRightDistance = 208f;
    }

    private void RandomAnimationDrop(CompositionSequence seq) {
        // seq is either the finished sequence passed by onFinish or a drop passed directly from
        // Start. PlayAt receives a Randomizer.Float(2, 10) value.
        seq.PlayAt(Randomizer.Float(2, 10));
    }

    public override void OnZoomClose(ZoomScene zoom) {
        base.OnZoomClose(zoom);

        ValidateLayers();
    }

    private void ValidateLayers() {
        // Maps each flag to its layers and zones. The sleeping movie and the machine reaction are
        // also guarded by 101_laura_sleeping and 101_machine_switch_on. These are set before the
        // reactions run, so later calls skip them.
        if (GameState.Has("101_professor_hand_down")) {
            m_animationProfessorHandUp.StopAndHide();
            m_animationProfessorHandDown.ShowAndPlay();
        }

        if (GameState.Has("101_take_broken_microsheme")) {
            m_zoneZoomProfessor.Hide();
            m_zoneTipProfessor.Show();

            m_layerBrokenMicroscheme.Hide();
        }

        if (GameState.Has("101_laura_slept")) {
            // While Laura is asleep, her idle animation gives way to the sleeping layer, the drop
            // counter layer appears and the dialog zone is removed.
            m_animationLauraIdle.StopAndHide();

            m_layerLauraSlept.Show();
            m_layerDropCounter.Show();
            m_zoneLauraSecond.Hide();

            if (!GameState.Has("101_laura_sleeping")) {
                // First time only: after the same zoom-out and 0.3 s fade used for the first
                // dialog, the sleeping movie plays, and its end passes control to
                // AfterLauraSleeping.
                GameState.Set("101_laura_sleeping", true);

                x = 0;

                ZoomOut(0.3f);

                m_movieFade.ShowAndFadeIn();

                AddTimer(
                    0.3f,
                    delegate(Timer tt) {
                        PlayVoice("101/101_laura_sleeping_voice");

                        Movie movie = PlayMovie("101_laura_sleeping", 6.03f);
                        movie.onFinish = delegate() {
                            StopVoice("101/101_laura_sleeping_voice");

                            m_movieFade.FadeOutAndHide();

                            AfterLauraSleeping();
                        };
                        movie.LoadSubtitles("101_laura_sleeping.srt");
                    }
                );
            }
        }

        if (GameState.Has("101_mg_oscillograph_complete")) {
            // A finished oscillograph swaps the machine layers and starts the three effect
            // animations on every call.
            m_layerMgIncopmlete.Hide();
            m_layerMgComplete.Show();

            m_animationGlowBulb.ShowAndPlay();
            m_animationBubbles.ShowAndPlay();
            m_animationFireball.ShowAndPlay();

            if (!GameState.Has("101_machine_switch_on")) {
                GameState.Set("101_machine_switch_on", true);

                AfterDreamMachine();
            }
        }
    }

    private void AfterDreamMachine() {
        // AfterDreamMachine and AfterLauraSleeping mirror each other, and each checks whether the
        // other step is already done. For example, drugging Laura first gives the not-running tip.
        // Finishing the oscillograph later makes this method see 101_laura_slept and load the next
        // chapter.
        if (GameState.Has("101_laura_slept")) {
            ShowTip("101_machine_and_laura_done");

            LoadNextChapter();
        } else {
            ShowTip("101_laura_dont_sleep");
        }
    }

    private void AfterLauraSleeping() {
        if (GameState.Has("101_mg_oscillograph_complete")) {
            ShowTip("101_laura_slept_adn_machine_started");

            LoadNextChapter();
        } else {
            ShowTip("101_laura_slept_and_machine_not_running");
        }
    }

    private void LoadNextChapter() {
        // Scrolling stops and the blocker takes input for 2 s. After that the blocker is removed
        // and 103_dreamworld loads.
        scrolled = false;

        m_inputBlocker.Show();

        AddTimer(
            2,
            delegate(Timer t) {
                m_inputBlocker.Hide();

                App.LoadLevel("103_dreamworld");
            }
        );
    }

    private void OnZoneLauraSecondClick(MouseResponder m) {
        // The zone is hidden while its clip plays and shown again from onFinish, so it cannot be
        // clicked again mid-clip. A number of 2 picks the short clip at 3.91 s, and any other
        // value picks the long one at 5.5 s. The same number builds the voice and subtitle names,
        // so a voice and a subtitle file must exist for each value Randomizer.Int(1, 3) can
        // return.
        m_zoneLauraSecond.Hide();

        int number = Randomizer.Int(1, 3);
        string movie = number == 2 ? "101_laura_dialogue_short" : "101_laura_dialogue_long";
        float duration = number == 2 ? 3.91f : 5.5f;

        ZoomOut(0.3f);

        m_movieFade.ShowAndFadeIn();

        AddTimer(
            0.3f,
            delegate(Timer t) {
                PlayVoice("101/101_laura_dialogue_voice_" + number);

                Movie m2 = PlayMovie(movie, duration);
                m2.onFinish = delegate() {
                    StopVoice("101/101_laura_dialogue_voice_" + number);

                    m_movieFade.FadeOutAndHide();

                    m_zoneLauraSecond.Show();
                };
                m2.LoadSubtitles("101_laura_second_" + number + ".srt");
            }
        );
    }
}

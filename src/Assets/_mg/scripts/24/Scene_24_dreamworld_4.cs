/*
 * Runs a quest location whose exits, zoom views and scenery layers are switched on by persistent
 * GameState flags. Awake wires the links and hides everything that later progress reveals. Start
 * registers two beholder eyes, blocks input until the Laura zone is triggered, and finally runs
 * ValidateLayers. OnZoomClose calls ValidateLayers again, so flags set inside a zoom scene show up
 * here as soon as the zoom closes. Each one-off cutscene or wall animation sets its own flag
 * before it plays, so every later pass takes the branch that shows the finished state at once.
 */
using UnityEngine;

public class Scene_24_dreamworld_4 : QuestScene
{

    #region Zones

    [SerializeField]
    private ActiveZone m_portalBack;

    [SerializeField]
    private ActiveZone m_portalForwardDesert;

    [SerializeField]
    private ActiveZone m_portalForwardDreamworld5;

    [SerializeField]
    private ActiveZone m_portalForwardSquare;

    [SerializeField]
    private ActiveZone m_portalMgSnake;

    [SerializeField]
    private ActiveZone m_portalMgTowers;

    [SerializeField]
    private ActiveZone m_zoneZoomDetonator;

    [SerializeField]
    private ActiveZone m_zoneZoomBeast;

    [SerializeField]
    private ActiveZone m_zoneZoomWindow;

    [SerializeField]
    private ActiveZone m_zoneTipOctopus;

    [SerializeField]
    private ActiveZone m_zoneTipShutters;

    [SerializeField]
    private ActiveZone m_zonePushRope;

    [SerializeField]
    private ActiveZone m_zoneLaura;

    #endregion

    #region Layers

    [SerializeField]
    private Sprite m_layerNoDynamite;

    [SerializeField]
    private Sprite m_layerDetonatorHandle;

    [SerializeField]
    private Sprite m_layerDoll;

    [SerializeField]
    private Sprite m_layerBeastWithDynamite;

    [SerializeField]
    private Sprite m_layerBeastWithoutDynamite;

    [SerializeField]
    private Sprite m_layerShuttersOpened;

    [SerializeField]
    private Sprite m_layerLadder;

    [SerializeField]
    private Sprite m_layerDarkFocus;

    [SerializeField]
    private Sprite m_layerCracks;

    [SerializeField]
    private Sprite m_layerMgSnake;

    #endregion

    #region Animations

    [SerializeField]
    private Sprite m_animationLauraCome;

    [SerializeField]
    private Sprite m_animationLauraIdle;

    [SerializeField]
    private CompositionSequence m_animationDoorOpen;

    [SerializeField]
    private CompositionSequence m_animationLeftWallOpening;

    [SerializeField]
    private CompositionSequence m_animationRightWallOpening;

    [SerializeField]
    private CompositionSequence m_animationRope;

    [SerializeField]
    private CompositionSequence m_animationRopeInteractive;

    #endregion

    #region beholders

    [SerializeField]
    private ActiveZone m_zoneEyeWormHide;

    [SerializeField]
    private ActiveZone m_zoneEyeWormIdle;

    [SerializeField]
    private CompositionSequence m_eyeWormCome;

    [SerializeField]
    private CompositionSequence m_eyeWormHide;

    [SerializeField]
    private CompositionSequence m_eyeWormIdle;

    [SerializeField]
    private ActiveZone m_zoneEyeWormHide2;

    [SerializeField]
    private ActiveZone m_zoneEyeWormIdle2;

    [SerializeField]
    private CompositionSequence m_eyeWormCome2;

    [SerializeField]
    private CompositionSequence m_eyeWormHide2;

    [SerializeField]
    private CompositionSequence m_eyeWormIdle2;

    #endregion

    public override void Awake()
    {
        base.Awake();

        AudioSystem.PlayInternoise("24/24_idle");

        CreateLevelLink(m_portalBack, "16_dreamworld_3", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForwardDesert, "35_desert", Cursor.Type.MoveLeftUp);
        CreateMGLink(m_portalMgSnake, "24_mg_snake", Cursor.Type.Zoom);
        CreateMGLink(m_portalMgTowers, "24_mg_towers", Cursor.Type.Zoom);
        CreateLevelLink(m_portalForwardDreamworld5, "25_dreamworld_5", Cursor.Type.MoveUp);
        CreateLevelLink(m_portalForwardSquare, "30_square", Cursor.Type.MoveRightUp);

        CreateZoomLink(m_zoneZoomDetonator, "24_zoom_detonator");
        CreateZoomLink(m_zoneZoomBeast, "24_zoom_beast");
        CreateZoomLink(m_zoneZoomWindow, "24_zoom_window");

        ShowTipOnClick(m_zoneTipOctopus, "24_octopus");
        ShowTipOnClick(m_zoneTipShutters, "24_shutters");

        // These exits and zooms start hidden. The Laura task in Start and the flag checks in
        // ValidateLayers are what reveal them.
        m_portalForwardDesert.Hide();
        m_portalForwardSquare.Hide();
        m_zoneZoomWindow.Hide();
        m_portalMgTowers.Hide();
        m_portalMgSnake.Hide();
        m_portalForwardDreamworld5.Hide();
        m_zoneZoomDetonator.Hide();
        m_zoneZoomBeast.Hide();
        // The rope is not a quest task. A click only plays the interactive swing, and
        // OnZonePushRopeClick re-arms the zone afterwards.
        m_zonePushRope.cursor = Cursor.Type.HandAnimated;
        m_zonePushRope.onMouseClick = OnZonePushRopeClick;
        m_layerMgSnake.Hide();

        m_layerCracks.Hide();
        // The dark overlay stays in place until the Laura zone is triggered. Start sets its
        // opacity, fading it in on the first visit and setting it straight to 1 later.
        m_layerDarkFocus.Show();
        m_layerShuttersOpened.Hide();
        m_layerLadder.Hide();
        m_layerDetonatorHandle.Hide();
        m_layerBeastWithDynamite.Hide();
        m_layerBeastWithoutDynamite.Hide();

        m_animationLauraIdle.Hide();
        m_animationDoorOpen.StopAndHide();
        // Unlike the door and the interactive rope, the wall animations are stopped but not
        // hidden. ValidateLayers later either plays them or calls Rewind(true) for a wall that is
        // already open.
        m_animationLeftWallOpening.Stop();
        m_animationRightWallOpening.Stop();
        m_animationRopeInteractive.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // Eyes 59 and 60 each get a hide zone, hide/come animations and an idle zone with its
        // loop. The level count of 2 below equals the number of eyes registered here.
        Beholder.AddBeholderEye(name, 59, m_zoneEyeWormHide, m_eyeWormHide, m_eyeWormCome, m_zoneEyeWormIdle, m_eyeWormIdle);
        Beholder.AddBeholderEye(name, 60, m_zoneEyeWormHide2, m_eyeWormHide2, m_eyeWormCome2, m_zoneEyeWormIdle2, m_eyeWormIdle2);
        Beholder.SetLevelBeholdersCount(name, 2);

        // Until Laura is triggered, the blocker stays up and the back portal sits at z -690. The
        // Laura task hides the blocker and moves the portal back to -450.
        m_inputBlocker.Show();
        m_portalBack.z = -690;

        // On the first visit only, Laura walks in after a one-second delay while the overlay fades
        // in over one second. On later visits she is shown idling at once.
        if (!GameState.Has("24_first_in"))
        {
            GameState.Set("24_first_in", true);

            AddTimer(1, t =>
            {
                if (!GameState.Has("24_laura_first"))
                {
                    m_animationLauraCome.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
                    {
                        m_animationLauraCome.Hide();

                        // This rechecks the flag in case the Laura task completed while the
                        // arrival animation was playing. In that case the idle loop must not
                        // start.
                        if (!GameState.Has("24_laura_first"))
                        {
                            m_animationLauraIdle.Show();
                            m_animationLauraIdle.PlayAnimation(ChangeType.StartToEndCycled);
                        }
                    };

                    m_layerDarkFocus.RunAction(Actions.FadeIn.Create(1f));
                }
            });
        }
        else
        {
            m_animationLauraCome.Hide();
            m_animationLauraIdle.Show();
            m_animationLauraIdle.PlayAnimation(ChangeType.StartToEndCycled);
            m_layerDarkFocus.opacity = 1f;
        }

        // The callback runs with task.complete false on the player's click, and with true when an
        // already finished task is restored. The restore branch shows the end state without the
        // movie.
        AddTriggerTask(m_zoneLaura, task =>
        {
            m_zoneLaura.Hide();
            m_inputBlocker.Hide();
            m_portalBack.z = -450;

            if (!task.complete)
            {
                GameState.Set("24_laura_first", true);
                // The zoom-out and the cover fade both take 0.3 s, matching the timer below. Only
                // after that delay are the overlay removed and the 57.16-second movie started with
                // its sound, voice and subtitles.
                ZoomOut(0.3f);
                m_movieFade.ShowAndFadeIn();

                AddTimer(0.3f, t =>
                {
                    m_layerDarkFocus.Hide();

                    PlaySound("24/24_laura_first_sfx");
                    PlayVoice("24/24_laura_first_voice");
                    var movie = PlayMovie("24_laura_first", 57.16f);
                    // When the movie ends, its audio stops, the cover fades out and Laura is
                    // removed. The two minigame portals, the exit to dreamworld 5 and the
                    // detonator and beast zooms then appear.
                    movie.onFinish = () =>
                    {
                        StopSound("24/24_laura_first_sfx");
                        StopVoice("24/24_laura_first_voice");
                        m_movieFade.FadeOutAndHide();

                        m_animationLauraIdle.StopAnimation();
                        m_animationLauraIdle.Hide();

                        m_portalMgTowers.Show();
                        m_portalMgSnake.Show();
                        m_portalForwardDreamworld5.Show();

                        m_zoneZoomDetonator.Show();
                        m_zoneZoomBeast.Show();

                        ShowTip("24_first_in");
                    };

                    movie.LoadSubtitles("24_laura_first.srt");
                });
            }
            else
            {
                m_layerDarkFocus.Hide();

                m_animationLauraIdle.StopAnimation();
                m_animationLauraIdle.Hide();

                m_portalMgTowers.Show();
                m_portalMgSnake.Show();
                m_portalForwardDreamworld5.Show();

                m_zoneZoomDetonator.Show();
                m_zoneZoomBeast.Show();
            }
        }, Cursor.Type.Zoom);

        // This runs last, so flags set earlier by minigames or other scenes are applied as soon as
        // the scene starts.
        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        ValidateLayers();
    }

    /// <summary>
    /// Turns every progress flag into visible scene state, in a fixed order. Later blocks override
    /// earlier ones. For example, the 37_finished block hides the desert exit that the snake block
    /// above may have shown, and 31_finished does the same for the square exit.
    /// </summary>
    private void ValidateLayers()
    {
        if (GameState.Has("24_mg_towers_complete"))
        {
            m_portalMgTowers.Hide();

            if (!GameState.Has("24_right_wall_opened"))
            {
                GameState.Set("24_right_wall_opened", true);
                // ZoomOut gets one second plus the animation's duration, which covers the timer
                // delay and the whole opening. With a 2-second wall animation it gets 3.
                ZoomOut(1 + m_animationRightWallOpening.duration);

                AddTimer(1, t =>
                {
                    PlaySound("24/wall_right");
                    m_animationRightWallOpening.Play();
                    m_animationRightWallOpening.onFinish = a =>
                    {
                        // Only the right wall, which opens after the towers minigame, activates
                        // the rating. The square exit appears only once the animation finishes.
                        PublisherLib.instance.ActivateRating(name);
                        m_portalForwardSquare.Show();
                    };
                });
            }
            else
            {
                m_animationRightWallOpening.Rewind(true);
                m_portalForwardSquare.Show();
            }
        }

        // The snake layer depends only on the input flag, separately from whether the snake
        // minigame is complete.
        if (GameState.Has("24_mg_snake_input"))
        {
            m_layerMgSnake.Show();
        }

        if (GameState.Has("24_mg_snake_complete"))
        {
            m_portalMgSnake.Hide();

            if (!GameState.Has("24_left_wall_opened"))
            {
                GameState.Set("24_left_wall_opened", true);
                ZoomOut(1 + m_animationLeftWallOpening.duration);

                AddTimer(1, t =>
                {
                    PlaySound("24/wall_left");
                    m_animationLeftWallOpening.Play();
                    m_animationLeftWallOpening.onFinish = a =>
                    {
                        m_portalForwardDesert.Show();
                    };
                });
            }
            else
            {
                m_animationLeftWallOpening.Rewind(true);
                m_portalForwardDesert.Show();
            }
        }

        // After the desert is finished, the desert exit closes and the shutters and ladder appear.
        // The first time, an 8.63-second movie plays and the window zoom is revealed when it ends.
        // Later passes show the window zoom unless 24_zoom_window_unused is set, which the window
        // zoom sets once both its pickups are done.
        if (GameState.Has("37_finished"))
        {
            m_portalForwardDesert.Hide();

            m_zoneTipShutters.Hide();
            m_layerShuttersOpened.Show();
            m_layerLadder.Show();

            if (!GameState.Has("24_after_desert"))
            {
                GameState.Set("24_after_desert", true);
                m_movieFade.Show();
                // The cover goes straight to full opacity instead of fading, so the changed
                // scenery is not seen before the movie starts.
                m_movieFade.opacity = 1f;

                PlaySound("24/24_after_desert");

                PlayMovie("24_after_desert", 8.63f).onFinish = () =>
                {
                    StopSound("24/24_after_desert");
                    m_movieFade.RunAction(Actions.Sequence.Create(
                            Actions.FadeOut.Create(1f),
                            Actions.CallFunc.Create(() => { m_movieFade.Hide(); })));

                    m_zoneZoomWindow.Show();
                };
            }
            else if (!GameState.Has("24_zoom_window_unused"))
            {
                m_zoneZoomWindow.Show();
            }
        }

        // After the square is finished, its exit closes. A 5-second movie plays once, behind a
        // cover shown at full opacity.
        if (GameState.Has("31_finished"))
        {
            m_portalForwardSquare.Hide();

            if (!GameState.Has("24_after_square"))
            {
                GameState.Set("24_after_square", true);
                m_movieFade.Show();
                m_movieFade.opacity = 1f;

                PlaySound("24/24_after_square");

                PlayMovie("24_after_square", 5f).onFinish = () =>
                {
                    StopSound("24/24_after_square");
                    m_movieFade.RunAction(Actions.Sequence.Create(
                            Actions.FadeOut.Create(1f),
                            Actions.CallFunc.Create(() => { m_movieFade.Hide(); })));
                };
            }
        }

        // The handle flag is set by the detonator zoom, and the handle layer here mirrors it.
        if (GameState.Has("24_detonator_handle_applied"))
        {
            m_layerDetonatorHandle.Show();
        }

        if (GameState.Has("25_dynamite_applied"))
        {
            m_layerNoDynamite.Hide();
        }

        // The push flag comes from the detonator zoom. The first time, the 7.63-second explosion
        // movie plays, with its sound starting 2 s after the movie because both are scheduled
        // inside the same 0.3 s timer. Afterwards the handle layer drops to y 215, the door opens
        // and the cracks show. Later passes apply that end state directly.
        if (GameState.Has("24_push_handle"))
        {
            if (!GameState.Has("24_dynamite_explosion"))
            {
                GameState.Set("24_dynamite_explosion", true);
                ZoomOut(0.3f);
                m_movieFade.ShowAndFadeIn();

                AddTimer(0.3f, tt =>
                {
                    AddTimer(2, t =>
                    {
                        PlaySound("24/explosion");
                    });

                    PlayMovie("24_explosion", 7.63f).onFinish = () =>
                    {
                        StopSound("24/explosion");
                        m_movieFade.FadeOutAndHide();
                        m_layerDetonatorHandle.pos = new Vector2(m_layerDetonatorHandle.pos.x, 215f);
                        m_animationDoorOpen.ShowAndPlay();
                        m_layerCracks.Show();
                    };
                });
            }
            else
            {
                m_layerDetonatorHandle.pos = new Vector2(m_layerDetonatorHandle.pos.x, 215f);
                m_animationDoorOpen.ShowAndPlay();
                m_layerCracks.Show();
            }
        }

        // The dynamite check runs after the apple check, so once the dynamite is taken the beast
        // without dynamite replaces the layer shown just above.
        if (GameState.Has("24_apple_applied"))
        {
            m_layerDoll.Hide();
            m_layerBeastWithDynamite.Show();
        }

        if (GameState.Has("24_take_dynamite"))
        {
            m_layerBeastWithDynamite.Hide();
            m_layerBeastWithoutDynamite.Show();
        }
    }

    /// <summary>
    /// Hiding the zone blocks repeat clicks while the interactive swing plays. When the swing
    /// finishes, the looping rope returns along with the zone.
    /// </summary>
    private void OnZonePushRopeClick(MouseResponder m)
    {
        m_zonePushRope.Hide();
        PlaySound("24/rope_interactive");
        m_animationRope.StopAndHide();
        m_animationRopeInteractive.ShowAndPlay();
        m_animationRopeInteractive.onFinish = a =>
        {
            m_animationRopeInteractive.Hide();
            m_animationRope.ShowAndPlay();
            m_zonePushRope.Show();
        };
    }
}

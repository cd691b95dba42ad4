/*
 * Runs the amusement park entrance scene. Awake registers the level links, zoom links and castle
 * tip, then hides all of them. Start sets up the three beholder eyes, plays the intro and arms the
 * Laura trigger, which reveals the roller coaster portal and the zoom zones. Zoom scenes write
 * flags to GameState. ValidateLayers, run at Start and after every zoom closes, turns those flags
 * into the door and grate openings and the two extra portals. An idle mouse animation replays
 * itself with a random pause between runs.
 */
using UnityEngine;

public class Scene_26_amusement_entrance : QuestScene
{
    [SerializeField] private ActiveZone m_portalForwardRollerCoaster = null;
    [SerializeField] private ActiveZone m_portalForwardGameMachines = null;
    [SerializeField] private ActiveZone m_portalForwardScaryRoom = null;
    [SerializeField] private ActiveZone m_zoneZoomBookoffice = null;
    [SerializeField] private ActiveZone m_zoneZoomComposter = null;
    [SerializeField] private ActiveZone m_zoneZoomDoor = null;
    [SerializeField] private ActiveZone m_zoneZoomTrash = null;
    [SerializeField] private ActiveZone m_zoneTipCastle = null;
    [SerializeField] private ActiveZone m_zoneLaura = null;
    /// <summary>
    /// Darkening overlay shown after the intro and hidden again once Laura is triggered.
    /// </summary>
    [SerializeField] private Sprite m_layerDarkFocus = null;
    [SerializeField] private CompositionSequence m_animationDoorOpening = null;
    [SerializeField] private CompositionSequence m_animationGrateOpening = null;
    [SerializeField] private CompositionSequence m_animationMouse = null;
    [SerializeField] private CompositionSequence m_animationLaura = null;
    [SerializeField] private ActiveZone m_zoneEye1Hide = null;
    [SerializeField] private ActiveZone m_zoneEye1Idle = null;
    [SerializeField] private CompositionSequence m_eye1Come = null;
    [SerializeField] private CompositionSequence m_eye1Hide = null;
    [SerializeField] private CompositionSequence m_eye1Idle = null;
    [SerializeField] private ActiveZone m_zoneEye2Hide = null;
    [SerializeField] private ActiveZone m_zoneEye2Idle = null;
    [SerializeField] private CompositionSequence m_eye2Come = null;
    [SerializeField] private CompositionSequence m_eye2Hide = null;
    [SerializeField] private CompositionSequence m_eye2Idle = null;
    [SerializeField] private ActiveZone m_zoneEye3Hide = null;
    [SerializeField] private ActiveZone m_zoneEye3Idle = null;
    [SerializeField] private CompositionSequence m_eye3Come = null;
    [SerializeField] private CompositionSequence m_eye3Hide = null;
    [SerializeField] private CompositionSequence m_eye3Idle = null;

    public override void Awake()
    {
        base.Awake();

        AudioSystem.UnlockMusic("26_lunapark");
        AudioSystem.PlayInternoise("26/26_idle");

        CreateLevelLink(m_portalForwardRollerCoaster, "27_roller_coaster", Cursor.Type.MoveUp);
        CreateLevelLink(m_portalForwardGameMachines, "28_game_machines", Cursor.Type.MoveLeftUp);
        CreateLevelLink(m_portalForwardScaryRoom, "29_scary_room", Cursor.Type.MoveRightUp);
        CreateZoomLink(m_zoneZoomDoor, "26_zoom_door");
        CreateZoomLink(m_zoneZoomTrash, "26_zoom_trash");
        CreateZoomLink(m_zoneZoomBookoffice, "26_zoom_bookoffice");
        CreateZoomLink(m_zoneZoomComposter, "26_zoom_composter");
        ShowTipOnClick(m_zoneTipCastle, "26_castle_1", "26_castle_2", "26_castle_3");

        // The links are registered but stay hidden until the Laura trigger or ValidateLayers shows
        // them, so the player cannot leave or zoom before that.
        m_portalForwardGameMachines.Hide();
        m_portalForwardScaryRoom.Hide();
        m_portalForwardRollerCoaster.Hide();
        m_zoneZoomDoor.Hide();
        m_zoneZoomTrash.Hide();
        m_zoneZoomBookoffice.Hide();
        m_zoneZoomComposter.Hide();
        m_animationDoorOpening.Stop();
        m_animationGrateOpening.Stop();
        m_layerDarkFocus.Hide();
    }

    public override void Start()
    {
        base.Start();

        // The numbers 62 to 64 are passed through as they stand, and the level's beholder count is
        // set to match the three eyes added here.
        Beholder.AddBeholderEye(name, 62, m_zoneEye1Hide, m_eye1Hide, m_eye1Come, m_zoneEye1Idle, m_eye1Idle);
        Beholder.AddBeholderEye(name, 63, m_zoneEye2Hide, m_eye2Hide, m_eye2Come, m_zoneEye2Idle, m_eye2Idle);
        Beholder.AddBeholderEye(name, 64, m_zoneEye3Hide, m_eye3Hide, m_eye3Come, m_zoneEye3Idle, m_eye3Idle);
        Beholder.SetLevelBeholdersCount(name, 3);

        // The intro shows the input blocker, and only the Laura trigger below hides it, so that
        // trigger has to stay reachable.
        PlayIntro();

        AddTriggerTask(m_zoneLaura, (task) =>
        {
            m_zoneLaura.Hide();

            // An incomplete task means a live click, which plays the Laura movie. A complete task
            // is a restore on re-entry, which only sets the end state.
            if (task.complete == false)
            {
                // The 0.3 second timer matches the 0.3 second zoom-out and fade, so the movie
                // starts once they have run.
                ZoomOut(0.3f);
                m_movieFade.ShowAndFadeIn();
                AddTimer(0.3f, (t) =>
                {
                    m_layerDarkFocus.Hide();
                    PlaySound("26/26_laura_sfx", false);
                    PlayVoice("26/26_laura_voice");
                    var movie = PlayMovie("26_laura", 5.5f);
                    movie.onFinish = () =>
                    {
                        StopSound("26/26_laura_sfx");
                        StopVoice("26/26_laura_voice");
                        m_movieFade.FadeOutAndHide();
                        ShowTip("27_laura");
                        m_inputBlocker.Hide();
                        m_portalForwardRollerCoaster.Show();
                        m_zoneZoomDoor.Show();
                        m_zoneZoomComposter.Show();
                        m_zoneZoomTrash.Show();
                        m_zoneZoomBookoffice.Show();
                    };
                    movie.LoadSubtitles("26_laura.srt");
                });
            }
            else
            {
                m_layerDarkFocus.Hide();
                m_inputBlocker.Hide();
                m_portalForwardRollerCoaster.Show();
                // On restore, a zoom zone is shown only if its zoom scene has not stored its
                // "_disabled" flag. The live path shows all four, because none can be finished
                // yet.
                if (GameState.Has("26_zoom_door_disabled") == false)
                    m_zoneZoomDoor.Show();
                if (GameState.Has("26_zoom_composter_disabled") == false)
                    m_zoneZoomComposter.Show();
                if (GameState.Has("26_zoom_trash_disabled") == false)
                    m_zoneZoomTrash.Show();
                if (GameState.Has("26_zoom_bookoffice_disabled") == false)
                    m_zoneZoomBookoffice.Show();
            }

        }, Cursor.Type.Zoom);

        ValidateLayers();

        // Each finish calls RandomAnimation again, so the mouse loops forever with a new random
        // pause every time.
        m_animationMouse.onFinish += RandomAnimation;
        RandomAnimation(m_animationMouse);
    }

    /// <summary>
    /// Zoom scenes set the flags that ValidateLayers reads, so closing one has to re-check them
    /// here.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Each opening uses two flags. The "open" flag is set by a zoom scene, and the "opening" flag
    /// records that the animation has already played once. The first check after the open flag
    /// appears plays the animation. Later checks, such as on re-entering the scene, jump straight
    /// to the opened state.
    /// </summary>
    private void ValidateLayers()
    {
        if (GameState.Has("26_open_door"))
        {
            if (GameState.Has("26_door_opening") == false)
            {
                GameState.Set("26_door_opening", true);
                // The zoom-out lasts 1.0 plus the animation length, and the animation starts at
                // 1.0. For a 2 second animation, the camera zooms out over 3 seconds and the
                // animation plays from 1 to 3.
                ZoomOut(1.0f + m_animationDoorOpening.duration);
                AddTimer(1.0f, (t) =>
                {
                    PlaySound("26/open_door", false);
                    m_animationDoorOpening.Play();
                    m_animationDoorOpening.onFinish = (a) =>
                    {
                        // The portal appears only after the animation has finished.
                        m_portalForwardGameMachines.Show();
                    };
                });
            }
            else
            {
                m_animationDoorOpening.Rewind(true);
                m_portalForwardGameMachines.Show();
            }
        }

        if (GameState.Has("26_grate_open"))
        {
            // Once the grate is open, the castle tip is no longer offered.
            m_zoneTipCastle.Hide();

            if (GameState.Has("26_grate_opening") == false)
            {
                GameState.Set("26_grate_opening", true);
                ZoomOut(1.0f + m_animationGrateOpening.duration);
                AddTimer(1.0f, (t) =>
                {
                    PlaySound("26/open_grate", false);
                    m_animationGrateOpening.Play();
                    m_animationGrateOpening.onFinish = (a) =>
                    {
                        m_portalForwardScaryRoom.Show();
                        ShowTip("26_grate_opened");
                    };
                });
            }
            else
            {
                m_animationGrateOpening.Rewind(true);
                m_portalForwardScaryRoom.Show();
            }
        }

        // After the lamps are complete, the Laura animation is stopped and hidden.
        if (GameState.Has("27_mg_lamps_complete"))
        {
            m_animationLaura.StopAndHide();
        }
    }

    private void PlayIntro()
    {
        m_inputBlocker.Show();

        // On the first visit the intro movie is played, and the flag makes sure it never plays
        // again.
        if (!GameState.Has("26_first_in"))
        {
            GameState.Set("26_first_in", true);
            m_movieFade.Show();
            // Opacity is set straight to 1, so the fade covers the scene at once instead of fading
            // in.
            m_movieFade.opacity = 1.0f;
            PlaySound("26/26_intro", false);

            var introMovie = PlayMovie("26_intro", 10.75f);
            introMovie.onFinish = () =>
            {
                StopSound("26/26_intro");
                m_movieFade.FadeOutAndHide();

                m_layerDarkFocus.Show();
                m_layerDarkFocus.RunAction(Actions.FadeIn.Create(1.0f));
            };
        }
        else
        {
            m_layerDarkFocus.Show();
        }
    }

    private void RandomAnimation(CompositionSequence seq)
    {
        // Plays the sequence after a random delay of 5 to 10 seconds. It works both as the first
        // call and as the onFinish handler that keeps the loop going.
        seq.PlayAt(Randomizer.Float(5.0f, 10.0f));
    }
}

/*
 * Runs the clock room hub of the 108 puzzles: it links to three close-up zooms and rebuilds the
 * room's visuals from GameState flags that those zooms set. Awake hides every later-stage layer
 * and animation. Start registers the two watcher eyes and calls ValidateLayers, and every zoom
 * close calls it again, so the room catches up right after a change made inside a zoom. Progress
 * runs from the wheel on the machine to the diamond, heart, club and spade signs on the safe. Each
 * stage plays once, guarded by its own one-shot flag, and is rewound on later visits.
 */
using UnityEngine;


public class Scene_108_clock_room : QuestScene
{
    [SerializeField] ActiveZone m_zoneZoomClock;
    [SerializeField] ActiveZone m_zoneZoomSafe;
    [SerializeField] ActiveZone m_zoneZoomMachine;
    [SerializeField] ActiveZone m_zoneTipSafe;
    [SerializeField] Sprite m_layerCarNoWheel;
    [SerializeField] Sprite m_layerCrowbar;
    [SerializeField] Sprite m_layerCuckoo;
    [SerializeField] Sprite m_layerKeyRed;
    [SerializeField] Sprite m_layerLiftButton;
    [SerializeField] Sprite m_layerDiaryPage;
    [SerializeField] CompositionSequence m_animationAxe;
    [SerializeField] CompositionSequence m_animationAxeWithCar;
    [SerializeField] CompositionSequence m_animationCar;
    [SerializeField] CompositionElement m_layerDiamondSign;
    [SerializeField] CompositionSequence m_animationSuitsDiamondToHeart;
    [SerializeField] CompositionSequence m_animationSuitsHeartToClub;
    [SerializeField] CompositionSequence m_animationSuitsClubToSpade;
    [SerializeField] CompositionSequence m_animationSafeOpen;
    [SerializeField] CompositionSequence m_eyeCome1, m_eyeHide1, m_eyeIdle1;
    [SerializeField] ActiveZone m_zoneEyeHide1, m_zoneEyeIdle1;
    [SerializeField] CompositionSequence m_eyeCome2, m_eyeHide2, m_eyeIdle2;
    [SerializeField] ActiveZone m_zoneEyeHide2, m_zoneEyeIdle2;


    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "105_shaft";
        AudioSystem.PlayInternoise("108/room_idle");
        
        // The axe loop sound starts only before the wheel stage; ValidateLayers stops it when that
        // stage first plays.
        if (!GameState.Has("108_wheel_applied"))
            PlaySound("108/axe_idle", true);

        CreateLevelLink("portal_back", "105_shaft", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomClock, "108_zoom_clock");
        CreateZoomLink(m_zoneZoomSafe, "108_zoom_safe");
        CreateZoomLink(m_zoneZoomMachine, "108_zoom_machine");
        ShowTipOnClick(m_zoneTipSafe, "108_safe");

        // Everything hidden here belongs to later stages. ValidateLayers, run from Start, reveals
        // whatever the saved flags call for, so a fresh room shows only the first stage.
        m_zoneZoomClock.Hide();
        m_zoneZoomSafe.Hide();
        m_layerCuckoo.Hide();
        m_layerKeyRed.Hide();
        m_layerLiftButton.Hide();
        m_animationAxeWithCar.StopAndHide();
        m_animationCar.StopAndHide();
        m_layerDiamondSign.Hide();
        m_animationSuitsDiamondToHeart.Stop();
        m_animationSuitsHeartToClub.StopAndHide();
        m_animationSuitsClubToSpade.StopAndHide();
        m_animationSafeOpen.StopAndHide();
    }


    public override void Start()
    {
        base.Start();

        Beholder.AddBeholderEye(name, 122, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
        Beholder.AddBeholderEye(name, 123, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
        Beholder.SetLevelBeholdersCount(name, 2);

        // One-shot intro tip: the flag is written before the tip is shown, so the tip does not
        // come back on later loads.
        if (!GameState.Has("108_first_time"))
        {
            GameState.Set("108_first_time", true);
            ShowTip("108_first_time");
        }

        ValidateLayers();
    }


    /// <summary>
    /// Each zoom changes flags and then closes, so re-validating here is what turns a flag set
    /// inside a zoom into the room's animation. For example, closing the safe zoom after the
    /// diamond sign starts the suit rotation.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }


    /// <summary>
    /// Rebuilds the room from flags, checked in stage order, and is called repeatedly. For each
    /// stage the code either plays its transition once, setting a second flag first, or calls
    /// Rewind instead of Play. Later blocks undo earlier ones: with the spade sign applied, the
    /// diamond, heart and club blocks all run, and each hides its predecessor's animation, leaving
    /// the open-safe animation shown.
    /// </summary>
    void ValidateLayers()
    {
        if (GameState.Has("108_machine_take_diary_page"))
            m_layerDiaryPage.Hide();
            
        if (GameState.Has("108_wheel_applied"))
        {
            m_zoneTipSafe.Hide();
            m_animationAxe.StopAndHide();
            m_layerCarNoWheel.Hide();
            m_animationAxeWithCar.Show();
            m_animationCar.Show();

            // 108_axe_with_car marks the transition as played. It is set before Play so the next
            // ValidateLayers call, after any zoom closes, takes the rewind branch.
            if (!GameState.Has("108_axe_with_car"))
            {
                GameState.Set("108_axe_with_car", true);
                StopSound("108/axe_idle");
                PlaySound("108/machine", false);
                m_animationCar.Play();
                m_animationAxeWithCar.Play();

                // The zoom zones are revealed only when the animation ends, so the player can't
                // enter them mid-animation.
                m_animationAxeWithCar.onFinish = (a) =>
                {
                    m_zoneZoomClock.Show();
                    m_zoneZoomSafe.Show();
                    ShowTip("108_stop_pendulum");
                };
            }
            else
            {
                // On later visits Rewind(true) is used instead of Play, skipping the sound and the
                // tip. The zoom zones reappear unless their disabled flags are set.
                m_animationCar.Rewind(true);
                m_animationAxeWithCar.Rewind(true);

                if (!GameState.Has("108_zoom_clock_disabled"))
                    m_zoneZoomClock.Show();
                    
                if (!GameState.Has("108_zoom_safe_disabled"))
                    m_zoneZoomSafe.Show();
            }
        }

        if (GameState.Has("108_take_crowbar"))
            m_layerCrowbar.Hide();

        if (GameState.Has("108_key_applied"))
            m_layerCuckoo.Show();

        if (GameState.Has("108_diamond_sign_applied"))
        {
            if (!GameState.Has("108_diamond_to_heart"))
            {
                GameState.Set("108_diamond_to_heart", true);
                // The safe zone stays hidden through the AddTimer(1f) delay and the rotation, and
                // is shown again in onFinish, so the next sign can't be applied while the dial
                // turns. The heart, club and spade blocks repeat this pattern.
                m_zoneZoomSafe.Hide();
                m_layerDiamondSign.Show();

                AddTimer(1f, (t) =>
                {
                    PlaySound("108/safe_rotation", false);
                    m_animationSuitsDiamondToHeart.Play();

                    m_animationSuitsDiamondToHeart.onFinish = (a) =>
                    {
                        m_zoneZoomSafe.Show();
                    };
                });
            }
            else
            {
                m_animationSuitsDiamondToHeart.Rewind(false);
                m_animationSuitsDiamondToHeart.Rewind(true);
            }
        }

        if (GameState.Has("108_heart_sign_applied"))
        {
            m_animationSuitsDiamondToHeart.StopAndHide();
            m_animationSuitsHeartToClub.Show();

            if (!GameState.Has("108_heart_to_club"))
            {
                GameState.Set("108_heart_to_club", true);
                m_zoneZoomSafe.Hide();

                AddTimer(1f, (t) =>
                {
                    PlaySound("108/safe_rotation", false);
                    m_animationSuitsHeartToClub.Play();

                    m_animationSuitsHeartToClub.onFinish = (a) =>
                    {
                        m_zoneZoomSafe.Show();
                    };
                });
            }
            else
            {
                m_animationSuitsHeartToClub.Rewind(true);
            }
        }

        if (GameState.Has("108_club_sign_applied"))
        {
            m_animationSuitsHeartToClub.StopAndHide();
            m_animationSuitsClubToSpade.Show();

            if (!GameState.Has("108_club_to_spade"))
            {
                GameState.Set("108_club_to_spade", true);
                m_zoneZoomSafe.Hide();

                AddTimer(1f, (t) =>
                {
                    PlaySound("108/safe_rotation", false);
                    m_animationSuitsClubToSpade.Play();

                    m_animationSuitsClubToSpade.onFinish = (a) =>
                    {
                        m_zoneZoomSafe.Show();
                    };
                });
            }
            else
            {
                m_animationSuitsClubToSpade.Rewind(true);
            }
        }

        if (GameState.Has("108_spade_sign_applied"))
        {
            m_animationSuitsClubToSpade.StopAndHide();
            m_animationSafeOpen.Show();
            // The key and lift button show as soon as the spade stage is reached. The take flags
            // at the end hide them again once they are picked up in the safe zoom, which is why
            // those checks come last.
            m_layerKeyRed.Show();
            m_layerLiftButton.Show();

            if (!GameState.Has("108_safe_open"))
            {
                GameState.Set("108_safe_open", true);
                m_zoneZoomSafe.Hide();

                AddTimer(1f, (t) =>
                {
                    PlaySound("108/safe_open", false);
                    m_animationSafeOpen.Play();

                    m_animationSafeOpen.onFinish = (a) =>
                    {
                        m_zoneZoomSafe.Show();
                    };
                });
            }
            else
            {
                m_animationSafeOpen.Rewind(true);
            }
        }

        if (GameState.Has("108_take_key_red"))
            m_layerKeyRed.Hide();

        if (GameState.Has("108_take_lift_button"))
            m_layerLiftButton.Hide();
    }
}

/*
 * Runs the ship interior, where each of three tumba zooms takes one Benny item and sets a
 * GameState flag. ValidateLayers runs from Start and after every zoom closes. It shows the Benny
 * layer for each flag that is set and hides the rock breaker once it is taken. When all three
 * Bennys are placed, it plays the light-off sequence and swaps the push zone for the medal part
 * pickup. RandomFlash runs a self-rescheduling timer chain that plays one of three flash sequences
 * at random intervals.
 */
using SerializeField = UnityEngine.SerializeField;

public class Scene_112_ufo_inside : QuestScene
{
    [SerializeField] private ActiveZone m_zoneZoomTumbaCenter;
    [SerializeField] private ActiveZone m_zoneZoomTumbaRight;
    [SerializeField] private ActiveZone m_zoneZoomTumbaLeft;
    [SerializeField] private ActiveZone m_zoneTakeMedalPart;
    [SerializeField] private ActiveZone m_zonePushMedalPart;
    [SerializeField] private Sprite m_layerBennyDeaf;
    [SerializeField] private Sprite m_layerBennyBlind;
    [SerializeField] private Sprite m_layerBennySilent;
    [SerializeField] private Sprite m_layerMedalPart;
    [SerializeField] private Sprite m_layerRockBreaker;
    [SerializeField] private CompositionSequence m_animationFlash1;
    [SerializeField] private CompositionSequence m_animationFlash2;
    [SerializeField] private CompositionSequence m_animationFlash3;
    [SerializeField] private CompositionSequence m_animationLightOff;
    [SerializeField] private CompositionSequence m_animationLightOn;
    [SerializeField] private CompositionSequence m_animationLightning;
    [SerializeField] private CompositionSequence m_eyeCome1;
    [SerializeField] private CompositionSequence m_eyeHide1;
    [SerializeField] private CompositionSequence m_eyeIdle1;
    [SerializeField] private ActiveZone m_zoneEyeHide1;
    [SerializeField] private ActiveZone m_zoneEyeIdle1;
    [SerializeField] private CompositionSequence m_eyeCome2;
    [SerializeField] private CompositionSequence m_eyeHide2;
    [SerializeField] private CompositionSequence m_eyeIdle2;
    [SerializeField] private ActiveZone m_zoneEyeHide2;
    [SerializeField] private ActiveZone m_zoneEyeIdle2;
    [SerializeField] private CompositionSequence m_eyeCome3;
    [SerializeField] private CompositionSequence m_eyeHide3;
    [SerializeField] private CompositionSequence m_eyeIdle3;
    [SerializeField] private ActiveZone m_zoneEyeHide3;
    [SerializeField] private ActiveZone m_zoneEyeIdle3;

    public override void Awake()
    {
        base.Awake();
        // The way back always leads to the street scene, unlike the street's conditional return
        // location.
        m_returnLocationID = "111_ufo_street";
        CreateLevelLink("portal_back", "111_ufo_street", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomTumbaCenter, "112_tumba_center");
        CreateZoomLink(m_zoneZoomTumbaRight, "112_tumba_right");
        CreateZoomLink(m_zoneZoomTumbaLeft, "112_tumba_left");
        // The flash sequences are stopped but left visible; RandomFlash plays them later.
        m_animationFlash1.Stop();
        m_animationFlash2.Stop();
        m_animationFlash3.Stop();
        m_animationLightning.StopAndHide();
        m_animationLightOff.StopAndHide();
        m_layerBennyDeaf.Hide();
        m_layerBennyBlind.Hide();
        m_layerBennySilent.Hide();
        m_zoneTakeMedalPart.Hide();
        AudioSystem.PlayInternoise("112/idle");
    }

    public override void Start()
    {
        base.Start();
        Beholder.AddBeholderEye(this.name, 132, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
        Beholder.AddBeholderEye(this.name, 133, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
        Beholder.AddBeholderEye(this.name, 134, m_zoneEyeHide3, m_eyeHide3, m_eyeCome3, m_zoneEyeIdle3, m_eyeIdle3);
        Beholder.SetLevelBeholdersCount(this.name, 3);
        // The flag is set before the tip is shown, so the first-time tip appears only while the
        // flag is absent.
        if (!GameState.Has("112_first_time"))
        {
            GameState.Set("112_first_time", true);
            ShowTip("112_first_time");
        }

        RandomFlash();
        ValidateLayers();
        
        // Before all three Bennys are placed, clicking the medal part only gives a tip, a spark
        // sound and the lightning sequence. ValidateLayers hides this zone afterwards.
        m_zonePushMedalPart.onMouseClick = (MouseResponder click) =>
        {
            ShowTip("112_push_medal");
            PlaySound("112/spark", false);
            m_animationLightning.ShowAndPlay();
        };

        // m_zoneTakeMedalPart is revealed only by ValidateLayers, so this pickup can be reached
        // only after all three Bennys are placed.
        AddFindToolTask("104_medal_parts#2", m_layerMedalPart.gameObject, m_zoneTakeMedalPart, (Task task) =>
        {
        });
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    private void ValidateLayers()
    {
        // Scene_112_zoom_tumba_right sets this flag when the breaker is taken there.
        if (GameState.Has("112_rock_breaker_took"))
        {
            m_layerRockBreaker.Hide();
        }

        if (GameState.Has("107_benny_deaf_took"))
        {
            m_layerBennyDeaf.Show();
        }

        if (GameState.Has("106_benny_silent_took"))
        {
            m_layerBennySilent.Show();
        }

        if (GameState.Has("104_benny_blind_took"))
        {
            m_layerBennyBlind.Show();
        }

        // Each of the three flags is set by one tumba zoom scene.
        if (GameState.Has("107_benny_deaf_took") && GameState.Has("106_benny_silent_took") &&
            GameState.Has("104_benny_blind_took"))
        {
            // Only the sound is guarded by a once flag. The animations below restart on every
            // pass, including after each zoom closes.
            if (!GameState.Has("112_light_turning_off"))
            {
                PlaySound("112/light_off", false);
                GameState.Set("112_light_turning_off", true);
            }

            m_animationLightning.StopAndHide();
            m_animationLightOn.StopAndHide();
            m_animationLightOff.ShowAndPlay();
            m_zonePushMedalPart.Hide();
            m_zoneTakeMedalPart.Show();
        }

    }

    /// <summary>
    /// Schedules one flash after a delay of Randomizer.Int(1, 7). Inside the timer it picks a
    /// sequence with Randomizer.Byte(0, 3) and calls itself again, so only one timer is pending at
    /// a time. For example, a delay of 4 followed by a pick of 1 plays m_animationFlash2 after that
    /// delay of 4 and schedules the next flash. A pick outside 0 to 2 matches no case, schedules
    /// nothing and ends the chain.
    /// </summary>
    private void RandomFlash()
    {
        int flash = Randomizer.Int(1, 7);
        AddTimer(flash, (Timer timer) =>
        {
            flash = Randomizer.Byte(0, 3);
            switch (flash)
            {
                case 0:
                    m_animationFlash1.Play();
                    RandomFlash();
                    break;
                case 1:
                    m_animationFlash2.Play();
                    RandomFlash();
                    break;
                case 2:
                    m_animationFlash3.Play();
                    RandomFlash();
                    break;
            }
        });
    }
}

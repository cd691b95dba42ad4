/*
 * Sets up the roof location: a link forward to a street and back to the lift, three zoom views,
 * three beholder eyes and looping ambient animations. The roof sprites mirror progress made inside
 * its zooms, so ValidateLayers reads GameState flags in Start and again each time a zoom closes.
 * The flash, mouse and scrap effects each reschedule themselves through AddTimer, forming endless
 * timer chains.
 */
using System;
using Tasks;
using UnityEngine;

//Крыша.
public class Scene_107_roof : QuestScene {
    [SerializeField]
    private ActiveZone m_portalForward;
    [SerializeField]
    private ActiveZone m_zoneZoomCradle;
    [SerializeField]
    private ActiveZone m_zoneZoomLamp;
    [SerializeField]
    private ActiveZone m_zoneZoomPoster;
    [SerializeField]
    private Sprite m_layerBasket;
    [SerializeField]
    private Sprite m_layerPlafond;
    [SerializeField]
    private Sprite m_layerRuneLamp;
    [SerializeField]
    private Sprite m_layerDiaryPage;
    [SerializeField]
    private Sprite m_layerBrush;
    [SerializeField]
    private CompositionSequence m_animationFlash;
    [SerializeField]
    private CompositionSequence m_animationScrap1;
    [SerializeField]
    private CompositionSequence m_animationScrap2;
    [SerializeField]
    private CompositionSequence m_animationScrap3;
    [SerializeField]
    private CompositionSequence m_animationMouse;
    [SerializeField]
    private CompositionSequence m_eyeCome1;
    [SerializeField]
    private CompositionSequence m_eyeHide1;
    [SerializeField]
    private CompositionSequence m_eyeIdle1;
    [SerializeField]
    private ActiveZone m_zoneEyeHide1;
    [SerializeField]
    private ActiveZone m_zoneEyeIdle1;
    [SerializeField]
    private CompositionSequence m_eyeCome2;
    [SerializeField]
    private CompositionSequence m_eyeHide2;
    [SerializeField]
    private CompositionSequence m_eyeIdle2;
    [SerializeField]
    private ActiveZone m_zoneEyeHide2;
    [SerializeField]
    private ActiveZone m_zoneEyeIdle2;
    [SerializeField]
    private CompositionSequence m_eyeCome3;
    [SerializeField]
    private CompositionSequence m_eyeHide3;
    [SerializeField]
    private CompositionSequence m_eyeIdle3;
    [SerializeField]
    private ActiveZone m_zoneEyeHide3;
    [SerializeField]
    private ActiveZone m_zoneEyeIdle3;

    public override void Awake() {
        base.Awake();
        AudioSystem.PlayInternoise("107/idle");
        // The forward portal is bound to a zone field, while the back portal is looked up by its
        // string id. The cradle zoom uses a different link call from the lamp and poster zooms.
        CreateLevelLink(m_portalForward, "111_ufo_street", Cursor.Type.MoveRightUp);
        CreateLevelLink("portal_back", "106_lift_bottom", Cursor.Type.MoveDown);
        CreateFSZoomLink(m_zoneZoomCradle, "107_zoom_cradle", Cursor.Type.MoveLeftUp);
        CreateZoomLink(m_zoneZoomLamp, "107_zoom_lamp");
        CreateZoomLink(m_zoneZoomPoster, "107_zoom_poster");
        // The basket and brush stay hidden until ValidateLayers finds the flags set by the cradle
        // and poster zooms.
        m_layerBasket.Hide();
        m_layerBrush.Hide();
        m_animationFlash.StopAndHide();
        m_animationScrap1.Stop();
        m_animationScrap2.Stop();
        m_animationScrap3.Stop();
        m_animationMouse.StopAndHide();
    }

    public override void Start() {
        base.Start();
        // Each eye gets its own id (119, 120, 121) and its own hide, come and idle pieces. The
        // level count passed next equals the number of eyes registered here.
        Beholder.AddBeholderEye(name, 119, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
        Beholder.AddBeholderEye(name, 120, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
        Beholder.AddBeholderEye(name, 121, m_zoneEyeHide3, m_eyeHide3, m_eyeCome3, m_zoneEyeIdle3, m_eyeIdle3);
        Beholder.SetLevelBeholdersCount(name, 3);
        // The layers are validated before the ambient loops start, so the roof shows current
        // progress from its first frame.
        ValidateLayers();
        RandomFlash();
        RandomMouse();
        RandomScrap();
    }

    public override void OnZoomClose(ZoomScene zoom) {
        // Closing a zoom is when its flags may have changed, so the roof sprites are re-synced
        // here.
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Each flag only shows or hides one sprite and nothing here reverses it. Running the method
    /// repeatedly is therefore harmless, and a sprite once hidden stays hidden.
    /// </summary>
    void ValidateLayers() {
        if (GameState.Has("107_cradle_lifted")) {
            m_layerBasket.Show();
        }
        if (GameState.Has("107_brush_applied")) {
            m_layerBrush.Show();
        }
        if (GameState.Has("107_zoom_take_diary_page")) {
            m_layerDiaryPage.Hide();
        }
        if (GameState.Has("107_takeoff_plafond")) {
            m_layerPlafond.Hide();
        }
        if (GameState.Has("107_lamp_take_rune")) {
            m_layerRuneLamp.Hide();
        }
    }

    void RandomMouse() {
        // A delay is drawn from Randomizer.Byte(7, 12), the mouse animation plays, and the next
        // timer is scheduled straight away. This timer does not wait for the animation to end,
        // unlike the flash loop.
        AddTimer(Randomizer.Byte(7, 12), timer =>
                                         {
                                             m_animationMouse.ShowAndPlay();
                                             RandomMouse();
                                         });
    }

    void RandomFlash() {
        AddTimer(Randomizer.Int(10, 17), timer => {
                                             PlaySound("107/flash");
                                             m_animationFlash.ShowAndPlay();
                                             // The next flash is scheduled only when this one
                                             // finishes, so each gap is the random delay plus the
                                             // animation length.
                                             m_animationFlash.onFinish = a => {
                                                                             m_animationFlash.Hide();
                                                                             RandomFlash();
                                                                         };
                                         });
    }

    void RandomScrap() {
        // Three nested timers, each drawn from Randomizer.Byte(3, 6), play the scraps in fixed
        // order 1, 2, 3 and then restart. For example, delays of 3, 5 and 4 give a 12 s cycle.
        AddTimer(Randomizer.Byte(3, 6), timer1 =>
                                        {
                                            m_animationScrap1.Play();
                                            AddTimer(Randomizer.Byte(3, 6), timer2 =>
                                                                            {
                                                                                m_animationScrap2.Play();
                                                                                AddTimer(Randomizer.Byte(3, 6), timer3 => {
                                                                                                                    m_animationScrap3.Play();
                                                                                                                    RandomScrap();
                                                                                                                });
                                                                            });
                                        });
    }
}

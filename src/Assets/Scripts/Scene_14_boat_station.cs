/*
 * The outdoor boat-station scene. It links to the lake, to the station interior and to four zoom
 * views, and it redraws itself from GameState flags that those zooms set. Validatelayers and
 * AdjustRegister run in Start and again each time a zoom closes. Flags written in the grill and
 * lock zooms therefore show up here: grill layers, door opening, scoop removal. They also widen
 * which tools close the grill zoom. One-time animations (mast fall, door opening) are guarded by a
 * second "_enable" flag, so they play once and are only restored afterwards.
 */
using UnityEngine;
using System;

#region Scene_14_boat_station

public class Scene_14_boat_station : QuestScene {
    #region zones
    [SerializeField] ActiveZone m_zoneTakeGasoline;
    [SerializeField] ActiveZone m_zoneTakeMast;
    [SerializeField] ActiveZone m_zoneZoomMast;
    [SerializeField] ActiveZone m_zoneZoomBoat;
    [SerializeField] ActiveZone m_zoneZoomLock;
    [SerializeField] ActiveZone m_zoneZoomGrill;
    [SerializeField] ActiveZone m_portalForward;
    #endregion zones

    [SerializeField] Sprite m_layerMast;
    [SerializeField] Sprite m_layerGasolineForTaking;
    [SerializeField] Sprite m_layerGasoline;
    [SerializeField] Sprite m_layerScoop;
    [SerializeField] Sprite m_layerGrill1;
    [SerializeField] Sprite m_layerGrill2;
    [SerializeField] Sprite m_layerGrill3;
    [SerializeField] Sprite m_layerOctopusPart;

    [SerializeField] CompositionSequence m_animationGrillFire;
    [SerializeField] CompositionSequence m_animationMastFall;
    [SerializeField] CompositionSequence m_animationDoorOpen;
    [SerializeField] CompositionSequence m_animationLight;
    [SerializeField] CompositionSequence m_animationLightSecond;
    [SerializeField] CompositionSequence m_animationIcicle1;
    [SerializeField] CompositionSequence m_animationIcicle2;
    [SerializeField] CompositionSequence m_animationIcicle3;
    [SerializeField] CompositionSequence m_animationIcicle4;
    [SerializeField] CompositionSequence m_animationIcicle5;
    [SerializeField] CompositionSequence m_animationIcicle6;

    [SerializeField] ActiveZone m_zoneEyeHide;
    [SerializeField] ActiveZone m_zoneEyeIdle;
    [SerializeField] CompositionSequence m_eyeCome;
    [SerializeField] CompositionSequence m_eyeHide;
    [SerializeField] CompositionSequence m_eyeIdle;

    static Action<Task> acs;

    public override void Awake() {
        base.Awake();

        // Until the lock zoom sets "14_open_door", the return location is "13_lake". OnZoomClose
        // clears it once the door is open.
        if (!GameState.Has("14_open_door")) { m_returnLocationID = "13_lake"; }

        // These are the two tools that Scene_14_zoom_lock applies, "14_boil" and then "13_pin",
        // registered against the lock zoom zone.
        RegisterClosesApplyTool("14_boil", m_zoneZoomLock);
        RegisterClosesApplyTool("13_pin", m_zoneZoomLock);

        AudioSystem.PlayInternoise("14/14_idle");
        CreateLevelLink("portal_back", "13_lake", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForward, "15_boat_station_inside", Cursor.Type.MoveUp);
        CreateZoomLink(m_zoneZoomMast, "14_zoom_mast");
        CreateZoomLink(m_zoneZoomBoat, "14_zoom_boat");
        CreateZoomLink(m_zoneZoomLock, "14_zoom_lock");
        CreateZoomLink(m_zoneZoomGrill, "14_zoom_grill");

        // Starts with the forward portal and the mast pickup hidden. Validatelayers shows them
        // only once the door or mast flags are set.
        m_layerGasolineForTaking.Hide();
        m_layerGrill2.Hide();
        m_layerGrill3.Hide();
        m_zoneTakeMast.Hide();
        m_portalForward.Hide();

        m_animationGrillFire.Stop();
        m_animationGrillFire.Hide();
        m_animationMastFall.Stop();
        m_animationDoorOpen.Stop();

        m_animationLightSecond.Stop();
        m_animationLightSecond.Hide();
    }

    public override void Start() {
        base.Start();
        // Eye 29 is registered here, and the level's beholder count is set to 3, which matches the
        // eyes in this scene, the boat zoom (30) and the grill zoom (31).
        Beholder.AddBeholderEye(name, 29, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
        Beholder.SetLevelBeholdersCount(name, 3);

        // Applies the saved flags before the tasks below are added, so a reloaded scene starts in
        // its current state.
        AdjustRegister();
        Validatelayers();

        // Each icicle's onFinish calls RandomAnimationIcicle again, so after the first calls below
        // every icicle keeps replaying on its own random schedule.
        m_animationIcicle1.onFinish += RandomAnimationIcicle;
        m_animationIcicle2.onFinish += RandomAnimationIcicle;
        m_animationIcicle3.onFinish += RandomAnimationIcicle;
        m_animationIcicle4.onFinish += RandomAnimationIcicle;
        m_animationIcicle5.onFinish += RandomAnimationIcicle;
        m_animationIcicle6.onFinish += RandomAnimationIcicle;

        RandomAnimationIcicle(m_animationIcicle1);
        RandomAnimationIcicle(m_animationIcicle2);
        RandomAnimationIcicle(m_animationIcicle3);
        RandomAnimationIcicle(m_animationIcicle4);
        RandomAnimationIcicle(m_animationIcicle5);
        RandomAnimationIcicle(m_animationIcicle6);

        #region tasks
        // Taking the gasoline swaps the static gasoline layer for the one used by the pickup. This
        // callback does not check task.complete.
        AddFindToolTask("14_gasoline", m_layerGasolineForTaking.gameObject, m_zoneTakeGasoline, delegate(Task task) {
            m_layerGasoline.Hide();
            m_layerGasolineForTaking.Show();
        });
        AddFindToolTask("14_mast", m_layerMast.gameObject, m_zoneTakeMast, delegate (Task task) {
        });
        #endregion tasks
    }

    /// <summary>
    /// Replays the given sequence via PlayAt, with a value from Randomizer.Float(20, 30), so the
    /// icicles drift out of step with each other.
    /// </summary>
    void RandomAnimationIcicle(CompositionSequence seq) {
        seq.PlayAt(Randomizer.Float(20,30));
    }

    public override void OnZoomClose(ZoomScene zoom) {
        // Cleared before base.OnZoomClose runs, so the base call already sees the empty return
        // location.
        if (GameState.Has("14_open_door")) { m_returnLocationID = string.Empty; }
        base.OnZoomClose(zoom);
        // Zoom scenes change GameState while open, so the registrations and layers are rebuilt on
        // every zoom close.
        AdjustRegister();
        Validatelayers();
    }

    void Validatelayers() {
        if (GameState.Has("14_take_octopus_part")) {
            m_layerOctopusPart.Hide();
        }
        // On the first pass after "14_mast_fall" is set, this sets "14_take_mast_enable", zooms
        // out for the fall animation's duration and plays it. The pickup zone appears when the
        // animation finishes. Later passes rewind the sequence and show the pickup at once.
        if (GameState.Has("14_mast_fall")) {
            if (!GameState.Has("14_take_mast_enable")) {
                GameState.Set("14_take_mast_enable");
                ZoomOut(m_animationMastFall.duration);
                PlaySound("14/falling_mast", false);
                m_animationMastFall.Play();
                m_animationMastFall.onFinish = delegate(CompositionSequence a) {
                    m_zoneTakeMast.Show();
                };
            } else {
                m_animationMastFall.Rewind(false);
                m_animationMastFall.Rewind(true);
                m_zoneTakeMast.Show();
            }
        }
        // Same one-time pattern for the door, keyed on the "14_open_door" flag set by
        // Scene_14_zoom_lock. Both paths end by swapping m_animationLight for
        // m_animationLightSecond and showing the forward portal.
        if (GameState.Has("14_open_door")) {
            if (!GameState.Has("14_open_door_enable")) {
                GameState.Set("14_open_door_enable");
                ZoomOut(m_animationDoorOpen.duration);
                PlaySound("14/opening_door", false);
                m_animationDoorOpen.Play();
                m_animationDoorOpen.onFinish = delegate(CompositionSequence a) {
                    m_animationLight.Stop();
                    m_animationLight.Hide();
                    m_animationLightSecond.Show();
                    m_animationLightSecond.Play();
                    m_portalForward.Show();
                };
            } else {
                m_animationDoorOpen.Rewind(false);
                m_animationDoorOpen.Rewind(true);
                m_animationLight.Stop();
                m_animationLight.Hide();
                m_animationLightSecond.Show();
                m_animationLightSecond.Play();
                m_portalForward.Show();
            }
        }
        if (GameState.Has("14_find_scoop")) {
            m_layerScoop.Hide();
        }
        // Both grill checks can be true together. They run in this order, so the fire check hides
        // layer 2 after the cover check showed it, leaving layer 3 and the fire animation.
        if (GameState.Has("14_grill_cover_open")) {
            m_layerGrill1.Hide();
            m_layerGrill2.Show();
        }
        if (GameState.Has("14_grill_fire")) {
            m_layerGrill2.Hide();
            m_layerGrill3.Show();
            m_animationGrillFire.Show();
            m_animationGrillFire.Play();
        }
        // Adds "14_boil" whenever the grill zoom's taken flag is set but Tools.Have reports the
        // tool missing. The Have check keeps repeated passes from adding it again.
        if (GameState.Has("14_zoom_grill_boil_taked")) {
            if (!Tools.Have("14_boil")) {
                Tools.Add("14_boil");
                InventoryPanel.Reload(true);
            }
        }
    }

    /// <summary>
    /// Registers the grill zoom's closing tools as the grill chain advances: gasoline after the
    /// cover opens, the lighter after the gasoline is poured, and the mug of snow after the fire is
    /// lit. This follows the flags set in Scene_14_zoom_grill. Registration only grows here and
    /// nothing is unregistered.
    /// </summary>
    void AdjustRegister() {
        if (GameState.Has("14_grill_cover_open")) {
            RegisterClosesApplyTool("14_gasoline", m_zoneZoomGrill);
        }
        if (GameState.Has("14_gasoline_found")) {
            RegisterClosesApplyTool("13_lighter", m_zoneZoomGrill);
        }
        if (GameState.Has("14_grill_fire")) {
            RegisterClosesApplyTool("14_mug_of_snow", m_zoneZoomGrill);
        }
        if (Tools.HaveAlive("15_gasoline_saw")) {
            RegisterClosesApplyTool("15_gasoline_saw", m_zoneZoomMast);
        }
    }
}
#endregion Scene_14_boat_station

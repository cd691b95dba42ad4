/*
 * Runs the door close-up as its own scene, linked back to the dreamworld and forward to the lake.
 * Progress runs as a chain in which each callback reveals the next zone: the ice zoom frees the
 * steel, taking the steel exposes the hot-steel zone, applying hot steel exposes the door zone,
 * and opening the door reveals the lake portal. Callbacks that find their task already complete
 * rebuild the same visible state without setting flags or replaying the long animations.
 * ValidateLayers reads the ice zoom's flags at start and again after every zoom closes.
 */
using UnityEngine;

public class Scene_12_zoom_door : QuestScene
{
    [SerializeField] private Sprite m_layerIceOnSmallDoor;
    [SerializeField] private Sprite m_layerSteel;
    [SerializeField] private Sprite m_layerSteelForTaking;
    [SerializeField] private Sprite m_layerStrip;

    [SerializeField] private ActiveZone m_zoneTakeSteel;
    [SerializeField] private ActiveZone m_zoneApplyHotSteel;
    [SerializeField] private ActiveZone m_zoneOpenDoor;
    [SerializeField] private ActiveZone m_zoneIce;
    [SerializeField] private ActiveZone m_zoneBoard;
    [SerializeField] private ActiveZone m_portalForwardLake;

    [SerializeField] private ActiveZone m_zoneTipIceOnSmallDoor;
    [SerializeField] private ActiveZone m_zoneTipIceOnBigDoor;

    [SerializeField] private CompositionSequence m_animationApplyHotSteel;
    [SerializeField] private CompositionSequence m_animationDoorCloseCycle;
    [SerializeField] private CompositionSequence m_animationDoorFrostFirst;
    [SerializeField] private CompositionSequence m_animationDoorOpenCycle;
    [SerializeField] private CompositionSequence m_animationDoorOpening;

    [SerializeField] private ActiveZone m_zoneEyeHide;
    [SerializeField] private ActiveZone m_zoneEyeIdle;
    [SerializeField] private CompositionSequence m_eyeCome;
    [SerializeField] private CompositionSequence m_eyeHide;
    [SerializeField] private CompositionSequence m_eyeIdle;

    public override void Awake()
    {
        base.Awake();

        // A return location is set only while the door is still shut; opening it clears the
        // location.
        if (!GameState.Has("12_door_to_lake_open"))
        {
            m_returnLocationID = "12_dreamworld_2";
        }

        // The strip tool opens the ice zoom and the weight tool opens the board zoom.
        RegisterClosesApplyTool("11_strip",  m_zoneIce);
        RegisterClosesApplyTool("14_weight", m_zoneBoard);

        CreateLevelLink("portal_back", "12_dreamworld_2", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForwardLake, "13_lake", Cursor.Type.MoveRightUp);
        CreateZoomLink(m_zoneIce, "12_zoom_ice");
        CreateZoomLink(m_zoneBoard, "12_zoom_board");

        ShowTipOnClick(m_zoneTipIceOnSmallDoor, "12_ice_on_small_door");
        ShowTipOnClick(m_zoneTipIceOnBigDoor, "12_ice_big_door_1", "12_ice_big_door_2");
        ShowTipOnClick(m_zoneApplyHotSteel, "12_apply_hot");

        // These start hidden and are revealed by the steel, hot-steel and door callbacks in turn.
        m_zoneApplyHotSteel.Hide();
        m_zoneOpenDoor.Hide();
        m_portalForwardLake.Hide();

        m_zoneTakeSteel.Hide();
        m_layerStrip.Hide();
        m_layerSteelForTaking.Hide();
        m_layerIceOnSmallDoor.Hide();

        m_animationApplyHotSteel.StopAndHide();
        m_animationDoorOpenCycle.Stop();
        m_animationDoorOpenCycle.Hide();
        m_animationDoorOpening.Stop();
        m_animationDoorOpening.Hide();
    }

    public override void Start()
    {
        base.Start();

		// One eye with id 23, matching the count of 1 set on the next line.
		Beholder.AddBeholderEye(name, 23, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.SetLevelBeholdersCount(name, 1);

        // The opened-door loop is added on top of the start-state loop, which always plays.
        if (GameState.Has("12_door_to_lake_open"))
        {
            PlaySound("12/zoom_door_opened_door", true);
        }
        PlaySound("12/zoom_door_start_state", true);

        ValidateLayers();

        // Hiding the big-door tip and showing the hot-steel zone happen on every run, so the chain
        // continues even when the steel was taken earlier.
        AddFindToolTask("12_steel", m_layerSteelForTaking.gameObject, m_zoneTakeSteel, delegate(Task task)
        {
            m_zoneTipIceOnBigDoor.Hide();
            m_zoneApplyHotSteel.Show();
            if (!task.complete)
            {
                GameState.Set("12_take_steel", true);
            }
        });

        // Without the flag, this only hides the zone, clears the frost and shows the door zone.
        // The first time, it also zooms out for the length of the melting animation, and the door
        // zone appears after that animation and its tip.
        AddApplyToolTask("11_hot_steel", m_zoneApplyHotSteel, delegate(Task task)
        {
            m_zoneApplyHotSteel.Hide();
            m_animationDoorFrostFirst.Stop();
            m_animationDoorFrostFirst.Hide();
            if (!task.complete)
            {
                GameState.Set("12_snow_disable", true);
                ZoomOut(m_animationApplyHotSteel.duration);
                PlaySound("12/zoom_door_cutting_icicles1", false);
                m_animationApplyHotSteel.ShowAndPlay();
                m_animationApplyHotSteel.onFinish = delegate(CompositionSequence a)
                {
                    ShowTip("12_apply_hot_steel");
                    m_zoneOpenDoor.Show();
                };
            }
            else
            {
                m_zoneOpenDoor.Show();
            }
        }, false);

        // Both branches end with the portal shown and the open-door loop playing. The first time
        // it also sets the door flag, zooms out for the opening animation and runs it before the
        // loop starts.
        AddTriggerTask(m_zoneOpenDoor, delegate(Task task)
        {
            m_zoneOpenDoor.Hide();
            m_animationDoorCloseCycle.Stop();
            m_animationDoorCloseCycle.Hide();

            if (!task.complete)
            {
                GameState.Set("12_door_to_lake_open", true);
                ZoomOut(m_animationDoorOpening.duration);
                PlaySound("12/zoom_door_opening_door", false);
                m_animationDoorOpening.ShowAndPlay();
                m_animationDoorOpening.onFinish = delegate(CompositionSequence a)
                {
                    m_animationDoorOpening.Hide();
                    m_animationDoorOpenCycle.ShowAndPlay();
                    m_portalForwardLake.Show();
                };
                // The return location is cleared and the panel is asked to refresh its return
                // button straight away, without waiting for the animation.
                m_returnLocationID = string.Empty;
                IngamePanel.instance.ShowReturnButtonIfNeeded(this);
            }
            else
            {
                m_portalForwardLake.Show();
                m_animationDoorOpenCycle.Show();
                m_animationDoorOpenCycle.Play();
            }
        }, Cursor.Type.HandAnimated);
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        ValidateLayers();
    }

    /// <summary>
    /// The strip layer is shown by its flag but hidden again when "12_zoom_ice_complete" is set,
    /// because that block runs second. Once the ice is done, the zoom is closed immediately with
    /// ZoomOut(0f). The steel is offered for taking only until "12_take_steel" exists.
    /// </summary>
    private void ValidateLayers()
    {
        if (GameState.Has("12_show_strip"))
        {
            m_layerStrip.Show();
        }

        if (GameState.Has("12_zoom_ice_complete"))
        {
            ZoomOut(0f);

            m_layerSteel.Hide();
            m_layerStrip.Hide();

            if (!GameState.Has("12_take_steel"))
            {
                m_layerSteelForTaking.Show();
                m_zoneTakeSteel.Show();
            }
        }
    }
}

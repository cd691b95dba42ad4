/*
 * Drives the dream-world location in front of the sealed wall: it sets up the level, zoom and
 * minigame links, then derives the visible layers, dynamite lights and arena portal from GameState
 * flags written by the wall zoom and the dynamite minigame. Awake hides every state-dependent
 * layer. ValidateLayers, run in Start and again whenever a zoom closes, shows what the current
 * flags call for. Once 24_push_handle is set, the damaged boards and the arena portal replace the
 * dynamite lights, and the dreamcatcher part can be taken.
 */
using System;
using UnityEngine;

public class Scene_25_dreamworld_5 : QuestScene
{
    [SerializeField]
    ActiveZone m_portalForwardArena; // "go to next scene" portal
    [SerializeField]
    ActiveZone m_portalMgDynamite; // minigame portal
    [SerializeField]
    ActiveZone m_zoneTipPass; // it's forbidden to pass
    [SerializeField]
    ActiveZone m_zoneZoomWall; // zoom wall
    [SerializeField]
    ActiveZone m_zoneShake; // zone to shake wall

    [SerializeField]
    ActiveZone m_zoneTakeDreamcatcher; // dreamcatcher
    [SerializeField]
    Sprite m_layerBoardsDamaged;
    [SerializeField]
    Sprite m_layerDreamcatcher;
    [SerializeField]
    Sprite m_layerBoard;
    [SerializeField]
    Sprite m_layerWallFirst;
    [SerializeField]
    Sprite m_layerWallSecond;
    [SerializeField]
    Sprite m_layerIdolSign;
    [SerializeField]
    Sprite m_layerMirrorShard;
    [SerializeField]
    CompositionSequence m_animationBoards;
    [SerializeField]
    CompositionSequence m_animationDynamiteCenterGreen;
    [SerializeField]
    CompositionSequence m_animationDynamiteCenterRed;
    [SerializeField]
    CompositionSequence m_animationDynamiteLeftGreen;
    [SerializeField]
    CompositionSequence m_animationDynamiteLeftRed;
    [SerializeField]
    CompositionSequence m_animationDynamiteRightGreen;
    [SerializeField]
    CompositionSequence m_animationDynamiteRightRed;
    [SerializeField]
    CompositionSequence m_animationShake;

    [SerializeField]
    ActiveZone m_zoneEyeWormHide;
    [SerializeField]
    ActiveZone m_zoneEyeWormIdle;
    [SerializeField]
    CompositionSequence m_eyeWormCome;
    [SerializeField]
    CompositionSequence m_eyeWormHide;
    [SerializeField]
    CompositionSequence m_eyeWormIdle;

    public override void Awake()
    {
        base.Awake();

        // Until the handle flag exists, leaving this scene returns to 24_dreamworld_4.
        if (!GameState.Has("24_push_handle"))
        {
            m_returnLocationID = "24_dreamworld_4";
        }
        GlobalHint.RegisterMiniQuestInfo(name, m_portalForwardArena.name, "24_arena_portal_done", true);
        // A true 24_arena_portal_done is reset to false on every Awake; a missing key reads as
        // false through the default.
        if ((bool)GameState.Get("24_arena_portal_done", false))
        {
            GameState.Set("24_arena_portal_done", false);
        }
		AudioSystem.PlayInternoise("25/25_idle");

        CreateLevelLink("portal_back", "24_dreamworld_4", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForwardArena, "40_arena", Cursor.Type.MoveUp);

        // Registered next to the minigame link; it only changes Scene.m_dontDropTool when the held
        // tool is 24_dynamite.
        m_portalMgDynamite.onMouseClick += OnPortalMgDynamiteClick;
        CreateMGLink(m_portalMgDynamite, "25_mg_dynamite", Cursor.Type.Zoom);

        CreateZoomLink(m_zoneZoomWall, "25_zoom_wall");

        ShowTipOnClick(m_zoneTipPass, new string[] { "25_pass" });

        // The shake zone uses its own handler rather than a task; OnZoneShakeClick hides it while
        // the shake plays.
        m_zoneShake.cursor = Cursor.Type.HandAnimated;
        m_zoneShake.onMouseClick = OnZoneShakeClick;
        m_portalForwardArena.Hide();
        m_zoneTakeDreamcatcher.Hide();
        m_layerBoardsDamaged.Hide();
        m_layerDreamcatcher.Hide();
        m_layerBoard.Hide();
        m_layerWallSecond.Hide();
        m_layerIdolSign.Hide();
        m_layerMirrorShard.Hide();
        // The lights start hidden; ValidateLayers and ValidateDynamiteLights later show the colour
        // each side should have.
        m_animationDynamiteCenterGreen.StopAndHide();
        m_animationDynamiteLeftGreen.StopAndHide();
        m_animationDynamiteRightGreen.StopAndHide();
        m_animationDynamiteLeftRed.StopAndHide();
        m_animationShake.Stop();
    }

    public override void Start()
    {
        base.Start();

        // Registers this scene's beholder eye with its hide, come and idle zones and sequences,
        // and sets the level's beholder count to one.
        Beholder.AddBeholderEye(name, 61, m_zoneEyeWormHide, m_eyeWormHide, m_eyeWormCome, m_zoneEyeWormIdle, m_eyeWormIdle);
        Beholder.SetLevelBeholdersCount(name, 1);

        // Runs after Awake's hiding, so the flag-driven layers have the final say.
        ValidateLayers();

        AddTriggerTask(m_zoneTakeDreamcatcher, (task) => {
            m_zoneTakeDreamcatcher.Hide();
            // A first pickup sets the take flag and the dreamcatcher_part12 value, flies the
            // sprite to the panel over 1.5 seconds and activates the dreamcatcher there when it
            // lands.
            if (!task.complete)
            {
                GameState.Set("25_take_dreamcatcher", true);
                GameState.Set("dreamcatcher_part12", 1.0f);
                PlaySound("common/dreamcatcher_fly");
                ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985, 135, -5750), delegate(ToolFoundScreen tfs)
                {
                    IngamePanel.instance.ActivateDreamCatcher();
                });
            }
            else
            {
                // The sprite is destroyed and the field nulled. ValidateLayers only touches
                // m_layerDreamcatcher while 25_take_dreamcatcher is unset.
                Destroy(m_layerDreamcatcher.gameObject);
                m_layerDreamcatcher = null;
            }
		}, Cursor.Type.HandAnimated);
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        // Flags set inside the zoom (25_lens_applied, 25_take_idol, 25_take_mirror) take effect
        // here without reloading the scene.
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    void OnPortalMgDynamiteClick( MouseResponder m )
    {
        // Any other tool, or no tool, leaves Scene.m_dontDropTool as it was.
        Tool tool = GenericPanel<InventoryPanel>.instance.activeTool;
        if( tool != null )
        {
            if( tool.name == "24_dynamite" )
            {
                Scene.m_dontDropTool = true;
            }
        }
    }

    /// <summary>
    /// Applies the flag checks in a fixed order, and each only shows or hides. The lens check shows
    /// the idol sign and the mirror shard before the take checks hide them, so a taken item stays
    /// hidden. The 24_push_handle block comes last and stops the green lights that
    /// ValidateDynamiteLights may just have shown.
    /// </summary>
    void ValidateLayers()
    {
        if (GameState.Has("25_lens_applied"))
        {
            m_layerWallFirst.Hide();
            m_layerWallSecond.Show();
            m_layerIdolSign.Show();
            m_layerMirrorShard.Show();
        }
        if (GameState.Has("25_take_idol"))
        {
            m_layerIdolSign.Hide();
        }
        if (GameState.Has("25_take_mirror"))
        {
            m_layerMirrorShard.Hide();
        }
        if (GameState.Has("25_dynamite_applied"))
        {
            // Shows the left red light first; ValidateDynamiteLights then settles each of the
            // three sides to green or red.
            m_animationDynamiteLeftRed.ShowAndPlay();
            ValidateDynamiteLights();
        }
        if (GameState.Has("25_mg_dynamite_complete"))
        {
            // The minigame writes its completion key as its own name plus _complete, which this
            // check reads as 25_mg_dynamite_complete.
            m_portalMgDynamite.Hide();
            PlaySound("25/all_green_light", true);
            // 25_dynamite_done is only written while the detonator handle is attached but not yet
            // pushed.
            if (GameState.Has("24_detonator_handle_applied")
                && !GameState.Has("24_push_handle"))
            {
                GameState.SetIfNot("25_dynamite_done", true);
            }
        }
        if (GameState.Has("24_push_handle"))
        {
            StopSound("25/all_green_light");
            m_zoneTipPass.Hide();
            m_portalForwardArena.Show();
            m_animationBoards.StopAndHide();
            m_animationDynamiteCenterGreen.StopAndHide();
            m_animationDynamiteLeftGreen.StopAndHide();
            m_animationDynamiteRightGreen.StopAndHide();
            m_layerBoardsDamaged.Show();
            m_layerBoard.Show();
            // The dreamcatcher and its take zone appear only until 25_take_dreamcatcher is set.
            if (!GameState.Has("25_take_dreamcatcher"))
            {
                m_layerDreamcatcher.Show();
                m_zoneTakeDreamcatcher.Show();
            }
        }
    }
    /// <summary>
    /// Each side reads its switch flag, written by the minigame's SwichLightBotton, and a missing
    /// flag counts as off. For example, with left on and the other two off, the lights show green
    /// left, red center and red right.
    /// </summary>
    void ValidateDynamiteLights()
    {
        if ((bool)GameState.Get("25_dynamite_left_switch_on", false))
        {
            m_animationDynamiteLeftRed.StopAndHide();
            m_animationDynamiteLeftGreen.ShowAndPlay();
        }
        else
        {
            m_animationDynamiteLeftGreen.StopAndHide();
            m_animationDynamiteLeftRed.ShowAndPlay();
        }

        if ((bool)GameState.Get("25_dynamite_center_switch_on", false))
        {
            m_animationDynamiteCenterRed.StopAndHide();
            m_animationDynamiteCenterGreen.ShowAndPlay();
        }
        else
        {
            m_animationDynamiteCenterGreen.StopAndHide();
            m_animationDynamiteCenterRed.ShowAndPlay();
        }

        if ((bool)GameState.Get("25_dynamite_right_switch_on", false))
        {
            m_animationDynamiteRightRed.StopAndHide();
            m_animationDynamiteRightGreen.ShowAndPlay();
        }
        else
        {
            m_animationDynamiteRightGreen.StopAndHide();
            m_animationDynamiteRightRed.ShowAndPlay();
        }
    }

    void OnZoneShakeClick(MouseResponder m)
    {
        // Hiding the zone during the shake stops repeated clicks from restarting it; onFinish
        // shows it again.
        m_zoneShake.Hide();
        PlaySound("25/wall_shake");
        m_animationShake.Play();
        m_animationShake.onFinish = (CompositionSequence a) =>
        {
            m_zoneShake.Show();
        };
    }
}

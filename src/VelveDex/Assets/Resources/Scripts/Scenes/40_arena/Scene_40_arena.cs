/*
 * Runs the arena location, where a mirror shard and a crystal, both applied in zoom views, unlock
 * a puzzle of five rocks that are dragged onto target zones. Awake wires the links and tips and
 * hides the dynamic layers. Start and each zoom close call ValidateLayers, which rebuilds what is
 * visible from GameState flags and plays one-off animations the first time a flag is seen.
 * DoUpdate moves the grabbed rock every frame through DragRock, CheckRockMoveOut and
 * CheckRocksCollide. On release, CheckRockPos decides placement, lights stones through
 * ShowStoneLightIfNeeded and calls CheckRocksCompleted, which opens Laura's and Benny's zooms once
 * all five rocks are placed.
 */
using UnityEngine;

public class Scene_40_arena : QuestScene
{
    [SerializeField]
    private ActiveZone m_zoneZoomBenny;
    [SerializeField]
    private ActiveZone m_zoneZoomLaura;
    [SerializeField]
    private ActiveZone m_zoneZoomArena;
    [SerializeField]
    private ActiveZone m_zoneZoomMirror;
    [SerializeField]
    private ActiveZone m_zoneTipBenny;
    [SerializeField]
    private ActiveZone m_zoneTipLaura;
    [SerializeField]
    private ActiveZone m_zoneTipSandman;
    [SerializeField]
    private ActiveZone m_zoneShowBenny;
    [SerializeField]
    private ActiveZone m_zoneTipLight;

    [SerializeField]
    private Sprite m_layerMirror;
    [SerializeField]
    private Sprite m_layerMirrorBroken;
    [SerializeField]
    private Sprite m_animationBennyCome;
    [SerializeField]
    private Sprite m_animationBennyIdle;

    [SerializeField]
    private CompositionElement m_layerCrystal;
    [SerializeField]
    private CompositionSequence m_animationGlow;
    [SerializeField]
    private CompositionSequence m_animationBoards;

    [SerializeField]
    private CompositionSequence m_animationStonesUp;
    /// <summary>
    /// These arrays are indexed by rock, and Awake walks the first c_rocksCount entries, so each
    /// needs at least five elements; entry 4 of the ray arrays is the ray that ValidateLayers
    /// starts from the mirror.
    /// </summary>
    [SerializeField]
    private CompositionSequence[] m_animationsRay;
    [SerializeField]
    private CompositionSequence[] m_animationsRayIdle;
    [SerializeField]
    private CompositionSequence[] m_animationsStonesLight;
    /// <summary>
    /// m_rocksRightPos[i] is where rock i snaps when dropped inside m_rocksZones[i], and
    /// m_rocksStartPos[i] is used when no position is saved; m_animRocks, m_rocks and m_rocksZones
    /// share the same rock index.
    /// </summary>
    [SerializeField]
    private Vector2[] m_rocksRightPos;
    [SerializeField]
    private Vector2[] m_rocksStartPos;
    [SerializeField]
    private CompositionSequence[] m_animRocks;
    [SerializeField]
    private Sprite[] m_rocks;
    [SerializeField]
    private ActiveZone[] m_rocksZones;
    /// <summary>
    /// Holds the rock that is being or was last grabbed; it stays set after release, so DoUpdate
    /// keeps easing that rock toward m_dragTo.
    /// </summary>
    private Sprite m_target;
    private CompositionSequence m_animTarget;
    private int m_targetIndex;
    /// <summary>
    /// SLIDING is the share of velocity kept each frame and ACCELERATION scales the pull toward the
    /// drag point, which together give a damped, spring-like motion.
    /// </summary>
    [SerializeField]
    private float SLIDING = 0.65f;
    [SerializeField]
    private float ACCELERATION = 0.05f;
    private Vector2 m_velocity = Vector2.zero;
    private Vector2 m_force = Vector2.zero;
    private bool m_isDraged = false;
    private Vector2 m_dragTo;

    private const int c_rocksCount = 5;

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "25_dreamworld_5";

        // The hint is tied to "40_rocks_game_enable", which ValidateLayers sets once both the
        // crystal and the shard are applied and CheckRocksCompleted clears when the puzzle is
        // solved.
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneTipLaura.name, "40_rocks_game_enable", true);

        AudioSystem.PlayInternoise("40/40_idle");

        CreateLevelLink("portal_back", "25_dreamworld_5", Cursor.Type.MoveDown);

        CreateFSZoomLink(m_zoneZoomBenny, "40_zoom_benny", Cursor.Type.MoveRightUp);
        CreateFSZoomLink(m_zoneZoomLaura, "40_zoom_laura", Cursor.Type.MoveUp);
        CreateZoomLink(m_zoneZoomArena, "40_zoom_arena");
        CreateZoomLink(m_zoneZoomMirror, "40_zoom_mirror");

        ShowTipOnClick(m_zoneTipBenny, new string[] { "40_benny_so_high" });
        ShowTipOnClick(m_zoneTipLaura, new string[] { "40_laura_so_high_1", "40_laura_so_high_2", "40_laura_so_high_3" });
        // The Sandman's lines switch once the dreamcatcher tool is owned.
        if (!GameState.Has("get_dreamcatcher_tool"))
        {
            ShowTipOnClick(m_zoneTipSandman, new string[] { "40_sandman_first_1", "40_sandman_first_2", "40_sandman_first_3" });
        }
        else
        {
            ShowTipOnClick(m_zoneTipSandman, new string[] { "40_sandman_second_1", "40_sandman_second_2" });
        }
        ShowTipOnClick(m_zoneTipLight, new string[] { "40_blue_light" });

        // Layers hidden here are shown again by Start, ValidateLayers or the rock logic according
        // to saved flags, so the scene starts from a blank layer state before the flags are
        // applied.
        m_zoneTipLight.Hide();
        m_zoneZoomBenny.Hide();
        m_zoneZoomLaura.Hide();
        m_zoneTipBenny.Hide();

        m_layerMirror.Hide();
        m_animationBennyCome.Hide();
        m_animationBennyIdle.Hide();

        m_animationGlow.StopAndHide();
        m_animationStonesUp.Stop();
        m_layerCrystal.Hide();
        m_animationBoards.StopAndHide();
        for (int i = 0; i < c_rocksCount; ++i)
        {
            m_animationsRay[i].StopAndHide();
            m_animationsRayIdle[i].StopAndHide();
            m_animationsStonesLight[i].StopAndHide();
        }
        foreach (var anim in m_animRocks)
        {
            anim.StopAndHide();
        }
    }

    public override void Start()
    {
        base.Start();

        // Entering the Benny zone plays his arrival once and then his idle loop. When the task is
        // already complete on a later visit, the else branch restores the cycled idle without the
        // entry animation. His zoom opens only after "40_show_benny_zone", which
        // CheckRocksCompleted sets; until then a tip zone is shown instead.
        AddTriggerTask(m_zoneShowBenny, (Task task) =>
        {
            m_zoneShowBenny.Hide();
            if (!task.complete)
            {
                GameState.Set("40_show_benny", true);
                PlaySound("40/40_benny");
                m_animationBennyCome.Show();
                m_animationBennyCome.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
                {
                    m_animationBennyCome.Hide();
                    {
                        PlaySound("40/40_benny_1", true);
                        m_animationBennyIdle.Show();
                        m_animationBennyIdle.PlayAnimation(ChangeType.StartToEnd);
                    }
                    if (GameState.Has("40_show_benny_zone"))
                        m_zoneZoomBenny.Show();
                    else
                        m_zoneTipBenny.Show();
                    ShowTip("40_benny_show");
                };
            }
            else
            {
                PlaySound("40/40_benny_1", true);
                m_animationBennyIdle.Show();
                m_animationBennyIdle.PlayAnimation(ChangeType.StartToEndCycled);
                if (GameState.Has("40_show_benny_zone"))
                    m_zoneZoomBenny.Show();
                else
                    m_zoneTipBenny.Show();
            }
        }, Cursor.Type.Zoom);

        // Rock positions must be set before ValidateLayers, which may show the rocks and attach
        // their drag handlers.
        SetRocksStartPositions();
        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Runs on Start and after any zoom closes, so flags set inside zooms (mirror shard, crystal,
    /// Benny's movie, dreamcatcher taken) take effect on return. First-time flags such as
    /// "40_mirror_light" and "40_stones_up" are set before their animation starts, so a repeat call
    /// or a later visit takes the else branch and shows only the end state.
    /// </summary>
    private void ValidateLayers()
    {
        if(!GameState.Has("40_enter_to_location"))
        {
            GameState.Set("40_enter_to_location", true);
            ShowTip("40_enter_to_location");
        }

        if (GameState.Has("40_mirror_shard_applied"))
        {
            if (GameState.Has("40_crystal_applied"))
            {
                // The rocks hint is enabled from both the mirror branch and the crystal branch, so
                // it turns on whichever of the two items is applied last.
                GameState.SetIfNot("40_rocks_game_enable", true);
            }

            m_layerMirrorBroken.Hide();
            m_layerMirror.Show();

            if (!GameState.Has("40_mirror_light"))
            {
                GameState.Set("40_mirror_light", true);
                // After one second the first ray (index 4) plays once and is replaced by its idle
                // loop and the blue-light tip; the looping rays sound starts only the first time
                // any ray finishes.
                AddTimer(1f, (Timer t) =>
                {
                    PlaySound("40/ray_first");
                    m_animationsRay[4].ShowAndPlay();
                    m_animationsRay[4].onFinish = delegate (CompositionSequence a) 
                    {
                        m_animationsRay[4].Hide();
                        if (!GameState.Has("40_play_rays_light_sound"))
                        {
                            GameState.Set("40_play_rays_light_sound", true);
                            PlaySound("40/rays_light", true);
                        }
                        m_animationsRayIdle[4].ShowAndPlay();
                        m_zoneTipLight.Show();
                    };
                });
            }
            else
            {
                m_animationsRayIdle[4].ShowAndPlay();
                m_zoneTipLight.Show();                
            }
        }

        if (GameState.Has("40_crystal_applied"))
        {
            if (GameState.Has("40_mirror_shard_applied"))
            {
                GameState.SetIfNot("40_rocks_game_enable", true);
            }

            if (!GameState.Has("40_stones_up"))
            {
                GameState.Set("40_stones_up", true);
                m_layerCrystal.Show();
                // The stones rise one second after entry, and the glow starts 2.47 seconds later,
                // overlapping the rise. The rocks are faded in and made draggable only when the
                // rise finishes.
                AddTimer(1f, (Timer t) =>
                {
                    AddTimer(2.47f, (Timer tt) =>
                    {
                        m_animationGlow.ShowAndPlay();
                        m_animationGlow.onFinish = delegate (CompositionSequence a) { m_animationGlow.Hide(); };
                    });
                    
                    PlaySound("40/stones_up");
                    m_animationStonesUp.Play();
                    m_animationStonesUp.onFinish = delegate (CompositionSequence a)
                    {
                        m_animationStonesUp.FadeOutAndHide();
                        foreach (var anim in m_animRocks)
                        {
                            anim.ShowAndFadeIn();
                            anim.Play();
                        }
                        RocksMovingLogic();
                    };
                });
            }
            else
            {
                // Later visits skip the rise and show the rocks directly.
                m_animationStonesUp.Hide();
                foreach (var anim in m_animRocks)
                {
                    anim.ShowAndPlay();
                }
                RocksMovingLogic();
            }
        }

        // Restarts the looping ray sound on entry until the puzzle is solved, at which point
        // CheckRocksCompleted stops it.
        if (GameState.Has("40_play_rays_light_sound") && !GameState.Has("40_show_laura_zone"))
        {
            PlaySound("40/rays_light", true);
        }

        if (GameState.Has("40_show_benny_zone") && GameState.Has("40_show_benny"))
        {
            m_zoneTipBenny.Hide();
            m_zoneZoomBenny.Show();
        }

        // Set on the Benny zoom's first entry, so his idle figure and loop sound are gone once his
        // movie has played.
        if (GameState.Has("40_hide_benny"))
        {
            StopSound("40/40_benny_1");
            m_animationBennyIdle.StopAnimation();
            m_animationBennyIdle.Hide();
        }

        // Set when the dreamcatcher is taken in the Benny zoom, which closes his zoom for good.
        if (GameState.Has("40_zoom_benny_unused"))
        {
            m_zoneZoomBenny.Hide();
        }

        // Restores the solved state: rays off, boards rewound with Rewind(true) instead of
        // replayed, and Laura's zoom available.
        if (GameState.Has("40_show_laura_zone"))
        {
            m_zoneTipLight.Hide();
            m_zoneTipLaura.Hide();
            m_zoneZoomLaura.Show();
            for (int i = 0; i < c_rocksCount; ++i)
            {
                m_animationsRay[i].StopAndHide();
                m_animationsRayIdle[i].StopAndHide();
            }
            m_animationBoards.Show();
            m_animationBoards.Rewind(true);
        }
    }

    /// <summary>
    /// While a rock is held, its target point follows the mouse. On left-button release the target
    /// is replaced by CheckRockPos's result, which is either the snap position or the drop point.
    /// DragRock runs every frame while m_target is set, including after release, so the rock keeps
    /// gliding to that point.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (m_target != null)
        {
            if (m_isDraged)
            {
                m_dragTo = App.mousePosition2D;
                if (Input.GetMouseButtonUp(0))
                {
                    StopSound("40/move_rocks");
                    m_isDraged = false;
                    m_dragTo = CheckRockPos(m_dragTo, m_targetIndex);
                }
            }
            DragRock(m_animTarget.pos,  m_dragTo);
        }
    }

    /// <summary>
    /// Atan2 takes (dx, dy), so dist*sin and dist*cos rebuild the raw offset. From (0,0) to (3,4)
    /// this gives dist 5, sin 0.6, cos 0.8 and force (3,4). Velocity keeps 0.65 of itself and adds
    /// 0.05 of the offset, so with the defaults the first frame moves (0.15, 0.2), and the rock
    /// speeds up and then settles on the target.
    /// </summary>
    private void DragRock(Vector2 from, Vector2 to)
    {
        to = CheckRockMoveOut(to);
        float dist = (to - from).magnitude;
        float angle = Mathf.Atan2(to.x - from.x, to.y - from.y);
        m_force = new Vector2(dist * Mathf.Sin(angle), dist * Mathf.Cos(angle));
        m_velocity = m_velocity * SLIDING + m_force * ACCELERATION;
        m_animTarget.pos += m_velocity;
    }

    /// <summary>
    /// Saved positions are the "x_y" strings that CheckRockPos writes; a missing key yields
    /// string.Empty and falls back to the start position.
    /// </summary>
    private void SetRocksStartPositions()
    {
        for (int i = 0; i < c_rocksCount; ++i)
        {
            string pos = (string)GameState.Get("rock_pos_" + i, string.Empty);
            if(pos == string.Empty)
            {
                m_animRocks[i].pos =  m_rocksStartPos[i];
            }
            else
            {

                string[] str = pos.Split('_');
                m_animRocks[i].pos = new Vector2(float.Parse(str[0]), float.Parse(str[1]));
            }
        }
    }

    /// <summary>
    /// Placed rocks ignore the mouse. If a placed rock is also lit, its stone light and the idle
    /// ray i-1 are restored. Unplaced rocks get a mouse-down handler that reads the rock index from
    /// the IndexedRock component and starts a drag.
    /// </summary>
    private void RocksMovingLogic()
    {
        for (int i = 0; i < c_rocksCount; ++i)
        {
            if(GameState.Has("rock_in_right_pos_" + i))
            {
                m_rocks[i].ignoreMouse = true;
                if (GameState.Has("show_stone_light_" + i))
                {
                    m_animRocks[i].StopAndHide();
                    m_animationsStonesLight[i].ShowAndPlay();
                    if (i > 0) m_animationsRayIdle[i-1].ShowAndPlay();
                }
            }
            else
            {
                m_rocks[i].onMouseDown = (MouseResponder m) =>
                {
                    ZoomOut();
                    PlaySound("40/move_rocks", true);
                    int index = m.GetComponent<IndexedRock>().Index;
                    // Rechecked at click time because the handler is attached before placement and
                    // remains after the rock is placed.
                    if (!GameState.Has("rock_in_right_pos_" + index))
                    {
                        m_target = m_rocks[index];
                        m_animTarget = m_animRocks[index];
                        m_targetIndex = index;
                        m_dragTo = m_animTarget.pos;
                        m_isDraged = true;
                    }
                };
            }
        }
    }

    /// <summary>
    /// Clamps the target so the rock stays on screen, keeping its centre half a sprite inside each
    /// edge, with an extra 200 units at the low-y edge. For example, a 100-wide rock on a 1024-wide
    /// screen has its x held in 50..974. The clamped point then goes through CheckRocksCollide.
    /// </summary>
    private Vector2 CheckRockMoveOut(Vector2 newPos)
    {
        float width = m_target.width / 2f;
        float width2 = App.ScreenWidth - (m_target.width / 2f);
        float height2 = App.ScreenHeight - (m_target.height / 2f);
        float height = (m_target.height / 2f) + 200;
        if(newPos.x < width)
        {
            newPos = new Vector2(width, newPos.y);
        }
        if (newPos.x > width2)
        {
            newPos = new Vector2(width2, newPos.y);
        }
        if (newPos.y < height)
        {
            newPos = new Vector2(newPos.x, height);
        }
        if (newPos.y > height2)
        {
            newPos = new Vector2(newPos.x, height2);
        }
        return CheckRocksCollide(newPos);
    }

    /// <summary>
    /// Tests only the target point, not the rock's whole box, against each other rock's collider
    /// bounds. If the point falls inside, it is pushed out on the side where the dragged rock
    /// currently is, half the rock's size beyond that edge. On an axis where the rock already lies
    /// within the bounds, no push is made.
    /// </summary>
    private Vector2 CheckRocksCollide(Vector2 newPos)
    {
        for (int i = 0; i < c_rocksCount; ++i)
        {
            if (i != m_targetIndex)
            {
                float width = m_target.width / 2f;
                float height = m_target.height / 2f;
                float minRockX = m_rocks[i].collider.bounds.min.x;
                float maxRockX = m_rocks[i].collider.bounds.max.x;
                float minRockY = m_rocks[i].collider.bounds.min.y;
                float maxRockY = m_rocks[i].collider.bounds.max.y;

                if (newPos.x > minRockX && newPos.x < maxRockX && newPos.y > minRockY && newPos.y < maxRockY)
                {
                    if(m_animTarget.pos.x < minRockX)
                        newPos = new Vector2(minRockX - width, newPos.y);

                    if (m_animTarget.pos.x > maxRockX)
                        newPos = new Vector2(maxRockX + width, newPos.y);

                    if (m_animTarget.pos.y < minRockY)
                        newPos = new Vector2(newPos.x, minRockY - height);

                    if (m_animTarget.pos.y > maxRockY)
                        newPos = new Vector2(newPos.x, maxRockY + height);
                }                    
            }
        }
        return newPos;
    }

    /// <summary>
    /// Rocks can only be placed in the order 4, 3, 2, 1, 0: rock 4 needs the mirror shard, and any
    /// other rock needs rock index+1 placed and lit. A drop strictly inside the zone bounds snaps
    /// the rock to m_rocksRightPos and locks it. Otherwise the drop point itself is saved, so rocks
    /// stay where they were left across visits.
    /// </summary>
    private Vector2 CheckRockPos(Vector2 pos, int index)
    {
        bool placed = false;
        if(index == 4? GameState.Has("40_mirror_shard_applied") : (GameState.Has("rock_in_right_pos_" + (index+1)) && GameState.Has("show_stone_light_" + (index+1))))
        {
            if (pos.x > m_rocksZones[index].collider.bounds.min.x)
            {
                if (pos.x < m_rocksZones[index].collider.bounds.max.x)
                {
                    if (pos.y > m_rocksZones[index].collider.bounds.min.y)
                    {
                        if (pos.y < m_rocksZones[index].collider.bounds.max.y)
                        {
                            PlaySound("40/right_place");
                            GameState.Set("rock_in_right_pos_" + index, true);
                            m_rocks[index].ignoreMouse = true;
                            ShowStoneLightIfNeeded(index);
                            if (!GameState.Has("40_first_rock"))
                            {
                                GameState.Set("40_first_rock", true);
                                ShowTip("40_first_rock");
                            }
                            GameState.Set("rock_pos_" + index, (m_rocksRightPos[index].x + "_" + m_rocksRightPos[index].y));
                            pos = m_rocksRightPos[index];
                            placed = true;
                        }
                    }
                }
            }
        }

        if (!placed)
            GameState.Set("rock_pos_" + index, (pos.x + "_" + pos.y));

        // Runs after each release, whether the rock was placed or not.
        CheckRocksCompleted();
        return pos;
    }

    /// <summary>
    /// Completion needs all five "rock_in_right_pos_" flags plus the mirror shard. Each follow-up
    /// effect is guarded by its own flag, so it runs only once.
    /// </summary>
    private void CheckRocksCompleted()
    {
        int completed = 0;
        for (int i = c_rocksCount-1; i >=0; --i)
        {
            if (GameState.Has("rock_in_right_pos_" + i))
            {
                completed += 1;
            }
        }

        if(completed == c_rocksCount && GameState.Has("40_mirror_shard_applied"))
        {
            if ((bool)GameState.Get("40_rocks_game_enable", false))
                GameState.Set("40_rocks_game_enable", false);

            if (!GameState.Has("40_show_laura_zone"))
            {
                GameState.Set("40_show_laura_zone", true);

                // After 1.25 seconds all rays and their sound stop and the boards animation plays;
                // Laura's zoom zone appears only when the boards finish.
                AddTimer(1.25f, (Timer t) =>
                {
                    for (int i = 0; i < c_rocksCount; ++i)
                    {
                        m_animationsRay[i].StopAndHide();
                        m_animationsRayIdle[i].StopAndHide();
                    }
                    StopSound("40/rays_light");

                    PlaySound("40/boards");
                    m_animationBoards.ShowAndPlay();
                    m_animationBoards.onFinish = delegate (CompositionSequence a)
                    {
                        m_zoneTipLight.Hide();
                        m_zoneTipLaura.Hide();
                        m_zoneZoomLaura.Show();
                    };
                });
            }
            
            // Benny's zoom opens now if he has already appeared; otherwise his trigger shows it
            // when he arrives.
            if (!GameState.Has("40_show_benny_zone"))
            {
                GameState.Set("40_show_benny_zone", true);
                if (GameState.Has("40_show_benny"))
                {
                    m_zoneTipBenny.Hide();
                    m_zoneZoomBenny.Show();
                }
            }
            
        }        
    }

    /// <summary>
    /// Lights a placed, unlit stone when its source is lit: the mirror for rock 4, or lit rock
    /// index+1 for the others. Lighting rock i plays ray i-1 and recurses to i-1. The recursion
    /// stops at the first rock that is unplaced or already lit, or at rock 0.
    /// </summary>
    private void ShowStoneLightIfNeeded(int index)
    {
        if (GameState.Has("rock_in_right_pos_" + index) && !GameState.Has("show_stone_light_" + index))
        {
            if (index == 4 && GameState.Has("40_mirror_shard_applied"))
            {
                GameState.Set("show_stone_light_" + index, true);
                m_animRocks[index].StopAndHide();
                m_animationsStonesLight[index].ShowAndPlay();
                PlayAnimationRay(index - 1);
                ShowStoneLightIfNeeded(index - 1);
            }
            else if (GameState.Has("rock_in_right_pos_" + (index + 1)) && GameState.Has("show_stone_light_" + (index+1)))
            {
                GameState.Set("show_stone_light_" + index, true);
                m_animRocks[index].StopAndHide();
                m_animationsStonesLight[index].ShowAndPlay();
                if(index > 0)
                {
                    PlayAnimationRay(index - 1);
                    ShowStoneLightIfNeeded(index - 1);
                }
            }
        }
    }

    /// <summary>
    /// Plays a ray once and then swaps it for its idle loop; the first ray to finish in the scene
    /// starts the looping rays sound.
    /// </summary>
    private void PlayAnimationRay(int index)
    {
        PlaySound("40/ray_first");
        m_animationsRay[index].ShowAndPlay();
        m_animationsRay[index].onFinish = delegate (CompositionSequence a)
        {
            m_animationsRay[index].Hide();
            if (!GameState.Has("40_play_rays_light_sound"))
            {
                GameState.Set("40_play_rays_light_sound", true);
                PlaySound("40/rays_light", true);
            }
            m_animationsRayIdle[index].ShowAndPlay();
        };
    }
}

using System.Linq;
using UnityEngine;
using Xunit;

public class MinigameTests
{
    static void Skip()
    {
        Game.Do("seconds 121", "click button_skip", "frames 10", "click m_btnYes", "seconds 4");
    }

    // The completion state is removed first, so that only the play sets it again.
    static void Load(string level)
    {
        Game.Play();
        // Removed before loading, so a completion left by another test cannot pass the final
        // checks.
        GameState.Remove(level + "_complete");
        Game.Load(level);
    }

    // As a player opens it: the location loaded, then its link to the minigame clicked.
    static void Open(string location, string link, string level)
    {
        Game.Play();
        GameState.Remove(level + "_complete");
        Game.Load(location);
        Game.Do("seconds 2", "click " + location + "/" + link, "seconds 1");
        // Checks the link really led to the minigame before it is played.
        Assert.Equal(level, Scene.CurrentScene.name);
    }

    static void Completed(string level, string location)
    {
        Assert.True(GameState.Has(level + "_complete"));
        Assert.Equal(location, Scene.CurrentScene.name);
    }

    [Fact]
    public void Rotations04()
    {
        Open("04_crypt_street", "m_portalMiniGame", "04_mg_rotations");
        Game.Apply("03_medals", "04_mg_rotations/m_zoneApplyMedals");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.True(Game.Shown("04_mg_rotations/m_caps_0"));
        // The player watches a turning cap and clicks it when its mark is at the top (within 10 degrees) or far from it.
        float FromTop(string cap)
        {
            float z = Game.Find("04_mg_rotations/" + cap).transform.localEulerAngles.z;
            // localEulerAngles.z lies in 0..360, so this is the distance from the top in 0..180
            // either way round. For example, z 350 gives 10 and z 90 gives 90.
            return Mathf.Min(z, 360f - z);
        }
        void StopCap(string cap, bool inPlace)
        {
            // `>` binds tighter than `==`, so this waits while (distance from top > limit) equals
            // inPlace. With inPlace true it waits until the mark is within 10 degrees of the top.
            // With inPlace false it waits until the mark is more than 90 degrees away. After 3000
            // frames it clicks anyway, and the later asserts catch a cap that never got there.
            for (int i = 0; i < 3000 && FromTop(cap) > (inPlace ? 10f : 90f) == inPlace; i++)
                Game.Do("frames 1");
            Game.Do("click " + cap);
        }
        // Cap 0 is stopped out of place on purpose, so the other three in place must not complete
        // the game.
        StopCap("m_caps_0", false);
        StopCap("m_caps_1", true);
        StopCap("m_caps_2", true);
        StopCap("m_caps_3", true);
        Game.Do("seconds 1");
        Assert.False(GameState.Has("04_mg_rotations_complete"));
        Assert.True(FromTop("m_caps_0") > 20f);
        // The first click on the stopped cap comes before StopCap waits for the mark again, and
        // that wait only ends if the cap is turning.
        Game.Do("click m_caps_0");
        StopCap("m_caps_0", true);
        Game.Do("seconds 4");
        Completed("04_mg_rotations", "04_crypt_street");
    }

    [Fact]
    public void Advertising07()
    {
        GameState.Remove("07_mg_adv_facecomplit");
        Open("07_zoom_graves", "m_zone_cherub", "07_mg_advertising");
        // Each prism turns itself and its neighbours by a face; all five must show the same face.
        Game.Do("click 07_mg_advertising/m_items_0", "seconds 1", "click 07_mg_advertising/m_items_2", "seconds 1", "click 07_mg_advertising/m_items_2", "seconds 1");
        Assert.False(GameState.Has("07_mg_adv_facecomplit"));
        Game.Do("click 07_mg_advertising/m_items_4", "seconds 1");
        Assert.True(GameState.Has("07_mg_adv_facecomplit"));
        Assert.True(Game.Shown("07_mg_advertising/m_zonePushBenny"));
        Game.Do("seconds 3");
        Game.Do("click 07_mg_advertising/m_zonePushBenny", "seconds 8");
        Assert.True(GameState.Has("07_mg_adv_benniawake"));
        Assert.True(Game.Shown("07_mg_advertising/m_zone_ring"));
        // Benny's exit shows a new achievement part, whose panel takes the clicks until it has gone (AchievementsScreen).
        Game.Do("seconds 12", "click 07_mg_advertising/m_zone_ring", "seconds 3");
        Assert.True(Tools.Have("06_ring"));
        Completed("07_mg_advertising", "07_zoom_graves");
        Assert.False(Game.ZoneVisible("07_zoom_graves/m_zone_cherub"));
    }

    [Fact]
    public void Wheels07()
    {
        Load("07_mg_wheels");
        Game.Apply("06_ring", "07_mg_wheels/m_zoneApplyGears");
        Assert.True(GameState.Has("07_gears_solved"));
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        // The player turns the big gear by its teeth (120 px from its axle), anticlockwise, until the gears align.
        Vector2 axle = Game.Find("07_mg_wheels/m_bigGear").transform.position;
        Host.MouseMove(axle + new Vector2(0f, 120f));
        Game.Do("frames 2");
        Host.MouseDown(0);
        // Steps of 3 degrees for up to four full turns, stopping as soon as the completion state
        // is set.
        for (int degrees = 3; degrees < 1440 && !GameState.Has("07_mg_wheels_complete"); degrees += 3)
        {
            Game.Do("frames 1");
            // (-sin, cos) starts above the axle and goes left at 90 degrees, so the turn is
            // anticlockwise. For example, 90 degrees puts the mouse at axle + (-120, 0).
            Host.MouseMove(axle + 120f * new Vector2(-Mathf.Sin(degrees * Mathf.Deg2Rad), Mathf.Cos(degrees * Mathf.Deg2Rad)));
        }
        Host.MouseUp(0);
        Game.Do("seconds 4");
        Completed("07_mg_wheels", "07_chapel_street");
        Game.Do("seconds 2");
        Assert.False(Game.ZoneVisible("07_chapel_street/m_zoneDoor"));
        Assert.True(Game.ZoneVisible("07_chapel_street/m_portalForward"));
    }

    [Fact]
    public void Oscillograph101()
    {
        Load("101_mg_oscillograph");
        Game.Apply("102_microscheme", "101_mg_oscillograph/m_zone_apply_chip");
        Game.Do("seconds 1");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.True(Game.Shown("101_mg_oscillograph/m_chip"));
        // A slider's knob sets its value by its x within the slider's range (200), and the value moves its circle along its path.
        void Slide(int i, float value)
        {
            Transform slider = Game.Find("101_mg_oscillograph/m_sliders_" + i).transform;
            // The knob moves sideways only, to 200 px times (value - 0.5) from the slider's
            // centre. For example, 0.75 is 50 px right of centre.
            Game.Drag(Game.At("m_sliders_" + i + "/m_sliderSprite"), new Vector2(slider.position.x + (value - 0.5f) * 200f, Game.Find("m_sliders_" + i + "/m_sliderSprite").transform.position.y));
        }
        Slide(0, 0.5f);
        Assert.Equal(0.5f, Game.Get<mg101_slider>("101_mg_oscillograph/m_sliders_0").Value, 2);
        Game.Do("click 101_mg_oscillograph/m_rightYellow", "frames 10");
        Assert.True(Game.Shown("101_mg_oscillograph/m_emblemParts_0"));
        Game.Do("seconds 3");
        Assert.False(Game.Shown("101_mg_oscillograph/m_emblemParts_0"));
        Slide(1, 0.25f);
        Slide(2, 0.6f);
        Assert.False(Game.Shown("101_mg_oscillograph/m_emblemParts_0"));
        Slide(2, 0.75f);
        Assert.True(Game.Shown("101_mg_oscillograph/m_emblemParts_0"));
        Game.Do("seconds 2");
        Completed("101_mg_oscillograph", "101_laboratory");
        Assert.True(Game.Shown("101_laboratory/m_layerMgComplete"));
        // The location's own test plays it from before the machine runs.
        GameState.Remove("101_mg_oscillograph_complete");
        GameState.Remove("101_machine_switch_on");
    }

    [Fact]
    public void Magnets103()
    {
        Game.Play();
        // Where the player has got to: the left door's scene seen, the ladder set under the magnets' portal.
        GameState.Set("103_dreamworld_m_zoneDoorLeft_done", true);
        GameState.Set("103_stairs_set", true);
        Open("103_dreamworld", "m_portalMgMagnets", "103_mg_magnets");
        Game.Apply("104_magnet", "103_mg_magnets/m_zoneApplyMagnet");
        Game.Do("frames 5");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.True(Game.Shown("103_mg_magnets/m_magnetsNeedToHide_0"));
        // Alone, the pulling magnet holds the ball under the shelf; the pushing one drives it along the floor to the far wall,
        // from where the pulling one draws it up past the shelf's end into the goal.
        Game.Press(Game.At("m_allMagnets_1/switch"), 1.5f);
        Game.Press(Game.At("m_allMagnets_0/switch"), 1.5f);
        Assert.False(GameState.Has("103_mg_magnets_complete"));
        Game.Press(Game.At("m_allMagnets_1/switch"), 2.5f);
        Game.Do("seconds 1");
        Completed("103_mg_magnets", "103_dreamworld");
        Assert.False(Game.ZoneVisible("103_dreamworld/m_portalMgMagnets"));
    }

    [Fact]
    public void Figures16()
    {
        // A zoom over 16_dreamworld_3, whose script (and so its link) is not in this program: opened as the link would.
        Game.Load("16_dreamworld_3");
        Game.Screen("16_mg_figures");
        Game.Do("click 16_mg_figures/m_motherZone", "seconds 2");
        Assert.True(GameState.Has("16_paper_mother_taked"));
        Assert.True(Tools.HaveAlive("16_paper_mother"));
        Assert.False(GameState.Has("16_mg_figures_disabled"));
        Game.Do("click 16_mg_figures/m_DiaryPageZone", "seconds 1", "click postcard_chapter_04", "seconds 3");
        Assert.True(GameState.Has("16_figures_take_diary_page"));
        Assert.Contains("chapter_04", Profiles.current.journal.pages);
        Assert.True(GameState.Has("16_mg_figures_disabled"));
        // The zoom has closed and left no screen on the stack.
        Assert.Null(App.screenStack.Top());
        Assert.DoesNotContain(Host.AllObjects, o => o.name == "16_mg_figures");
        Assert.True(Game.Shown("16_dreamworld_3"));
    }

    [Fact]
    public void Trafaret19()
    {
        Load("19_mg_trafaret");
        Game.Apply("19_mask", "19_mg_trafaret/m_zonePapper");
        // The mask on the paper zone does nothing while no paper lies there.
        Assert.False(GameState.Has("19_apply_mask"));
        Game.Apply("19_paper_sheet", "19_mg_trafaret/m_zonePapper");
        Game.Apply("19_mask", "19_mg_trafaret/m_zoneTrafaret");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Game.Drag(Game.At("19_mg_trafaret/m_trafaret"), new Vector2(500f, 300f));
        Assert.False(GameState.Has("19_rebus_solve"));
        Game.Drag(Game.At("19_mg_trafaret/m_trafaret"), new Vector2(590f, 350f));
        Assert.True(GameState.Has("19_rebus_solve"));
        Assert.True(Game.Shown("19_mg_trafaret/m_lights_0"));
        // Its win leaves the player in it: back through its portal, the father's table shows the stencil on the paper.
        Game.Do("seconds 2", "click 19_mg_trafaret/portal_back", "seconds 2");
        Assert.Equal("19_father_room", Scene.CurrentScene.name);
        Game.Do("click 19_father_room/m_zoneZoomTable", "seconds 2");
        Assert.True(Game.Shown("19_zoom_table/m_layerTrafaret"));
        Assert.True(Game.Shown("19_zoom_table/m_layerRebusPart"));
    }

    [Fact]
    public void Bells08()
    {
        Load("08_mg_bells");
        Game.Do("click 08_mg_bells/m_zoneTakeGardenShears", "seconds 2");
        Assert.True(Tools.HaveAlive("08_garden_shears"));
        Game.Apply("08_piano_key", "08_mg_bells/m_zoneApplyPianoKey");
        Game.Do("frames 5");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        // Each mark is struck, in turn, by the key of its colour while it passes under the hammers (x 400..620).
        var marks = Enumerable.Range(0, 19).Select(i => Game.Get<mg08_marks>("08_mg_bells/s_marks_" + i)).ToArray();
        void Strike(mg08_marks mark, int key)
        {
            // The window 430..600 is inside the hammers' 400..620, so the click still lands there
            // a frame or so late. After 1200 frames it strikes anyway.
            for (int i = 0; i < 1200 && !(mark.pos.x > 430f && mark.pos.x < 600f); i++)
                Game.Do("frames 1");
            Game.Do("click 08_mg_bells/ar_KeyBoard_" + key);
        }
        Strike(marks[0], marks[0].getMarkColor);
        Assert.True(Game.Shown("08_mg_bells/m_lamps_0"));
        // The same key again, while the struck mark is still under the hammers, is no wrong key.
        Game.Do("click 08_mg_bells/ar_KeyBoard_" + marks[0].getMarkColor);
        Assert.True(marks[0].pos.x > 400f && marks[0].pos.x < 620f);
        Assert.True(Game.Shown("08_mg_bells/m_lamps_0"));
        // A wrong key rewinds the film: the lamps go out and the melody starts again.
        Strike(marks[1], (marks[1].getMarkColor + 1) % 5);
        Assert.False(Game.Shown("08_mg_bells/m_lamps_0"));
        // Waits, at most 1200 frames, for mark 1 to stand at exactly x 212 again, its place once
        // the film has rewound.
        for (int i = 0; i < 1200 && marks[1].pos.x != 212f; i++)
            Game.Do("frames 1");
        // After the rewind every mark, mark 0 included, is struck again from the start.
        foreach (mg08_marks mark in marks)
            Strike(mark, mark.getMarkColor);
        Game.Do("seconds 2");
        Completed("08_mg_bells", "08_chapel_inside");
        Assert.True(Game.Shown("08_chapel_inside/m_animationBellsIdle"));
        // The location's own test plays it from before the bells.
        GameState.Remove("08_mg_bells_complete");
        GameState.Remove("08_bells_done");
    }

    [Fact]
    public void Labirinth15()
    {
        // The ball lies on the upper ledge and the blocks on the middle one, and they fall as the wheel turns. A drag from its
        // top wall (wall1) to its left (wall2) or right (wall3) side turns it a quarter that way.
        Open("15_boat_station_inside", "m_zoneZoomMGLabirinth", "15_mg_labirinth");
        Transform wheel = Game.Find("15_mg_labirinth/wheel").transform;
        // The box's halves cover the wheel until the octopus opens them.
        Game.Do("seconds 1", "drag wall1 wall2", "seconds 2");
        // Before the octopus, the drag does not turn the wheel.
        Assert.Equal(0f, wheel.eulerAngles.z);
        Game.Apply("14_octopus", "15_mg_labirinth/m_zone_apply_octopus");
        Game.Do("seconds 1");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        // Left: the ball and the blocks slide off their ledges to the left side; one turn does not win.
        Game.Do("drag wall1 wall2", "seconds 2");
        Assert.Equal(90f, wheel.eulerAngles.z, 1);
        Assert.False(GameState.Has("15_mg_labirinth_complete"));
        // Back: the blocks fall to the floor at the left side, the ball onto one of them.
        Game.Do("drag wall1 wall3", "seconds 2");
        Assert.True(Game.Shown("15_mg_labirinth/wheel/door"));
        Assert.False(GameState.Has("15_mg_labirinth_complete"));
        // Right: the blocks slide under the middle ledge onto the switches in the corner, which opens the door that the
        // ball, carried at the ledge's height, comes to.
        Game.Do("drag wall1 wall3", "seconds 3");
        Completed("15_mg_labirinth", "15_boat_station_inside");
        Assert.False(Game.ZoneVisible("15_boat_station_inside/m_zoneZoomMGLabirinth"));
    }

    [Fact]
    public void Towers24()
    {
        Load("24_mg_towers");
        // Cleared so that the final check shows this play set it.
        GameState.Remove("24_right_wall_opened");
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Game.Apply("25_idol_sign", "24_mg_towers/m_zoneApplyIdolSign");
        Game.Do("seconds 2");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        // The blocks as the player sees them: seven columns (x 90 + 140 * i) of block indexes, bottom first.
        var blocks = Enumerable.Range(0, 25).Select(i => Game.Get<MG22_Towers_Block>("24_mg_towers/m_blocks_" + i)).ToArray();
        // A block's column is its x rounded to the nearest 140 px step from 90. For example, x 370
        // gives (370 - 90) / 140 = 2. Columns are listed by rising y.
        System.Collections.Generic.List<int>[] Columns() => Enumerable.Range(0, 7).Select(c => blocks.Where(b => (int)System.Math.Round((b.m_currentPos.x - 90f) / 140f) == c).OrderBy(b => b.m_currentPos.y).Select(b => b.index).ToList()).ToArray();
        string Shown() => string.Join("|", Columns().Select(c => string.Join(",", c)));
        // Colour and size are packed into one number. For example, colour 3 and size 2 give 32.
        // Sizes must stay below 10 for the division by 10 to give the colour back.
        int Code(int block) => blocks[block].colorBlock * 10 + blocks[block].sizeBlock;
        // Returns the index where the column's top run starts: blocks, read upward, whose codes
        // rise by one each, such as 21,22 on top of 35. [35,21,22] gives 1. A full tower [31..35]
        // gives 0. An empty column gives -1, so callers check Count first.
        int Run(System.Collections.Generic.List<int> column)
        {
            int p = column.Count - 1;
            while (p > 0 && Code(column[p - 1]) + 1 == Code(column[p]))
                p--;
            return p;
        }
        void Move(int from, int to)
        {
            // Only the top block is dragged, dropped at the target column's x and a height of 400.
            Game.Drag(Game.At("24_mg_towers/m_blocks_" + Columns()[from].Last()), new Vector2(90f + 140f * to, 400f));
            Game.Do("frames 10");
        }
        // The player's plan: a column's top run goes onto an empty column or onto a smaller top of its colour (at most seven
        // blocks high), until five columns hold one colour each, sizes 1 to 5 upwards (searched depth first, best-sorted first).
        var seen = new System.Collections.Generic.HashSet<string>();
        var plan = new System.Collections.Generic.List<int[]>();
        bool Solve(System.Collections.Generic.List<int>[] columns)
        {
            // Solved when five columns each hold five blocks forming one run. A run cannot cross
            // colours, since 15 + 1 is 16, not 21.
            if (columns.Count(c => c.Count == 5 && Run(c) == 0) == 5)
                return true;
            // The key sorts the column strings, so deals that differ only in column order count
            // once. Past 5000 states the search gives up, and Plan then deals again.
            if (seen.Count > 5000 || !seen.Add(string.Join("|", columns.Select(c => string.Join(",", c)).OrderBy(c => c))))
                return false;
            // A move takes column a's top run (from index p) onto column b. The target must stay
            // at most 7 high. An empty target is used only when p > 0, since moving a whole column
            // onto an empty one gains nothing. Otherwise b's top must share the colour of the
            // run's lowest block and have a smaller code than a's top block.
            var moves = from a in Enumerable.Range(0, 7) where columns[a].Count > 0 let p = Run(columns[a])
                        from b in Enumerable.Range(0, 7) where a != b && columns[b].Count + columns[a].Count - p <= 7
                            && (columns[b].Count == 0 ? p > 0 : Code(columns[b].Last()) / 10 == Code(columns[a][p]) / 10 && Code(columns[b].Last()) < Code(columns[a].Last()))
                        let after = columns.Select((c, i) => i == a ? c.Take(p).ToList() : i == b ? c.Concat(columns[a].Skip(p)).ToList() : c).ToArray()
                        orderby after.Sum(c => c.TakeWhile((k, i) => Code(k) == Code(c[0]) / 10 * 10 + i + 1).Count()) descending
                        select new { move = new[] { a, b }, after };
            foreach (var m in moves)
            {
                // plan holds the path to the current state; a dead end takes its move back off.
                plan.Add(m.move);
                if (Solve(m.after))
                    return true;
                plan.RemoveAt(plan.Count - 1);
            }
            return false;
        }
        // A deal without a way out is dealt again by Reset.
        void Plan()
        {
            // seen is cleared before each search, so a fresh deal is not judged by the old one's
            // states.
            for (seen.Clear(); !Solve(Columns()); seen.Clear())
                Game.Do("click 24_mg_towers/Reset", "frames 10");
        }
        Plan();
        // Step back undoes a move; Reset deals the blocks again, four or three per column.
        string dealt = Shown();
        Move(plan[0][0], plan[0][1]);
        // The first planned move must change the layout, so undoing it can be seen.
        Assert.NotEqual(dealt, Shown());
        Game.Do("click 24_mg_towers/m_step_back", "frames 10");
        Assert.Equal(dealt, Shown());
        Move(plan[0][0], plan[0][1]);
        Game.Do("click 24_mg_towers/Reset", "frames 10");
        // 25 blocks are dealt as four per column in the first four columns and three in the last
        // three.
        Assert.Equal(new[] { 4, 4, 4, 4, 3, 3, 3 }, Columns().Select(c => c.Count));
        // Solve only appends, so the path found for the earlier deal must go before planning the
        // new one.
        plan.Clear();
        Plan();
        foreach (int[] move in plan)
            Move(move[0], move[1]);
        // Each tower goes to its colour's slot.
        for (int color = 1; color <= 5; color++)
            Game.Drag(Game.At("24_mg_towers/m_blocks_" + Columns().First(c => c.Count == 5 && Code(c[0]) / 10 == color).Last()), Game.At("24_mg_towers/m_zones_figures_slots_" + (color - 1)));
        Game.Do("seconds 3");
        Completed("24_mg_towers", "24_dreamworld_4");
        Assert.True(GameState.Has("24_right_wall_opened"));
        Assert.False(Game.ZoneVisible("24_dreamworld_4/m_portalMgTowers"));
    }

    [Fact]
    public void Dynamite25()
    {
        Load("25_mg_dynamite");
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Game.Apply("24_dynamite", "25_mg_dynamite/m_zoneApplyDynamite");
        Game.Do("seconds 1");
        // The wires start in colour order; each light wants its three slots plugged with the colours SwichLightBotton names.
        Game.Do("drag m_wires_2 m_zones_apply_wire_0", "seconds 1", "drag m_wires_6 m_zones_apply_wire_1", "seconds 1", "drag m_wires_7 m_zones_apply_wire_2", "seconds 1");
        Assert.True((bool)GameState.Get("25_dynamite_left_switch_on"));
        Assert.False(GameState.Has("25_mg_dynamite_complete"));
        Game.Do("drag m_wires_5 m_zones_apply_wire_3", "seconds 1", "drag m_wires_0 m_zones_apply_wire_4", "seconds 3");
        Completed("25_mg_dynamite", "25_dreamworld_5");
        Assert.False(Game.ZoneVisible("25_dreamworld_5/m_portalMgDynamite"));
    }

    [Fact]
    public void Microcircuit102()
    {
        Load("102_mg_microcircuit");
        Assert.False(Game.Shown("102_mg_microcircuit/m_movableParts_0"));
        Game.Apply("101_broken_microscheme", "102_mg_microcircuit/m_zoneApplyBrokenChip");
        Game.Do("seconds 1");
        Assert.True(Game.Shown("102_mg_microcircuit/m_movableParts_0"));
        // A cell of the board between the code's light borders (11x11, row 0 at the top); part 0 is the receiver, 1..4 turn the lights to it.
        System.Func<int, int, Vector2> cell = (x, y) => new Vector2(276.8f + (x + .5f) * 52.24f, 647.4f - (y + .5f) * 44.9f);
        Game.Drag(Game.At("m_movableParts_0"), cell(5, 5));
        Game.Drag(Game.At("m_movableParts_1"), cell(9, 5));
        Game.Drag(Game.At("m_movableParts_4"), cell(1, 5));
        Game.Drag(Game.At("m_movableParts_3"), cell(5, 7));
        // The board's wall at (3,4) stops the part a cell short.
        Game.Drag(Game.At("m_movableParts_2"), cell(3, 4));
        // Rows count downward, so the part stops at row 3 after being dragged toward row 4.
        Assert.Equal(new Point(3, 3), Game.Get<mg102_movableParts>("m_movableParts_2").currentPos);
        // Three of the four light parts reach the receiver so far; part 2 is not yet in line.
        Assert.Equal(3, Game.Get<mg102_movableParts>("m_movableParts_0").counter);
        Game.Drag(Game.At("m_movableParts_2"), cell(5, 3));
        Game.Do("seconds 3");
        Completed("102_mg_microcircuit", "102_storage_room");
        Assert.True(Tools.Have("102_microscheme"));
        Assert.False(Game.ZoneVisible("102_storage_room/m_zoneZoomMicroscope"));
    }

    [Fact]
    public void Fluids102()
    {
        Load("102_mg_fluids");
        Game.Apply("101_test_tube", "102_mg_fluids/m_zoneApplyTube");
        Game.Do("seconds 1");
        Assert.True(GameState.Has("102_mg_tubes_inserted"));
        Game.Do("click 102_mg_fluids/m_tube_cyan", "click 102_mg_fluids/m_zoneColbe", "seconds 1");
        Assert.True(Game.Shown("102_mg_fluids/m_reactAnims_0"));
        // A wrong tube resets the reaction: the combination starts again.
        Game.Do("click 102_mg_fluids/m_tube_yellow", "click 102_mg_fluids/m_zoneColbe", "seconds 1");
        Assert.False(Game.Shown("102_mg_fluids/m_reactAnims_0"));
        // The wrong tube also drops the selected tube.
        Assert.Null(mg102_tube.m_selected);
        foreach (string tube in new[] { "cyan", "red", "cyan", "red", "cyan", "yellow" })
            Game.Do("click 102_mg_fluids/m_tube_" + tube, "click 102_mg_fluids/m_zoneColbe", "seconds 1");
        Game.Do("seconds 5", "click 102_mg_fluids/m_zoneTakeDrug", "seconds 3", "click 102_mg_fluids/m_zoneTakeKey", "seconds 3");
        Completed("102_mg_fluids", "102_storage_room");
        Assert.False(Game.ZoneVisible("102_storage_room/m_portalMgFluids"));
    }

    [Fact]
    public void Slingshot105()
    {
        Open("105_shaft", "m_portalMgSlingshot", "105_mg_slingshot");
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Game.Apply("104_slingshot_gum", "105_mg_slingshot/m_zoneApplySlingshot");
        Game.Do("seconds 1");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.True(Game.Shown("105_mg_slingshot/m_angrySprite_5"));
        Assert.False(Game.Shown("105_mg_slingshot/m_angrySprite_6"));
        ShootUntilHidden("m_badChars", 6, "m_angrySprite_5");
        Assert.True(Game.Shown("105_mg_slingshot/m_heartz_2"));
        // Three good ones hit cost the three hearts, and the game starts again from its first counts.
        ShootUntilHidden("m_goodChars", 4, "m_heartz_2");
        ShootUntilHidden("m_goodChars", 4, "m_heartz_1");
        Assert.True(Game.Shown("105_mg_slingshot/m_angrySprite_6"));
        ShootUntilHidden("m_goodChars", 4, "m_angrySprite_6");
        Game.Do("seconds 1");
        Assert.True(Game.Shown("105_mg_slingshot/m_heartz_2"));
        Assert.True(Game.Shown("105_mg_slingshot/m_angrySprite_5"));
        // A release over a standing character fires too: the characters, hearts and faces take no mouse.
        Shoot("m_badChars", 6, true);
        ShootUntilHidden("m_badChars", 6, "m_angrySprite_0");
        Game.Do("seconds 2");
        Completed("105_mg_slingshot", "105_shaft");
        Assert.False(Game.ZoneVisible("105_shaft/m_portalMgSlingshot"));
    }

    // Aims at a character once they have changed and stood up (they stay till their next change): the shot lands opposite
    // the holder through the aiming point (512, 325), the holder's height counted 1.8 times less 250 (minigame_105_slingshot.holder).
    // Or releases the holder over the character.
    static void Shoot(string chars, int count, bool overIt = false)
    {
        var all = Enumerable.Range(0, count).Select(n => Game.Get<mg105_character>("105_mg_slingshot/" + chars + "_" + n)).ToArray();
        // Waits, at most 800 frames, for a character to start changing, then 0.7 seconds for it to
        // stand.
        for (int i = 0; i < 400 && !all.Any(c => c.isAnimate); i++)
            Game.Do("frames 2");
        Game.Do("seconds 0.7");
        // Throws if no character is visible after the wait.
        mg105_character target = all.First(c => c.charVisible);
        Vector3 at = target.transform.position;
        // Mirrors the target's x about 512 and maps its y by (900 - y) / 1.8. For example, a
        // target at (700, 450) aims the holder at (324, 250).
        Game.Drag(Game.At("105_mg_slingshot/m_zoneTake"), overIt ? Game.At("105_mg_slingshot/" + target.name) : new Vector2(1024f - at.x, (900f - at.y) / 1.8f));
        Game.Do("seconds 0.4");
        // The shot is made: the aim mark shown while the holder is pulled goes.
        Assert.False(Game.Shown("105_mg_slingshot/m_layerGunpoint_0"));
        Game.Do("seconds 0.6");
    }

    // A shot misses when its character ducks while it flies: shots until the smile or heart goes out.
    static void ShootUntilHidden(string chars, int count, string sprite)
    {
        // At most 12 shots. It stops early once the sprite has gone or the scene has closed after
        // a win.
        for (int i = 0; i < 12 && Scene.CurrentScene.name == "105_mg_slingshot" && Game.Shown("105_mg_slingshot/" + sprite); i++)
            Shoot(chars, count);
    }

    [Fact]
    public void Planets111()
    {
        Open("111_ufo_street", "m_portalMgPlanets", "111_mg_planets");
        Game.Apply("106_planets", "111_mg_planets/m_applyPlanets");
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Game.Apply("106_sun", "111_mg_planets/m_applySun");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        // The planets start at random places, lit at their own; each one dragged onto its own place swaps with the one there.
        var zones = Enumerable.Range(0, 8).Select(i => Game.Find("111_mg_planets/m_planetZones_" + i)).ToArray();
        var planets = Enumerable.Range(0, 8).Select(i => Game.Get<mg111_planet>("111_mg_planets/m_planets_" + i)).ToArray();
        Assert.Contains(planets, p => !p.lightOn);
        // Each planet's light is read as the loop reaches it, since an earlier swap may already
        // have lit it.
        for (int i = 0; i < 8; i++)
        {
            if (!planets[i].lightOn)
                Game.Drag(Game.At("111_mg_planets/m_planets_" + i), zones[i].transform.position);
            Game.Do("seconds 1");
        }
        Game.Do("seconds 3");
        Completed("111_mg_planets", "111_ufo_street");
    }

    [Fact]
    public void BottleGlows23()
    {
        Open("23_living_tree", "m_zone_zoom_stump", "23_mg_bottle_glows");
        Game.Do("click 23_mg_bottle_glows/m_zone_get_Clow_head_piece", "seconds 2");
        Assert.True(GameState.Has("23_take_clown_part"));
        Game.Apply("22_sleeping_benny", "23_mg_bottle_glows/m_zoneApplySleepingBenny");
        Assert.True(GameState.Has("23_show_sleeping_benny"));
        Game.Do("click 23_mg_bottle_glows/m_zonePushLeaf", "seconds 10");
        Game.Do("click 23_mg_bottle_glows/m_zone_web", "seconds 3");
        Game.Apply("22_bottle", "23_mg_bottle_glows/m_zone_bottle");
        // The cursor's glow drives the others away. The player comes at the glow nearest the bottle from the side that sends
        // it on, slowing it as it comes: round the bottle, over the mouth, then down into it.
        Vector2 mouth = Game.Find("23_mg_bottle_glows/enterence_trigger").transform.position;
        Bounds bottle = Game.Find("23_mg_bottle_glows/BottleTrigger").collider.bounds;
        Transform[] glows = Enumerable.Range(0, 8).Select(i => Game.Find("23_mg_bottle_glows/m_glows_" + i).transform).ToArray();
        Vector2[] seen = glows.Select(g => (Vector2)g.position).ToArray();
        bool InBottle(Vector3 p) => p.x >= bottle.min.x && p.x <= bottle.max.x && p.y >= bottle.min.y && p.y <= bottle.max.y;
        // At most 10800 frames; the loop ends once the bottle can be taken.
        for (int frame = 0; frame < 60 * 180 && !Game.ZoneVisible("23_mg_bottle_glows/m_zone_get_bottle"); frame++)
        {
            // The nearest glow to the mouth not yet inside the bottle's bounds; -1 when all are
            // in, and then the cursor is left where it is.
            int i = Enumerable.Range(0, 8).Where(g => !InBottle(glows[g].position))
                .OrderBy(g => ((Vector2)glows[g].position - mouth).magnitude).DefaultIfEmpty(-1).First();
            if (i >= 0)
            {
                Vector2 at = glows[i].position, to;
                float dx = at.x - mouth.x;
                // Below the mouth (plus 30): within 110 px sideways it is first sent 150 px out to
                // the side, otherwise straight up to 100 above the mouth. Above: it is sent across
                // over the mouth, then, within 15 px, down into it.
                if (at.y < mouth.y + 30f)
                    to = Mathf.Abs(dx) < 110f ? new Vector2(mouth.x + (dx < 0f ? -150f : 150f), at.y) : new Vector2(at.x, mouth.y + 100f);
                else
                    to = Mathf.Abs(dx) > 15f ? new Vector2(mouth.x, at.y) : mouth;
                // The glow is pulled toward twice its offset from the target, capped at length
                // 100, less 60 times its movement over the last frame, which slows it as it comes.
                // For example, an offset of (300, 0) gives (100, 0). After moving 1 px right, the
                // push is (40, 0).
                Vector2 want = (to - at) * 2f, push = want * Mathf.Min(1f, 100f / want.magnitude) - (at - seen[i]) * 60f;
                // The cursor's glow drives glows away, so the cursor sits 60 px behind the glow,
                // opposite the push. A zero push leaves the cursor on the glow.
                Vector2 cursor = at - push.normalized * 60f;
                Host.MouseMove(new Vector2(Mathf.Clamp(cursor.x, 0f, 1024f), Mathf.Clamp(cursor.y, 0f, 768f)));
            }
            // Taken just before the frame runs, so the next pass measures one frame's movement.
            seen = glows.Select(g => (Vector2)g.position).ToArray();
            Game.Do("frames 1");
        }
        Game.Do("seconds 2", "click 23_mg_bottle_glows/m_zone_get_bottle", "seconds 3");
        Completed("23_mg_bottle_glows", "23_living_tree");
    }

    [Fact]
    public void Snake24()
    {
        Load("24_mg_snake");
        GameState.Remove("24_left_wall_opened");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        // Dragging a chain's end ball moves the chain, led by its other end, one cell per 68 px (in moves under 50 px).
        void Crawl(string ball, int cells)
        {
            Vector2 from = Game.At("24_mg_snake/" + ball);
            Host.MouseMove(from);
            Game.Do("frames 2");
            Host.MouseDown(0);
            // 2 × cells moves of 34 px give 68 px per cell, each move under 50 px.
            for (int i = 1; i <= 2 * cells; i++)
            {
                Game.Do("frames 1");
                Host.MouseMove(from + new Vector2(34f * i, 0f));
            }
            Game.Do("frames 1");
            Host.MouseUp(0);
            Game.Do("frames 2");
        }
        // Chain 2 leaves chain 1's row (led by its lower end), chain 1 goes right along it, chain 3 turns round the corner.
        Crawl("m_balls_3", 3);
        Crawl("m_balls_0", 7);
        Assert.False(GameState.Has("24_mg_snake_complete"));
        Assert.True(Game.Shown("m_balls_0/m_Light"));
        Crawl("m_balls_6", 3);
        Game.Do("seconds 2");
        Completed("24_mg_snake", "24_dreamworld_4");
        Assert.True(GameState.Has("24_left_wall_opened"));
        Assert.False(Game.ZoneVisible("24_dreamworld_4/m_portalMgSnake"));
    }

    [Fact]
    public void Mario28()
    {
        Game.Play();
        // Kept so the end can check the minigame leaves gravity as it found it.
        Vector3 gravity = Physics.gravity;
        GameState.Remove("28_mg_player_lives");
        Load("28_mg_mario");
        var player = Game.Get<mg28_player>("28_mg_mario/m_Player");
        // m_beasts_0 is the rat jumped below.
        Transform world = Game.Find("28_mg_mario/m_GameWorldConteyner").transform, rat = Game.Find("m_GameWorldConteyner/m_beasts_0").transform;
        // Running into the hole costs a life and puts the player and the world back at their start.
        Host.KeyDown(KeyCode.RightArrow);
        Game.Do("seconds 6");
        Host.KeyUp(KeyCode.RightArrow);
        Game.Do("seconds 3");
        Assert.False(Game.Shown("28_mg_mario/m_hearts_2"));
        // After the fall the player and the world are back at their start.
        Assert.Equal(300f, player.transform.position.x);
        Assert.Equal(0f, world.position.x);
        // Runs right, jumps the hole (1000..1080 in the world) and the rat as it comes, and waits while it runs ahead.
        float ratX = rat.localPosition.x;
        for (int i = 0; i < 2000 && !player.isWin; i++)
        {
            // ahead is the gap to the rat less 40. hole is the hole's start, moved with the world,
            // less 20. For example, world x -600 and player x 300 give hole = 1000 - 600 - 300 -
            // 20 = 80.
            float ahead = rat.position.x - player.transform.position.x - 40f, hole = 1000f + world.position.x - player.transform.position.x - 20f;
            // The rat is coming while its local x falls frame to frame.
            bool coming = rat.localPosition.x < ratX;
            ratX = rat.localPosition.x;
            // A rat close ahead but moving away is let run on by letting go of the key.
            if (ahead > 0f && ahead < 220f && !coming)
                Host.KeyUp(KeyCode.RightArrow);
            else if (!Input.GetKey(KeyCode.RightArrow))
                Host.KeyDown(KeyCode.RightArrow);
            // `&&` binds tighter than `||`: jump from the ground when the hole is 0..30 ahead, or
            // when the rat is coming within 220.
            if (player.isOnGround && (hole > 0f && hole < 30f || ahead > 0f && ahead < 220f && coming))
            {
                Host.KeyDown(KeyCode.UpArrow);
                // Up is held for 10 frames for the jump.
                Game.Do("frames 10");
                Host.KeyUp(KeyCode.UpArrow);
            }
            Game.Do("frames 1");
        }
        Host.KeyUp(KeyCode.RightArrow);
        // The first fall cost only the third heart.
        Assert.True(Game.Shown("28_mg_mario/m_hearts_1"));
        Game.Do("seconds 3");
        Completed("28_mg_mario", "28_game_machines");
        Assert.False(Game.Shown("28_game_machines/m_layerCashCover"));
        Assert.Equal(gravity, Physics.gravity);
    }

    [Fact]
    public void MarioGameOver28()
    {
        // The machine is on, as the wire put in at 28_zoom_plug leaves it (Levels28Tests plays that; cleared below).
        Game.Play();
        GameState.Set("28_wire_applied", true);
        GameState.Set("28_switch_on_monitor", true);
        GameState.Remove("28_mg_player_lives");
        Open("28_game_machines", "m_portalMgMario", "28_mg_mario");
        // Three lives, then the fourth fall into the hole ends the game.
        for (int fall = 1; fall <= 4; fall++)
        {
            Assert.Equal("28_mg_mario", Scene.CurrentScene.name);
            Host.KeyDown(KeyCode.RightArrow);
            Game.Do("seconds 6");
            Host.KeyUp(KeyCode.RightArrow);
            Game.Do("seconds 3");
        }
        Assert.Equal("28_game_machines", Scene.CurrentScene.name);
        Assert.False(GameState.Has("28_mg_mario_complete"));
        // Opened again after a game over, it starts afresh with all three hearts.
        Game.Do("click m_portalMgMario", "frames 10");
        Assert.Equal("28_mg_mario", Scene.CurrentScene.name);
        Assert.True(Game.Shown("28_mg_mario/m_hearts_2"));
        // Cleared so other tests start without the machine on.
        GameState.Remove("28_wire_applied");
        GameState.Remove("28_switch_on_monitor");
    }

    [Fact]
    public void Alchemy34()
    {
        Game.Play();
        foreach (string state in new[] { "34_blue_powder_applied", "34_green_powder_applied", "34_pink_powder_applied", "34_flintstone_applied", "34_open_grate", "34_grate_opening" })
            GameState.Set(state, true);
        Load("34_mg_alchemy");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.False(GameState.Has("34_yellow_dust_complete"));
        Game.Do("click 34_mg_alchemy/m_valves_2", "seconds 4", "click 34_mg_alchemy/m_valves_3", "seconds 4", "click 34_mg_alchemy/m_valves_5", "seconds 4");
        Assert.True(GameState.Has("34_yellow_dust_complete"));
        Assert.True(GameState.Has("34_blue_dust_complete"));
        Assert.True(GameState.Has("34_pink_dust_complete"));
        // Blue and yellow make green in the central flask, which is poured on the green powder.
        Game.Do("click 34_mg_alchemy/m_valves_0", "seconds 2");
        Assert.Equal(Scene_34_mg_alchemy.ColbStateColor.blue, ((Scene_34_mg_alchemy)Scene.CurrentScene).centrColbFluidColor);
        Game.Do("click 34_mg_alchemy/m_valves_4", "seconds 2", "click 34_mg_alchemy/m_valves_7", "seconds 8");
        Assert.True(GameState.Has("34_green_dust_complete"));
        Assert.True(Tools.Have("34_acid"));
        Completed("34_mg_alchemy", "34_alchemy_room");
        Assert.False(Game.ZoneVisible("34_alchemy_room/m_portalMgAlchemy"));
    }

    [Fact]
    public void Vertex111()
    {
        // The scene's 15 items start with crossing wires; dragged to the places its skip gives them, no wire crosses.
        Load("111_mg_vertex");
        Assert.True(Game.Shown("button_skip"));
        Assert.Equal(Color.red, Game.Get<Sprite>("111_mg_vertex/Wires/wire0").color);
        // x,y pairs: item i goes to (solved[2i], solved[2i+1]). For example, item 0 goes to (499,
        // 500).
        int[] solved = { 499, 500, 383, 395, 549, 312, 158, 249, 549, 496, 679, 415, 850, 637, 404, 555, 365, 453, 823, 321, 865, 242, 772, 396, 706, 540, 262, 371, 175, 636 };
        for (int i = 0; i < 15; i++)
        {
            Game.Drag(Game.At("111_mg_vertex/Items/item" + i), new Vector2(solved[2 * i], solved[2 * i + 1]));
            Game.Do("seconds 0.5");
        }
        Game.Do("seconds 2");
        Completed("111_mg_vertex", "111_ufo_street");
        Assert.False(Game.ZoneVisible("111_ufo_street/m_portalMgVertex"));
    }
}

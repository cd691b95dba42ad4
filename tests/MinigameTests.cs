using System.Linq;
using UnityEngine;
using Xunit;

public class MinigameTests
{
    // The inventory shows a few slots: the tools other tests left in it are used up first, so the one dragged is shown.
    static void Drag(string tool, string zone, int pieces = 0)
    {
        foreach (Tool other in Tools.GetAllAlive().Where(t => t.name != tool))
            other.state = 0;
        for (int i = 1; i <= pieces; i++)
            Tools.Add(tool + "#" + i);
        if (pieces == 0 && !Tools.HaveAlive(tool))
            Tools.Add(tool);
        InventoryPanel.Reload(true);
        Game.Do("frames 30", "drag tool_" + tool + " " + zone);
    }

    static void DragTo(string name, Vector2 to)
    {
        Vector2 from = Host.ScreenPointOf(Game.Find(name));
        Host.MouseMove(from);
        Game.Do("frames 2");
        Host.MouseDown(0);
        for (int step = 1; step <= 10; step++)
        {
            Game.Do("frames 1");
            Host.MouseMove(Vector2.Lerp(from, to, step / 10f));
        }
        Game.Do("frames 2");
        Host.MouseUp(0);
        Game.Do("frames 2");
    }

    // A serialized value of the real scene that the placeholder leaves at its default.
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    static void Skip()
    {
        Game.Do("seconds 121", "click button_skip", "frames 10", "click m_btnYes", "seconds 4");
    }

    // The completion state is removed first, so that only the play sets it again.
    static void Load(string level)
    {
        Game.Play();
        GameState.Remove(level + "_complete");
        Game.Load(level);
    }

    static void Completed(string level, string location)
    {
        Assert.True(GameState.Has(level + "_complete"));
        Assert.Equal(location, Scene.CurrentScene.name);
    }

    [Fact]
    public void Rotations04()
    {
        Load("04_mg_rotations");
        Drag("03_medals", "04_mg_rotations/m_zoneApplyMedals", 4);
        Game.Do("seconds 1");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.True(Game.Shown("04_mg_rotations/m_caps_0"));
        Game.Do("click m_caps_0", "click m_caps_1", "click m_caps_2");
        Assert.False(GameState.Has("04_mg_rotations_complete"));
        Game.Do("click m_caps_3", "seconds 4");
        Completed("04_mg_rotations", "04_crypt_street");
    }

    [Fact]
    public void Advertising07()
    {
        Load("07_mg_advertising");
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
    }

    [Fact]
    public void Wheels07()
    {
        Load("07_mg_wheels");
        Drag("06_ring", "07_mg_wheels/m_zoneApplyGears", 2);
        Game.Do("seconds 1");
        Assert.True(GameState.Has("07_gears_solved"));
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
    }

    [Fact]
    public void Oscillograph101()
    {
        Load("101_mg_oscillograph");
        Drag("102_microscheme", "101_mg_oscillograph/m_zone_apply_chip");
        Game.Do("seconds 2");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.True(Game.Shown("101_mg_oscillograph/m_chip"));
        var slider = Game.Get<mg101_slider>("101_mg_oscillograph/m_sliders_0");
        Vector3 knob = Game.Find("m_sliders_0/m_sliderSprite").transform.position;
        DragTo("m_sliders_0/m_sliderSprite", new Vector2(slider.transform.position.x, knob.y));
        Assert.Equal(0.5f, slider.Value, 2);
        Game.Do("click 101_mg_oscillograph/m_rightYellow", "frames 10");
        Assert.True(Game.Shown("101_mg_oscillograph/m_emblemParts_0"));
        Game.Do("seconds 3");
        Assert.False(Game.Shown("101_mg_oscillograph/m_emblemParts_0"));
    }

    [Fact]
    public void Magnets103()
    {
        Load("103_mg_magnets");
        Drag("104_magnet", "103_mg_magnets/m_zoneApplyMagnet");
        Game.Do("frames 5");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.True(Game.Shown("103_mg_magnets/m_magnetsNeedToHide_0"));
        Transform ball = Game.Find("103_mg_magnets/m_ball").transform, trigger = Game.Find("m_ball/m_winTrigger").transform;
        trigger.parent = ball.parent;
        trigger.position = ball.position + new Vector3(0f, 300f, 0f);
        Game.Do("frames 2");
        trigger.position = ball.position;
        trigger.GetComponent<Collider>().isTrigger = true;
        Game.Do("seconds 5");
        Completed("103_mg_magnets", "103_dreamworld");
    }

    [Fact]
    public void Figures16()
    {
        Load("16_mg_figures");
        Game.Do("click 16_mg_figures/m_motherZone", "seconds 2");
        Assert.True(GameState.Has("16_paper_mother_taked"));
        Assert.True(Tools.HaveAlive("16_paper_mother"));
        Game.Do("click 16_mg_figures/m_DiaryPageZone", "seconds 1", "click postcard_chapter_04", "seconds 3");
        Assert.True(GameState.Has("16_figures_take_diary_page"));
        Assert.Contains("chapter_04", Profiles.current.journal.pages);
    }

    [Fact]
    public void Trafaret19()
    {
        Load("19_mg_trafaret");
        Drag("19_mask", "19_mg_trafaret/m_zonePapper");
        Assert.False(GameState.Has("19_apply_mask"));
        Drag("19_paper_sheet", "19_mg_trafaret/m_zonePapper");
        Drag("19_mask", "19_mg_trafaret/m_zoneTrafaret");
        Game.Do("seconds 1");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        DragTo("19_mg_trafaret/m_trafaret", new Vector2(500f, 300f));
        Assert.False(GameState.Has("19_rebus_solve"));
        DragTo("19_mg_trafaret/m_trafaret", new Vector2(590f, 350f));
        Assert.True(GameState.Has("19_rebus_solve"));
        Assert.True(Game.Shown("19_mg_trafaret/m_lights_0"));
    }

    [Fact]
    public void Bells08()
    {
        Load("08_mg_bells");
        Game.Do("click 08_mg_bells/m_zoneTakeGardenShears", "seconds 2");
        Assert.True(Tools.HaveAlive("08_garden_shears"));
        Drag("08_piano_key", "08_mg_bells/m_zoneApplyPianoKey");
        Game.Do("frames 5");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        var mark = Game.Get<mg08_marks>("08_mg_bells/s_marks_0");
        Game.Do("click 08_mg_bells/ar_KeyBoard_0");
        Assert.False(Game.Shown("08_mg_bells/m_lamps_0"));
        for (int i = 0; i < 1200 && !(mark.pos.x > 430f && mark.pos.x < 600f); i++)
            Game.Do("frames 1");
        Game.Do("click 08_mg_bells/ar_KeyBoard_0");
        Assert.True(Game.Shown("08_mg_bells/m_lamps_0"));
    }

    [Fact]
    public void Labirinth15()
    {
        Load("15_mg_labirinth");
        // Its Awake shows every child Sprite after 0.6 s, the scene's fade and input blocker too (Minigame_15_Labirinth.cs:63).
        Game.Do("seconds 1");
        Game.Find("15_mg_labirinth/fade").GetComponent<Sprite>().Hide();
        Game.Find("15_mg_labirinth/input_blocker").GetComponent<Sprite>().Hide();
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Drag("14_octopus", "15_mg_labirinth/m_zone_apply_octopus", 2);
        Game.Do("seconds 2");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
    }

    [Fact]
    public void Towers24()
    {
        Load("24_mg_towers");
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Drag("25_idol_sign", "24_mg_towers/m_zoneApplyIdolSign");
        Game.Do("seconds 2");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
    }

    [Fact]
    public void Dynamite25()
    {
        Load("25_mg_dynamite");
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Drag("24_dynamite", "25_mg_dynamite/m_zoneApplyDynamite");
        Game.Do("seconds 2");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
    }

    [Fact]
    public void Microcircuit102()
    {
        Load("102_mg_microcircuit");
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Drag("101_broken_microscheme", "102_mg_microcircuit/m_zoneApplyBrokenChip");
        Game.Do("seconds 2");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
    }

    [Fact]
    public void Fluids102()
    {
        Load("102_mg_fluids");
        Drag("101_test_tube", "102_mg_fluids/m_zoneApplyTube", 3);
        Game.Do("seconds 2");
        Assert.True(GameState.Has("102_mg_tubes_inserted"));
        Game.Do("click 102_mg_fluids/m_tube_red", "click 102_mg_fluids/m_zoneColbe", "seconds 2");
        Assert.Null(mg102_tube.m_selected);
        SetField(Game.Get<mg102_tube>("102_mg_fluids/m_tube_cyan"), "m_index", 0);
        for (int i = 0; i < 6; i++)
            Game.Do("click 102_mg_fluids/m_tube_cyan", "click 102_mg_fluids/m_zoneColbe", "seconds 1");
        Game.Do("seconds 5", "click 102_mg_fluids/m_zoneTakeDrug", "seconds 3", "click 102_mg_fluids/m_zoneTakeKey", "seconds 3");
        Completed("102_mg_fluids", "102_storage_room");
    }

    [Fact]
    public void Slingshot105()
    {
        Load("105_mg_slingshot");
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Drag("104_slingshot_gum", "105_mg_slingshot/m_zoneApplySlingshot");
        Game.Do("seconds 2");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.True(Game.Shown("105_mg_slingshot/m_angrySprite_5"));
        Assert.False(Game.Shown("105_mg_slingshot/m_angrySprite_6"));
    }

    [Fact]
    public void Planets111()
    {
        Load("111_mg_planets");
        Drag("106_planets", "111_mg_planets/m_applyPlanets", 3);
        Assert.False(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Drag("106_sun", "111_mg_planets/m_applySun");
        Game.Do("seconds 1");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        // The zones' indexes and places and the planets' indexes of the real scene; the planets stand at their places.
        var zones = Enumerable.Range(0, 8).Select(i => Game.Get<mg111_zone>("111_mg_planets/m_planetZones_" + i)).ToArray();
        var planets = Enumerable.Range(0, 8).Select(i => Game.Get<mg111_planet>("111_mg_planets/m_planets_" + i)).ToArray();
        for (int i = 0; i < 8; i++)
        {
            SetField(zones[i], "m_index", i);
            SetField(zones[i], "m_posForPlanet", (Vector2)zones[i].transform.position);
            SetField(planets[i], "m_index", i);
            SetField(planets[i], "m_winPos", new Vector3(zones[i].transform.position.x, zones[i].transform.position.y, -100f));
        }
        foreach (mg111_planet planet in planets)
        {
            planet.transform.position = new Vector3(zones[planet.placeIndex].posForPlanet.x, zones[planet.placeIndex].posForPlanet.y, -100f);
            foreach (Transform part in planet.transform)
                part.localPosition = new Vector3(0f, 0f, 1f);
        }
        for (int i = 0; i < 8; i++)
        {
            if (planets[i].placeIndex != i)
                DragTo("111_mg_planets/m_planets_" + i, zones[i].transform.position);
            Game.Do("seconds 1");
        }
        Game.Do("seconds 3");
        Completed("111_mg_planets", "111_ufo_street");
    }

    [Fact]
    public void BottleGlows23()
    {
        Load("23_mg_bottle_glows");
        Game.Do("click 23_mg_bottle_glows/m_zone_get_Clow_head_piece", "seconds 2");
        Assert.True(GameState.Has("23_take_clown_part"));
        Drag("22_sleeping_benny", "23_mg_bottle_glows/m_zoneApplySleepingBenny");
        Game.Do("seconds 1");
        Assert.True(GameState.Has("23_show_sleeping_benny"));
        Game.Do("click 23_mg_bottle_glows/m_zonePushLeaf", "seconds 10");
        Game.Do("click 23_mg_bottle_glows/m_zone_web", "seconds 3");
        Drag("22_bottle", "23_mg_bottle_glows/m_zone_bottle");
        Game.Do("seconds 1");
        // The bottle's inside, a trigger of the real scene, here over the whole placeholder.
        var bottle = new GameObject("BottleTrigger") { layer = 2 };
        bottle.transform.parent = Game.Find("23_mg_bottle_glows").transform;
        bottle.transform.position = new Vector3(512f, 384f, -100f);
        var inside = bottle.AddComponent<BoxCollider>();
        inside.size = new Vector3(1e6f, 1e6f, 1e6f);
        inside.isTrigger = true;
        Game.Do("seconds 1");
        Game.Do("click 23_mg_bottle_glows/m_zone_get_bottle", "seconds 3");
        Completed("23_mg_bottle_glows", "23_living_tree");
    }

    [Fact]
    public void Snake24()
    {
        Load("24_mg_snake");
        // Its balls sit outside m_field's rectangle (mg24_ball.cs:110): not solvable here, skipped instead.
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Skip();
        Completed("24_mg_snake", "24_dreamworld_4");
    }

    [Fact]
    public void Mario28()
    {
        // The placeholder has no ground: the player walks right, falls and loses a life, and the level is reset.
        Load("28_mg_mario");
        Transform player = Game.Find("28_mg_mario/m_Player").transform;
        Host.KeyDown(KeyCode.RightArrow);
        Game.Do("seconds 0.3");
        float x = player.position.x;
        Game.Do("seconds 0.3");
        Assert.True(player.position.x > x);
        Game.Do("seconds 2");
        Host.KeyUp(KeyCode.RightArrow);
        Game.Do("frames 2");
        Assert.False(Game.Shown("28_mg_mario/m_hearts_2"));
        Assert.False(GameState.Has("28_mg_mario_complete"));
    }

    [Fact]
    public void Alchemy34()
    {
        Game.Play();
        foreach (string state in new[] { "34_blue_powder_applied", "34_green_powder_applied", "34_pink_powder_applied", "34_flintstone_applied" })
            GameState.Set(state, true);
        Load("34_mg_alchemy");
        Assert.True(((MinigameScene)Scene.CurrentScene).readyToPlay);
        Assert.False(GameState.Has("34_yellow_dust_complete"));
        Game.Do("click 34_mg_alchemy/m_valves_2", "seconds 4", "click 34_mg_alchemy/m_valves_3", "seconds 4", "click 34_mg_alchemy/m_valves_5", "seconds 4");
        Assert.True(GameState.Has("34_yellow_dust_complete"));
        Assert.True(GameState.Has("34_blue_dust_complete"));
        Assert.True(GameState.Has("34_pink_dust_complete"));
    }

    [Fact]
    public void Vertex111()
    {
        // Its code never shows the minigame panel itself; playing needs the frame's and wires' scene geometry, and
        // its skip moves 17 items (Items/item0..16, which Start looks up) to 15 coordinates (Game31_Vertex.cs:312).
        Load("111_mg_vertex");
        Assert.True(Game.Shown("button_skip"));
        Assert.False(Game.Shown("item_slot1"));
    }
}

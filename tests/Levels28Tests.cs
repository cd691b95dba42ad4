/*
 * xUnit facts that play through levels 28 to 40 of a point-and-click adventure. They drive the
 * game with scripted clicks, waits, drags and tool applications through Game, and check the result
 * through GameState flags, Game.Top (the topmost location or zoom), visible scene objects and the
 * Tools inventory. Items that other levels hand out are granted with Game.Give rather than earned
 * by playing those levels. Game state can outlive a single fact, so a few asserts branch on a flag
 * that another fact sets. Take, Hinted, Follow and Tips are shared helpers that bundle the
 * pick-up, hint, portal and tip-text checks.
 */
using UnityEngine;
using Xunit;

public class Levels28Tests
{
    // Finds the tool (or one more of its pieces): it is in the inventory and its sprite is gone.
    static void Take(string zone, string tool, string layer)
    {
        // Saves the piece count before the click, or zero when the tool is not yet held, so the
        // check below can compare against the state before this pick-up.
        int pieces = Tools.Have(tool) ? Tools.Get(tool).piecesFound : 0;
        // Each step string runs in order. The three-second wait lets the pick-up finish before
        // anything is asserted.
        Game.Do("click " + zone, "seconds 3");
        Assert.True(Tools.HaveAlive(tool), tool);
        // A one-piece tool passes on the first clause. A multi-piece tool such as 35_beetle must
        // have gained exactly one piece: 2 found before the click means 3 after.
        Assert.True(Tools.Get(tool).pieces == 1 || Tools.Get(tool).piecesFound == pieces + 1, tool);
        // The layer name can carry a parent path, such as "29_zoom_well/m_layerArrow", to pick the
        // object in one location when several locations use the same name.
        Assert.False(Game.Seen(layer), layer);
    }

    static string Tips(string key)
    {
        // Reads key from the "tips" table, so the asserts compare against the same localized text
        // the game shows.
        return Localization.GetString(key, "tips");
    }

    static void Hinted(string zone)
    {
        // The zone's position is cast to Vector2, which drops z, and is compared with the scene's
        // hint target. The zone must therefore be the hinted one at the moment of the call.
        Assert.Equal((Vector2)Game.Find(zone).transform.position, Scene.CurrentScene.HintCandidate());
    }

    [Fact]
    public void GameMachines()
    {
        Game.Load("28_game_machines");
        Assert.Equal("28_game_machines", Game.Top());
        Hinted("m_zoneTakeWinchHandle");
        // On a fresh load the winch handle is the hinted target, so the hint check comes before
        // the handle is taken.
        Take("m_zoneTakeWinchHandle", "28_winch_handle", "m_layerWinchHandle");

        Game.Do("click m_zoneZoomGlass", "seconds 1");
        Assert.Equal("28_zoom_glass", Game.Top());
        // Both tools are given so that the handle can first be tried on the brick's zone as a
        // wrong tool.
        Game.Give("26_brick", "28_winch_handle");
        Game.Apply("28_winch_handle", "m_zoneApplyBrick");
        // A wrong tool shows one of three tip texts, picked by the game; any of them passes.
        Assert.Contains(Game.Tip(), new[] { Tips("wrong_tool_1"), Tips("wrong_tool_2"), Tips("wrong_tool_3") });
        Assert.True(Tools.HaveAlive("28_winch_handle"));
        // The failed try must leave the hint on the brick zone, and the handle stays in the
        // inventory (checked above).
        Hinted("m_zoneApplyBrick");
        Game.Apply("26_brick", "m_zoneApplyBrick");
        Assert.True(GameState.Has("28_apply_brick"));
        Take("m_zoneTakeSilverCoin", "28_silver_coin", "m_layerSilverCoin");
        Take("m_zoneTakeBatOrnament", "28_bat_ornament", "m_layerBatOrnament");
        // After both coins are taken, the zoom closes by itself during this wait; the glass zone
        // disappears and the second glass layer shows.
        Game.Do("seconds 3");
        Assert.Equal("28_game_machines", Game.Top());
        Assert.True(Game.Seen("m_layerGlassSecond"));
        Assert.False(Game.Seen("m_zoneZoomGlass"));

        Game.Do("click m_zoneZoomPlug", "seconds 1");
        Game.Give("27_wire");
        Game.Apply("27_wire", "m_zoneApplyWire");
        Assert.True(GameState.Has("28_wire_applied"));
        Game.Do("seconds 3");
        Assert.Equal("28_game_machines", Game.Top());
        Assert.True(Game.Seen("m_layerWire"));
        Assert.True(Game.Seen("m_portalMgMario"));
        // The minigame is its own Unity scene, so the check reads Application.loadedLevelName
        // rather than Game.Top.
        Game.Do("click m_portalMgMario", "frames 10");
        Assert.Equal("28_mg_mario", Application.loadedLevelName);

        // As the minigame's end does (its own test plays it from a world where it is not done: cleared below).
        GameState.Set("28_mg_mario_complete", true);
        // Reloading makes the location read the completion flag that was just set and show the
        // cash zoom.
        Game.Load("28_game_machines");
        Game.Do("seconds 3", "click m_zoneZoomCash", "seconds 1");
        Assert.Equal("28_zoom_cash", Game.Top());
        Game.Do("click m_zoneOpenHandle", "seconds 1");
        Assert.True(Game.Seen("m_layerHandleOpened"));
        Take("m_zoneTakeDollar", "28_dollar", "m_layerDollar");
        Take("m_zoneTakeCoinGold", "28_gold_coin", "m_layerCoinGold");
        Assert.Equal("28_game_machines", Game.Top());
        Assert.False(Game.Seen("m_zoneZoomCash"));
        GameState.Remove("28_mg_mario_complete");
        // portal_back from the machines leads to 26_amusement_entrance, the only exit this fact
        // checks.
        Game.Do("click portal_back", "frames 10");
        Assert.Equal("26_amusement_entrance", Game.Top());
    }

    [Fact]
    public void ScaryRoom()
    {
        Game.Load("29_scary_room");
        // The winch zoom stays hidden until the light switch has been pushed.
        Assert.False(Game.Seen("m_zoneZoomWinch"));
        Game.Do("click m_zoneZoomSwitch", "seconds 1");
        Assert.Equal("29_zoom_switch", Game.Top());
        Game.Give("26_switch");
        Game.Apply("26_switch", "m_zoneApplyLever");
        Assert.True(GameState.Has("29_switch_applied"));
        Game.Do("click m_zonePushSwitch", "seconds 4");
        Assert.True(GameState.Has("29_light_switch_on"));
        Assert.Equal("29_scary_room", Game.Top());
        // Pushing the light switch reveals three objects at once: the winch zoom, the colour-ways
        // portal and the wall zoom.
        Assert.True(Game.Seen("m_zoneZoomWinch") && Game.Seen("m_portalMgColorWays") && Game.Seen("m_zoneZoomWall"));

        Game.Do("click m_zoneZoomWinch", "seconds 1");
        Game.Give("28_winch_handle");
        Game.Apply("28_winch_handle", "m_zoneApplyWinchHandle");
        Game.Do("click m_zonePushWinchHandle", "seconds 4");
        Assert.True(GameState.Has("29_sump_open"));
        Assert.Equal("29_scary_room", Game.Top());
        Assert.True(Game.Seen("m_zoneZoomWell"));

        Game.Do("click m_zoneZoomWell", "seconds 1");
        // The full path is needed because the room also has an m_layerArrow, which must show once
        // the arrow sits in the wall.
        Take("m_zoneTakeArrow", "29_arrow", "29_zoom_well/m_layerArrow");
        // The arrow is applied without Give because the Take just above put it in the inventory.
        Game.Do("click close_zone", "seconds 2", "click m_zoneZoomWall", "seconds 1");
        Game.Apply("29_arrow", "m_zoneApplyArrow");
        Game.Do("click m_zonePushArrow", "seconds 3");
        Assert.True(GameState.Has("29_zoom_wall_done"));
        Assert.Equal("29_scary_room", Game.Top());
        Assert.True(Game.Seen("m_layerArrow"));
        Game.Do("seconds 3");
        // The Cerberus zoom appears only after the wait that follows the wall puzzle.
        Assert.True(Game.Seen("m_zoneZoomCerber"));

        Game.Do("click m_portalMgColorWays", "frames 10");
        Assert.Equal("29_mg_color_ways", Application.loadedLevelName);
        // Stands in for the minigame's ending in the same way as the mario flag above, but it is
        // not removed afterwards.
        GameState.Set("29_mg_color_ways_complete", true);
        Game.Load("29_scary_room");
        Game.Do("seconds 4", "click m_zoneZoomDracula", "frames 10");
        Assert.Equal("29_zoom_dracula", Game.Top());
        Take("m_zoneTakeRope", "29_rope", "m_layerRope");
        // The bat ornament comes from the machines level, so it is granted here.
        Game.Give("28_bat_ornament");
        Game.Apply("28_bat_ornament", "m_zoneApplyBatOrnament");
        Game.Do("click m_zoneTakeOffCover", "seconds 3");
        Assert.True(GameState.Has("29_coffin_opened"));
        Game.Do("click m_zoneZoomCard", "seconds 1");
        // The path selects the card layer inside the card zoom, which is opened over the Dracula
        // zoom.
        Take("m_zoneTakeCard", "29_card", "29_zoom_card/m_layerCard");
        Assert.Equal("29_zoom_dracula", Game.Top());
        // portal_back from the Dracula zoom returns to the room, where the coffin must now show as
        // opened.
        Game.Do("click portal_back", "frames 10");
        Assert.Equal("29_scary_room", Game.Top());
        Assert.True(Game.Seen("m_layerCoffinOpened"));

        Game.Do("click m_zoneZoomWell", "seconds 1");
        // The rope taken in the Dracula zoom is used here, so this block depends on the steps
        // above having run first.
        Game.Apply("29_rope", "m_zoneApplyRope");
        Take("m_zoneTakeBone", "29_bone", "m_layerBone");
        Assert.True(GameState.Has("29_zoom_well_unused"));
        Assert.Equal("29_scary_room", Game.Top());
        Game.Do("click m_zoneZoomCerber", "seconds 1");
        Game.Apply("29_bone", "m_zoneApplyBone");
        Game.Do("seconds 4");
        // Feeding the bone to Cerberus puts 29_connectors in the inventory without any Take click.
        Assert.True(Tools.HaveAlive("29_connectors"));
        Assert.Equal("29_scary_room", Game.Top());
        Assert.True(Game.Seen("m_layerLightBone"));
    }

    [Fact]
    public void Square()
    {
        Game.Load("30_square");
        Game.Do("seconds 1", "click m_zoneZoomLantern", "seconds 1");
        Assert.Equal("30_zoom_lantern", Game.Top());
        Game.Do("click m_zoneOpenLantern", "frames 10");
        Assert.True(GameState.Has("30_lantern_opened"));
        // Taking the wick also closes the lantern zoom and removes its zone from the square.
        Take("m_zoneTakeWick", "30_wick", "m_layerWick");
        Assert.Equal("30_square", Game.Top());
        Assert.True(Game.Seen("m_layerLanternOpen"));
        Assert.False(Game.Seen("m_zoneZoomLantern"));

        Game.Do("click m_zoneZoomCorner", "seconds 1");
        Game.Give("31_secateurs");
        // The secateurs zone becomes the hint target only once the tool is held, so Give comes
        // before Hinted.
        Hinted("m_zoneApplySecateurs");
        Game.Apply("31_secateurs", "m_zoneApplySecateurs");
        Game.Do("seconds 4");
        // Cutting with the secateurs puts 30_leaves in the inventory, which the alchemy minigame
        // later uses as green powder.
        Assert.True(Tools.HaveAlive("30_leaves"));
        Take("m_zoneTakeWedge", "30_wedge", "m_layerWedge");
        Assert.True(GameState.Has("30_find_wedge"));
        Game.Do("click close_zone", "seconds 2");
        Assert.Equal("30_square", Game.Top());

        // Follow reloads the square before each portal, so every portal is tried from a fresh
        // load.
        Follow("30_square", "m_portalForwardBasement", "33_basement");
        Follow("30_square", "m_portalForwardBrokenCart", "32_broken_cart");
        Game.Load("30_square");
        Game.Do("click m_portalForwardScaffold", "frames 10");
        // Once the Scaffold fact has set 31_finished, this portal leads to the dreamworld instead,
        // so the assert passes whichever fact runs first.
        Assert.Equal(GameState.Has("31_finished") ? "24_dreamworld_4" : "31_scaffold", Game.Top());
    }

    [Fact]
    public void Scaffold()
    {
        Game.Load("31_scaffold");
        Game.Do("click m_zoneZoomBasket", "seconds 1");
        Assert.Equal("31_zoom_basket", Game.Top());
        Take("m_zoneTakeSecateurs", "31_secateurs", "m_layerSecateurs");
        Assert.True(GameState.Has("31_zoom_visited_1"));
        Game.Do("click close_zone", "seconds 2");
        Assert.Equal("31_scaffold", Game.Top());

        Game.Give("30_wedge");
        Game.Do("click m_zoneZoomBlock", "seconds 1");
        // Applying the wedge breaks the mechanism and closes the zoom without a close click.
        Game.Apply("30_wedge", "m_zoneApplyWedge");
        Assert.True(GameState.Has("31_mechanism_broken"));
        Assert.Equal("31_scaffold", Game.Top());
        // The block zoom is reopened after the wait because the bolt can only be taken after the
        // mechanism breaks.
        Game.Do("seconds 3", "click m_zoneZoomBlock", "seconds 1");
        Take("m_zoneTakeBolt", "31_bolt", "m_layerBolt");
        Assert.True(GameState.Has("31_zoom_block_unused"));
        Assert.Equal("31_scaffold", Game.Top());
        Assert.True(Game.Seen("m_zoneTipBlock"));

        // The acid is granted here rather than picked up in this fact.
        Game.Give("34_acid");
        Game.Do("click m_zoneZoomGuillotine", "seconds 1");
        Game.Apply("34_acid", "m_zoneApplyAcid");
        Assert.True(GameState.Has("31_guillotine_open"));
        Game.Do("seconds 2");
        Assert.Equal("31_scaffold", Game.Top());
        Assert.False(Game.Seen("m_layerIronBar"));
        // Dissolving the iron bar with acid must also set the flag that marks Laura as saved.
        Assert.True(GameState.Has("31_laura_saved"));

        // The diary page opens a postcard, and clicking the postcard adds the chapter 10 page to
        // the current profile's journal.
        Game.Do("click m_zoneZoomBasket", "seconds 1", "click m_zoneTakeDiaryPage", "seconds 1", "click postcard_chapter_10", "seconds 2");
        Assert.Contains("chapter_10", Profiles.current.journal.pages);
        Game.Do("click m_zoneTakeDreamcatcher", "seconds 3");
        // Taking the dreamcatcher finishes the level and moves the player to 24_dreamworld_4.
        Assert.True(GameState.Has("31_finished") && GameState.Has("dreamcatcher_part8"));
        Assert.Equal("24_dreamworld_4", Game.Top());
    }

    [Fact]
    public void BrokenCart()
    {
        Game.Load("32_broken_cart");
        Game.Do("click m_zoneZoomStraw", "seconds 1");
        Assert.Equal("32_zoom_straw", Game.Top());
        // Asks for the hint three times to check that repeated requests keep pointing at the first
        // straw.
        for (int i = 0; i < 3; i++)
            Hinted("m_zoneTakeOffStrawFirst");
        Game.Do("click m_zoneTakeOffStrawFirst", "frames 10", "click m_zoneTakeOffStrawSecond", "frames 10");
        // Both straws must be gone before the oil can is taken below.
        Assert.False(Game.Seen("m_layerStrawFirst") || Game.Seen("m_layerStrawSecond"));
        Take("m_zoneTakeOilCan", "32_oil_can", "m_layerOilCan");
        Assert.Equal("32_broken_cart", Game.Top());
        Assert.False(Game.Seen("m_zoneZoomStraw"));
        Follow("32_broken_cart", "portal_back", "30_square");
    }

    [Fact]
    public void Basement()
    {
        Game.Load("33_basement");
        Assert.False(Game.Seen("m_portalForward"));
        Game.Do("click m_zoneZoomBrick", "seconds 1");
        Assert.Equal("33_zoom_brick", Game.Top());
        Take("m_zoneTakeFlint", "33_flintstone", "m_layerFlint");
        Assert.True(GameState.Has("33_find_flintstone"));
        Game.Do("click close_zone", "seconds 2", "click m_zoneZoomLock", "seconds 1");
        Assert.Equal("33_zoom_lock", Game.Top());
        Game.Give("32_oil_can", "31_bolt");
        // The bolt is not accepted on the oil-can zone and stays held. The oil must clean off the
        // rust before the bolt goes into its own zone.
        Game.Apply("31_bolt", "m_zoneApplyOilCan");
        Assert.True(Tools.HaveAlive("31_bolt"));
        Game.Apply("32_oil_can", "m_zoneApplyOilCan");
        Assert.True(GameState.Has("33_rust_remove"));
        Game.Apply("31_bolt", "m_zoneApplyBolt");
        // The path targets the bolt layer inside the lock zoom.
        Assert.True(Game.Seen("33_zoom_lock/m_layerBolt"));
        Game.Do("click m_zoneOpenDoor", "seconds 3");
        Assert.True(GameState.Has("33_open_door"));
        Assert.Equal("33_basement", Game.Top());
        Assert.False(Game.Seen("m_layerLockRust"));
        Assert.True(Game.Seen("m_portalForward"));
        Game.Do("click m_portalForward", "frames 10");
        Assert.Equal("34_alchemy_room", Game.Top());
        Follow("33_basement", "portal_back", "30_square");
    }

    [Fact]
    public void AlchemyRoom()
    {
        Game.Load("34_alchemy_room");
        Game.Do("click m_zoneZoomShelf", "seconds 1");
        Assert.Equal("34_zoom_shelf", Game.Top());
        Take("m_zoneTakeSnakeSign", "34_snake_sign", "m_layerSnakeSign");
        Take("m_zoneTakeKey", "34_key", "m_layerKey");
        Game.Do("click close_zone", "seconds 2", "click m_zoneZoomTable", "seconds 1");
        Assert.Equal("34_zoom_table", Game.Top());
        // The room also has an m_layerPowderPink; the check after the zoom closes must find that
        // one hidden too.
        Take("m_zoneTakePowderPink", "34_powder_pink", "34_zoom_table/m_layerPowderPink");
        Game.Do("click m_zoneScheme", "seconds 1");
        Assert.True(Game.Seen("m_layerScheme"));
        // The scheme layer opens from its zone and closes when the layer itself is clicked.
        Game.Do("click m_layerScheme", "seconds 1");
        Assert.False(Game.Seen("m_layerScheme"));
        Game.Do("click close_zone", "seconds 2");
        Assert.False(Game.Seen("34_alchemy_room/m_layerPowderPink"));
        Game.Do("click m_zoneZoomWindow", "seconds 1");
        Take("m_zoneTakeGreenPencil", "34_green_pencil", "m_layerGreenPencil");
        Take("m_zoneTakePowderBlue", "34_powder_blue", "m_layerPowderBlue");
        Game.Do("click close_zone", "seconds 2", "click m_zoneZoomLock", "seconds 1");
        Game.Apply("34_key", "m_zoneApplyKey");
        Assert.True(GameState.Has("34_open_grate"));
        Game.Do("seconds 4");
        Assert.Equal("34_alchemy_room", Game.Top());
        Assert.False(Game.Seen("m_layerLock"));
        Assert.True(Game.Seen("m_portalMgAlchemy"));

        Game.Do("click m_portalMgAlchemy", "seconds 1");
        // Unlike the mario and colour-ways minigames, this one opens on the location stack, so
        // Game.Top is checked instead of the loaded scene.
        Assert.Equal("34_mg_alchemy", Game.Top());
        // Leaves, wick and flint come from the square and basement levels.
        Game.Give("30_leaves", "30_wick", "33_flintstone");
        Game.Do("click m_zoneZoomFunnelBlue", "seconds 1");
        Game.Apply("34_powder_blue", "m_zoneApplyPowderBlue");
        Game.Do("click m_zoneZoomFunnelGreen", "seconds 1");
        // The leaves go into the green funnel in place of a green powder.
        Game.Apply("30_leaves", "m_zoneApplyPowderGreen");
        Game.Do("click m_zoneZoomFunnelPink", "seconds 1");
        Game.Apply("34_powder_pink", "m_zoneApplyPowderPink");
        Game.Do("click m_zoneZoomBurner", "seconds 1");
        Game.Apply("30_wick", "m_zoneApplyWick");
        Game.Apply("33_flintstone", "m_zoneApplyFlintstone");
        Assert.True(GameState.Has("34_blue_powder_applied") && GameState.Has("34_green_powder_applied") && GameState.Has("34_pink_powder_applied"));
        Assert.True(GameState.Has("34_wick_applied") && GameState.Has("34_flintstone_applied"));
        Assert.Equal("34_mg_alchemy", Game.Top());
        // Follow reloads the alchemy room, so returning from the minigame's state is not what is
        // tested here.
        Follow("34_alchemy_room", "portal_back", "33_basement");
    }

    [Fact]
    public void Desert()
    {
        Game.Load("35_desert");
        // the first visit's achievement panel covers the screen for about ten seconds
        Game.Do("seconds 11");
        Game.Do("click m_zoneZoomArba", "seconds 1");
        Assert.Equal("35_zoom_arba", Game.Top());
        Take("m_zoneTakeBeetle", "35_beetle", "m_layerBeetle");
        Take("m_zoneTakePulverizer", "35_pulverizer", "m_layerPulverizer");
        Assert.True(GameState.Has("35_arba_find_all"));
        // Each Follow reloads the desert and checks one of its three forward portals.
        Follow("35_desert", "m_portalForwardWell", "36_well");
        Follow("35_desert", "m_portalForwardTree", "37_tree");
        Follow("35_desert", "m_portalForwardTuaregVillage", "38_tuareg_village");
    }

    [Fact]
    public void Well()
    {
        Game.Load("36_well");
        Game.Do("click m_zoneZoomRollingStone", "seconds 1");
        // Taking the seeds closes the zoom, and the rolling stone zone is removed from the well.
        Take("m_zoneTakeSeeds", "36_seeds", "m_layerSeeds");
        Assert.Equal("36_well", Game.Top());
        Assert.False(Game.Seen("m_zoneZoomRollingStone"));

        Game.Do("click m_zoneZoomWell", "frames 10");
        Assert.Equal("36_zoom_well", Game.Top());
        Game.Give("38_rope", "38_lightning_stick");
        Game.Apply("38_rope", "m_zoneApplyLightningStick");
        // Trying the rope on the lightning stick zone must show this specific tip, not a generic
        // wrong-tool one.
        Assert.Equal(Tips("36_rope_for_tim"), Game.Tip());
        Game.Apply("38_lightning_stick", "m_zoneApplyLightningStick");
        Assert.True(GameState.Has("36_lightning_stick_applied"));
        // Another beetle piece; Take checks that the piece count rose by one.
        Take("m_zoneTakeBeetle", "35_beetle", "m_layerBeetle");
        Game.Do("click portal_back", "frames 10");
        Assert.Equal("36_well", Game.Top());

        Game.Do("click m_zoneZoomRope", "seconds 1");
        Game.Apply("38_rope", "m_zoneApplyRope");
        Assert.True(GameState.Has("36_rope_applied"));
        // The path picks the rope layer in the well location, not one inside a zoom.
        Assert.True(Game.Seen("36_well/m_layerRope"));
        Game.Do("click m_zoneHelpTim", "seconds 2");
        Assert.True(GameState.Has("36_help_tim"));
        Game.Do("click m_zoneTim", "seconds 2");
        Assert.True(GameState.Has("36_tim_disappear"));
        Assert.True(Game.Seen("m_zoneZoomShovel"));

        Game.Do("click m_zoneZoomWell", "frames 10");
        Game.Give("39_empty_bucket");
        Game.Apply("39_empty_bucket", "m_zoneApplyEmptyBucket");
        Game.Do("click m_zoneLiftBucket", "seconds 2");
        // The water pick-up hides the empty-bucket layer, so that layer is what Take checks.
        Take("m_zoneTakeWater", "36_water", "m_layerBucketEmpty");
        Assert.True(GameState.Has("36_zoom_well_unused"));
        Assert.Equal("36_well", Game.Top());
        Assert.False(Game.Seen("m_zoneZoomWell"));

        Game.Do("click m_zoneZoomShovel", "seconds 1");
        // The dreamcatcher part is not an inventory tool, so a flag is checked instead of using
        // Take.
        Game.Do("click m_zoneTakeDreamcatcher", "seconds 2");
        Assert.True(GameState.Has("36_take_dreamcatcher_part_9"));
        Take("m_zoneTakeShovel", "36_shovel", "m_layerShovel");
        // The level ends only when both dreamcatcher parts of this area are held; the Tree fact
        // sets the other flag.
        Assert.Equal(GameState.Has("37_take_dreamcatcher_part_10") ? "24_dreamworld_4" : "36_well", Game.Top());
    }

    [Fact]
    public void Tree()
    {
        Game.Load("37_tree");
        Game.Do("click m_zoneZoomSnake", "seconds 1");
        Assert.Equal("37_zoom_snake", Game.Top());
        Take("m_zoneTakeEggShell", "37_egg_shell", "m_layerEggShell");
        Game.Give("39_anti_snake_potion");
        Game.Apply("39_anti_snake_potion", "m_zoneApplyAntiSnakePotion");
        Assert.True(GameState.Has("37_snake_getout"));
        Game.Do("seconds 2");
        Assert.Equal("37_tree", Game.Top());
        // Making the snake leave reveals the water zone and Laura sitting.
        Assert.True(Game.Seen("m_zoneApplyWater") && Game.Seen("m_animationLauraSitting"));
        Game.Give("36_water");
        Hinted("m_zoneApplyWater");
        Game.Apply("36_water", "m_zoneApplyWater");
        Assert.True(Game.Seen("m_layerBucketWithWater") && Game.Seen("m_layerDreamcatcher"));
        Game.Do("click m_zoneTakeDreamcatcher", "seconds 3");
        Assert.True(GameState.Has("37_take_dreamcatcher_part_10") && GameState.Has("dreamcatcher_part10"));
        // Mirrors the end check in the Well fact, using the ninth part's flag.
        Assert.Equal(GameState.Has("36_take_dreamcatcher_part_9") ? "24_dreamworld_4" : "37_tree", Game.Top());
        Follow("37_tree", "portal_back", "35_desert");
    }

    [Fact]
    public void TuaregVillage()
    {
        Game.Load("38_tuareg_village");
        Assert.False(Game.Seen("m_portalForwardTuaregHouseInside"));
        Game.Do("click m_zoneZoomSnag", "seconds 1");
        Assert.Equal("38_zoom_snag", Game.Top());
        Take("m_zoneTakeFlask", "38_flask", "m_layerFlask");
        Take("m_zoneTakeRope", "38_rope", "m_layerRope");
        Assert.True(GameState.Has("38_snag_find_all"));
        Game.Do("click close_zone", "seconds 2", "click m_zoneZoomWall", "seconds 1");
        // Another beetle piece, found in the village wall.
        Take("m_zoneTakeBeetle", "35_beetle", "m_layerBeetle");
        Take("m_zoneTakeLightningStick", "38_lightning_stick", "m_layerLightningStick");
        Assert.True(GameState.Has("38_wall_find_all"));
        Game.Do("click close_zone", "seconds 2", "click m_zoneZoomDoor", "seconds 1");
        Take("m_zoneTakeFunnel", "38_funnel", "m_layerFunnel");
        Game.Give("36_shovel");
        // Digging the sand away with the shovel opens the door and reveals the house portal.
        Game.Apply("36_shovel", "m_zoneApplyShovel");
        Assert.True(GameState.Has("38_open_door"));
        Game.Do("seconds 2");
        Assert.Equal("38_tuareg_village", Game.Top());
        Assert.False(Game.Seen("m_layerSand"));
        Assert.True(Game.Seen("m_portalForwardTuaregHouseInside"));
        Game.Do("click m_portalForwardTuaregHouseInside", "frames 10");
        Assert.Equal("39_tuareg_house_inside", Game.Top());
    }

    // A click outside the zoom's picture, on a zone of the location beneath, closes the zoom and opens nothing.
    [Fact]
    public void TuaregVillageZoomClosesOnAClickAroundIt()
    {
        Game.Load("38_tuareg_village");
        Game.Do("click m_zoneZoomSnag", "seconds 1");
        Assert.Equal("38_zoom_snag", Game.Top());
        Game.Do("click 38_tuareg_village/m_zoneZoomWall", "seconds 1");
        Assert.Equal("38_tuareg_village", Game.Top());
        // Checks every live object by name, so neither zoom may survive, hidden or not.
        Assert.DoesNotContain(Host.AllObjects, go => go.name == "38_zoom_wall" || go.name == "38_zoom_snag");
    }

    [Fact]
    public void TuaregHouseInside()
    {
        Game.Load("39_tuareg_house_inside");
        Assert.False(Game.Seen("m_zoneZoomScheme"));
        Take("m_zoneTakeEmptyBucket", "39_empty_bucket", "m_layerEmptyBucket");
        Assert.True(GameState.Has("39_take_empty_bucket"));
        Hinted("m_zoneTakeOffBlind");
        Game.Do("click m_zoneTakeOffBlind", "seconds 1");
        Assert.True(Game.Seen("m_layerBlindOpen") && Game.Seen("m_zoneZoomScheme"));

        Game.Do("click m_zoneZoomScheme", "seconds 1");
        Assert.Equal("39_zoom_scheme", Game.Top());
        Game.Do("click m_zoneBreakScheme1", "seconds 1", "click m_zoneBreakScheme2", "seconds 1");
        Assert.True(GameState.Has("39_break_scheme"));
        Take("m_zoneTakeDetonatorHandle", "39_detonator_handle", "m_layerDetonatorHandle");
        // The path picks the beetle inside the scheme zoom. The room's own beetle layer must also
        // be gone once the zoom closes.
        Take("m_zoneTakeBeetle", "35_beetle", "39_zoom_scheme/m_layerBeetle");
        Assert.True(GameState.Has("39_take_beetle"));
        Game.Do("click close_zone", "seconds 2");
        Assert.True(Game.Seen("m_layerHole"));
        Assert.False(Game.Seen("39_tuareg_house_inside/m_layerBeetle"));

        Game.Do("click m_zoneZoomTable", "frames 10");
        Assert.Equal("39_zoom_table", Game.Top());
        Take("m_zoneTakeBluePencil", "39_blue_pencil", "m_layerBluePencil");
        Game.Give("38_flask", "38_funnel", "36_water", "37_egg_shell", "36_seeds", "35_pulverizer");
        Tool beetle = Tools.Get("35_beetle");
        // Gives numbered pieces until the count is full: with 4 pieces and 3 found, it gives
        // "35_beetle#4". The loop ends only when piecesFound, read from beetle after each Give,
        // reaches pieces.
        while (beetle.piecesFound < beetle.pieces)
            Game.Give("35_beetle#" + (beetle.piecesFound + 1));
        Game.Apply("38_flask", "m_zoneApplyFlask");
        Assert.True(GameState.Has("39_flask_applied"));
        // Water on the funnel zone before the funnel is placed only shows this tip, so the funnel
        // must be applied first.
        Game.Apply("36_water", "m_zoneApplyFunnel");
        Assert.Equal(Tips("39_wrong_water_apply"), Game.Tip());
        Game.Apply("38_funnel", "m_zoneApplyFunnel");
        Game.Apply("36_water", "m_zoneApplyWater");
        Assert.True(GameState.Has("39_water_applied"));
        // After being poured, the water tool is still in the inventory.
        Assert.True(Tools.HaveAlive("36_water"));
        Game.Do("seconds 2");
        // The waits between ingredients let each step's animation finish before the next tool is
        // applied.
        Game.Apply("35_beetle", "m_zoneApplyBeetles");
        Game.Do("seconds 3");
        Game.Apply("37_egg_shell", "m_zoneApplyEggShell");
        Game.Do("seconds 3");
        Game.Apply("36_seeds", "m_zoneApplySeeds");
        Assert.True(GameState.Has("39_beetle_applied") && GameState.Has("39_egg_shell_applied") && GameState.Has("39_seeds_applied"));
        Game.Do("seconds 6");
        Game.Apply("35_pulverizer", "m_zoneApplyPulverizer");
        Assert.True(GameState.Has("39_pulverizer_applied"));
        Game.Do("seconds 2", "click m_zoneTakeAntiSnakePotion", "seconds 3");
        // Taking the potion puts it in the inventory and sets the table zoom's unused flag.
        Assert.True(Tools.HaveAlive("39_anti_snake_potion") && GameState.Has("39_zoom_table_unused"));
        Assert.Equal("39_tuareg_house_inside", Game.Top());
        Assert.False(Game.Seen("m_zoneZoomTable"));
        Follow("39_tuareg_house_inside", "portal_back", "38_tuareg_village");
    }

    [Fact]
    public void Arena()
    {
        Game.Load("40_arena");
        Game.Do("click m_zoneShowBenny", "seconds 3");
        Assert.True(GameState.Has("40_show_benny"));
        // Showing Benny reveals his idle animation and a tip zone.
        Assert.True(Game.Seen("m_animationBennyIdle") && Game.Seen("m_zoneTipBenny"));

        Game.Do("click m_zoneZoomMirror", "seconds 1");
        Assert.Equal("40_zoom_mirror", Game.Top());
        Game.Give("25_mirror_shard");
        Game.Apply("25_mirror_shard", "m_zoneApplyMirrorShard");
        Assert.True(GameState.Has("40_mirror_shard_applied"));
        // Applying the shard closes the mirror zoom by itself.
        Assert.Equal("40_arena", Game.Top());
        Assert.True(Game.Seen("m_layerMirror"));
        Assert.False(Game.Seen("m_layerMirrorBroken"));

        Game.Do("click m_zoneZoomArena", "seconds 1");
        Take("m_zoneTakeBrownPencil", "40_brown_pencil", "m_layerBrownPencil");
        Game.Give("16_crystal");
        Game.Apply("16_crystal", "m_zoneApplyCrystal");
        Assert.True(GameState.Has("40_crystal_applied"));
        Game.Do("seconds 3");
        Assert.Equal("40_arena", Game.Top());
        // The crystal turns on the rocks game and raises the stones once the wait is over.
        Assert.True(GameState.Has("40_rocks_game_enable") && GameState.Has("40_stones_up"));
        Assert.True(Game.Seen("m_layerCrystal"));

        // The rocks' puzzle (each rock to its place, from the mirror's end) opens 40_zoom_laura and 40_zoom_benny.
        for (int i = 4; i >= 0; i--)
            Game.Do("drag m_rocks_" + i + " m_rocksZones_" + i, "seconds 1");
        Assert.True(GameState.Has("show_stone_light_0") && GameState.Has("40_show_benny_zone") && GameState.Has("40_show_laura_zone"));
        // The location is reloaded so it reads the flags the puzzle set and shows the Benny zoom
        // zone.
        Game.Load("40_arena");
        Assert.True(Game.Seen("m_zoneZoomBenny"));
        Game.Do("click m_zoneZoomBenny", "frames 10");
        Assert.Equal("40_zoom_benny", Game.Top());
        Game.Do("seconds 1", "click m_zoneTakeDreamcatcher", "seconds 3");
        Assert.True(GameState.Has("40_zoom_benny_unused") && GameState.Has("dreamcatcher_part13"));
        Assert.Equal("40_arena", Game.Top());
        // Taking Benny's dreamcatcher removes both his zoom zone and his idle animation.
        Assert.False(Game.Seen("m_zoneZoomBenny") || Game.Seen("m_animationBennyIdle"));

        // The Laura zoom is loaded directly as its own level, without going through the arena.
        Game.Load("40_zoom_laura");
        Game.Do("click m_zoneZoomHand", "seconds 1");
        Assert.Equal("40_zoom_hand", Game.Top());
        Game.Give("40_dreamcatcher");
        Game.Apply("40_dreamcatcher", "m_zoneApplyDreamcatcher");
        Assert.True(GameState.Has("40_dreamcatcher_applied"));
        Game.Do("seconds 2");
        // Applying the dreamcatcher ends the game by loading the outro scene.
        Assert.Equal("77_outro", Application.loadedLevelName);
    }

    /// <summary>
    /// Loads level, clicks portal, waits ten frames and checks that target is now the topmost
    /// location. The location the caller was in beforehand is discarded by the load.
    /// </summary>
    static void Follow(string level, string portal, string target)
    {
        Game.Load(level);
        Game.Do("click " + portal, "frames 10");
        Assert.Equal(target, Game.Top());
    }
}

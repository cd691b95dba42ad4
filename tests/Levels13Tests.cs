/*
 * Runs xUnit scenario tests that play the game's locations 13 to 27, one [Fact] per location. Each
 * test drives the game by passing command strings such as "click <scene/object>", "seconds N" and
 * "frames N" to Game.Do, hands over inventory items with Game.Give and uses them with Game.Apply.
 * It then asserts on game-state flags, the tools held, visible zones and layers, and the screen or
 * level that ends up on top. Every test enters its location through the static Load helper.
 * Progress that other locations or minigames would make is written straight into GameState before
 * the steps that depend on it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The class keeps no fields. Everything checked between steps is read from static game objects
/// (GameState, Tools, Profiles, App, InventoryPanel), so what one step changes is what the next
/// step sees.
/// </summary>
public class Levels13Tests
{
    // Loads the level once an achievement's panel, which takes the clicks while it is up, has gone.
    static void Load(string level)
    {
        // Runs one frame at a time while any object named achievements_panel exists, for at most
        // 1800 frames. If the panel disappears after 40 frames, the loop stops at 40 and the level
        // loads then. If it is still up after 1800 frames, the level loads anyway.
        for (int frame = 0; frame < 1800 && Host.AllObjects.Any(o => o.name == "achievements_panel"); frame++)
            Program.RunFrames(1);
        // Called again after every step that leaves the location, such as a portal or a minigame,
        // so the next block of a test starts back on the location's main screen.
        Game.Load(level);
    }

    [Fact]
    public void Lake13()
    {
        // Arriving here is itself an achievement: 13_visit_lake is set only after a two-second
        // wait, and the finish zone stays hidden until Laura's scene has played out further down.
        Load("13_lake");
        Game.Do("seconds 2");
        Assert.True(GameState.Has("13_visit_lake"));
        Assert.False(Game.ZoneVisible("13_lake/m_zoneFinish"));
        Game.Do("click 13_lake/m_portalForwardBoatStation", "seconds 1");
        // A portal leads away from the lake, so the level is loaded again before the bag puzzle
        // starts.
        Assert.Equal("14_boat_station", Game.Top());
        Load("13_lake");

        Game.Do("click 13_lake/m_zoneBag", "seconds 1", "click 13_zoom_bag/m_zoneOpenBag", "seconds 1");
        Assert.True(GameState.Has("13_open_bag"));
        Assert.True(Game.Seen("13_zoom_bag/m_layerBagOpen"));
        // The hint has to point at the note's zone once the bag is open. The Vector3 position is
        // cast to Vector2 so that its z is dropped before the comparison with HintCandidate.
        Assert.Equal((Vector2)Game.Find("13_zoom_bag/m_zoneTakeNote").transform.position, ((Scene)App.screenStack.Top()).HintCandidate());
        // Taking the note brings up a postcard that must be clicked before the journal page for
        // chapter 13 is added.
        Game.Do("click 13_zoom_bag/m_zoneTakeNote", "seconds 2", "click postcard_chapter_13", "seconds 2");
        Assert.True(Profiles.current.journal.pages.Contains("chapter_13"));
        Game.Do("click 13_zoom_bag/m_zoneTakePin", "seconds 3");
        Assert.True(Tools.HaveAlive("13_pin"));
        // The pin's layer disappears from the zoom once the pin has been taken.
        Assert.False(Game.Seen("13_zoom_bag/m_layerPin"));
        Game.Do("click zoom_border/close_zone", "seconds 2");

        // Pushing Benny takes five seconds of animation before 13_benny_hide is set and the scoop
        // zone appears.
        Game.Do("click 13_lake/m_zoneSnow", "seconds 1", "click 13_zoom_snow/m_zonePushBenny", "seconds 5");
        Assert.True(GameState.Has("13_benny_hide"));
        Assert.True(Game.ZoneVisible("13_zoom_snow/m_zoneApplyScoop"));
        // The scoop comes from 14_zoom_grill. It is given here so the lake can be finished without
        // playing location 14 first.
        Game.Give("14_scoop");
        Game.Apply("14_scoop", "13_zoom_snow/m_zoneApplyScoop");
        // The scoop's animation needs eight seconds before the lighter zone can take a click.
        Game.Do("seconds 8", "click 13_zoom_snow/m_zoneTakeLighter", "seconds 3");
        Assert.True(Tools.HaveAlive("13_lighter"));
        Assert.True(GameState.Has("13_find_lighter"));
        Game.Do("click zoom_border/close_zone", "seconds 2");
        // Closing the zoom shows the ground layer on the lake's main screen, which reflects what
        // was done in the snow zoom.
        Assert.True(Game.Seen("13_lake/m_layerGround"));

        Game.Do("click 13_lake/m_zoneLaura", "seconds 2");
        Assert.Equal("13_zoom_laura", Game.Top());
        Game.Do("click 13_zoom_laura/m_zoneHelpLaura", "seconds 5");
        Assert.True(Game.ZoneVisible("13_zoom_laura/m_zoneApplyMast"));
        // The mast is only taken in BoatStation14, so it is given here before Laura's mast zone is
        // used.
        Game.Give("14_mast");
        Game.Apply("14_mast", "13_zoom_laura/m_zoneApplyMast");
        Game.Do("seconds 3");
        Assert.True(GameState.Has("13_help_laura"));
        // Helping Laura closes her zoom by itself and returns to 13_lake, where the dialog zone is
        // checked next.
        Assert.Equal("13_lake", Game.Top());
        Assert.True(Game.ZoneVisible("13_lake/m_zoneLauraDialog"));
        // The dialog needs fifteen seconds before 13_lora_disappear is set and the finish zone
        // becomes visible.
        Game.Do("click 13_lake/m_zoneLauraDialog", "seconds 15");
        Assert.True(GameState.Has("13_lora_disappear"));
        Assert.True(Game.ZoneVisible("13_lake/m_zoneFinish"));

        Game.Do("click 13_lake/m_zoneFinish", "seconds 1", "click 13_zoom_finish/m_zoneTakeDreamcatcher", "seconds 4");
        Assert.True(GameState.Has("13_finished"));
        // GameState.Get returns an object that is unboxed to float. The unboxing succeeds only if
        // a float was stored, and 1f marks the third dreamcatcher part as taken.
        Assert.Equal(1f, (float)GameState.Get("dreamcatcher_part3"));
        // Taking the dreamcatcher ends the lake and moves the player to 12_dreamworld_2_green.
        Assert.Equal("12_dreamworld_2_green", Game.Top());

    }

    [Fact]
    public void BoatStation14()
    {
        Load("14_boat_station");
        // The forward portal stays hidden until 14_open_door is set by the lock puzzle below.
        Assert.False(Game.ZoneVisible("14_boat_station/m_portalForward"));
        Game.Do("click 14_boat_station/m_zoneTakeGasoline", "seconds 2");
        Assert.True(Tools.HaveAlive("14_gasoline"));
        Assert.False(Game.Seen("14_boat_station/m_layerGasolineForTaking"));

        // The cup is clicked in between but not asserted. The five-second wait after it comes
        // before the mug of snow is taken, and taking the mug sets 13_find_mug_of_snow.
        Game.Do("click 14_boat_station/m_zoneZoomBoat", "seconds 1", "click 14_zoom_boat/m_zoneTakeWeight", "seconds 2",
            "click 14_zoom_boat/m_zoneTakeCup", "seconds 5", "click 14_zoom_boat/m_zoneTakeMugOfSnow", "seconds 2");
        Assert.True(Tools.HaveAlive("14_weight"));
        Assert.True(Tools.HaveAlive("14_mug_of_snow"));
        Assert.True(GameState.Has("13_find_mug_of_snow"));
        Game.Do("click zoom_border/close_zone", "seconds 1");

        Game.Do("click 14_boat_station/m_zoneZoomGrill", "seconds 1", "click 14_zoom_grill/m_zoneTakeScoop", "seconds 2",
            "click 14_zoom_grill/m_zoneOpenCover", "seconds 4");
        Assert.True(Tools.HaveAlive("14_scoop"));
        Assert.True(GameState.Has("14_grill_cover_open"));
        // With the grill's cover open, the hint has to point at the gasoline zone. This is the
        // same Vector2 comparison as in the lake test.
        Assert.Equal((Vector2)Game.Find("14_zoom_grill/m_zoneApplyGasoline").transform.position, ((Scene)App.screenStack.Top()).HintCandidate());
        Game.Apply("14_gasoline", "14_zoom_grill/m_zoneApplyGasoline");
        Game.Do("seconds 4");
        Assert.True(GameState.Has("14_gasoline_found"));
        // The mug of snow is applied to the lighter's zone as a wrong tool. The test expects no
        // tool to stay active and no fire to be lit.
        Game.Apply("14_mug_of_snow", "14_zoom_grill/m_zoneApplyLighter");
        Assert.Null(InventoryPanel.instance.activeTool);
        Assert.False(GameState.Has("14_grill_fire"));
        // Both the lighter and the scarf come from the lake. They are given here, and the scarf is
        // later used to take the boiled item off the grill.
        Game.Give("13_lighter", "13_scarf");
        Game.Apply("13_lighter", "14_zoom_grill/m_zoneApplyLighter");
        Game.Do("seconds 4");
        Assert.True(GameState.Has("14_grill_fire"));
        // Boiling follows a fixed order: gasoline, then the lighter (fire), then the snow, then
        // the scarf. Each step waits for its own animation.
        Game.Apply("14_mug_of_snow", "14_zoom_grill/m_zoneApplyMugOfSnow");
        Game.Do("seconds 4");
        Game.Apply("13_scarf", "14_zoom_grill/m_zoneTakeBoil");
        Game.Do("seconds 6");
        Assert.True(GameState.Has("14_zoom_grill_boil_taked"));
        Assert.True(Tools.HaveAlive("14_boil"));
        Game.Do("click zoom_border/close_zone", "seconds 1");

        // The pin is given before the lock zoom opens. The boil goes on first and the pin second,
        // and together they open the door and return the screen to 14_boat_station.
        Game.Give("13_pin");
        Game.Do("click 14_boat_station/m_zoneZoomLock", "seconds 1");
        Game.Apply("14_boil", "14_zoom_lock/m_zoneApplyBoil");
        Game.Do("seconds 4");
        Game.Apply("13_pin", "14_zoom_lock/m_zoneApplyPin");
        Game.Do("seconds 6");
        Assert.True(GameState.Has("14_open_door"));
        Assert.Equal("14_boat_station", Game.Top());
        Assert.True(Game.ZoneVisible("14_boat_station/m_portalForward"));

        Game.Give("15_gasoline_saw");
        // Counts octopus pieces relative to whatever was found before. If the tool is absent the
        // baseline is 0, so after one take the test expects 1. The assertion holds whether or not
        // other pieces already exist.
        int octopusPieces = Tools.Have("14_octopus") ? Tools.Get("14_octopus").piecesFound : 0;
        Game.Do("click 14_boat_station/m_zoneZoomMast", "seconds 1", "click 14_zoom_mast/m_zoneTakeOctopus", "seconds 2");
        Assert.Equal(octopusPieces + 1, Tools.Get("14_octopus").piecesFound);
        // The saw comes from 15_zoom_boat. Sawing makes the mast fall, and after four more seconds
        // it can be taken from the main screen.
        Game.Apply("15_gasoline_saw", "14_zoom_mast/m_zoneApplyGasolineSaw");
        Game.Do("seconds 6");
        Assert.True(GameState.Has("14_mast_fall"));
        Assert.Equal("14_boat_station", Game.Top());
        Game.Do("seconds 4", "click 14_boat_station/m_zoneTakeMast", "seconds 2");
        Assert.True(Tools.HaveAlive("14_mast"));

        // The now-visible forward portal leads into 15_boat_station_inside. The station is loaded
        // again to check the back portal.
        Game.Do("click 14_boat_station/m_portalForward", "seconds 1");
        Assert.Equal("15_boat_station_inside", Game.Top());
        Load("14_boat_station");
        Game.Do("click 14_boat_station/portal_back", "seconds 1");
        // Where the back portal leads depends on the lake's progress: with 13_finished set it goes
        // to 12_dreamworld_2_green, and otherwise to 13_lake.
        Assert.Equal(GameState.Has("13_finished") ? "12_dreamworld_2_green" : "13_lake", Game.Top());
    }

    [Fact]
    public void BoatStationInside15()
    {
        Load("15_boat_station_inside");
        // Opening the labyrinth minigame replaces the location, so Load is needed before the next
        // block.
        Game.Do("click 15_boat_station_inside/m_zoneZoomMGLabirinth", "seconds 1");
        Assert.Equal("15_mg_labirinth", Game.Top());
        Load("15_boat_station_inside");
        // As in BoatStation14, the octopus piece count is read first and then expected to grow by
        // exactly one.
        int octopusPieces = Tools.Have("14_octopus") ? Tools.Get("14_octopus").piecesFound : 0;
        Game.Do("click 15_boat_station_inside/m_zoneZoomTable", "seconds 1", "click 15_zoom_table/m_zoneTakeLens", "seconds 2",
            "click 15_zoom_table/m_zoneTakePartOfOctopus", "seconds 3");
        Assert.True(Tools.HaveAlive("15_lens"));
        Assert.Equal(octopusPieces + 1, Tools.Get("14_octopus").piecesFound);
        Assert.Equal("15_boat_station_inside", Game.Top());
        // The table's zoom zone is hidden once both of its items are taken.
        Assert.False(Game.ZoneVisible("15_boat_station_inside/m_zoneZoomTable"));

        // The labyrinth is not played here. Its completion flag is set before the location loads,
        // and Benny's threshold zone is then clicked after a five-second wait.
        GameState.Set("15_mg_labirinth_complete", true);
        Load("15_boat_station_inside");
        Game.Do("seconds 5", "click 15_boat_station_inside/m_zoneThresholdWithBenny", "seconds 3");
        Assert.True(GameState.Has("15_benny_done"));
        Game.Do("click 15_boat_station_inside/m_zoneZoomThreshold", "seconds 1", "click 15_zoom_threshold/m_zoneTakeButton", "seconds 2",
            "click zoom_border/close_zone", "seconds 1");
        Assert.True(Tools.HaveAlive("15_button"));

        Game.Do("click 15_boat_station_inside/m_zoneZoomControlPanel", "seconds 1", "click 15_zoom_control_panel/m_zoneTakeCat", "seconds 2");
        Assert.True(Tools.HaveAlive("15_paper_cat"));
        // Applying the button sets 15_show_button at once, with no wait. Pushing it then lowers
        // the boat, which takes eight seconds.
        Game.Apply("15_button", "15_zoom_control_panel/m_zoneApplyButton");
        Assert.True(GameState.Has("15_show_button"));
        Game.Do("click 15_zoom_control_panel/m_zonePushButton", "seconds 8");
        Assert.True(GameState.Has("15_boat_down"));
        Assert.Equal("15_boat_station_inside", Game.Top());
        // Once the boat is down, the main screen no longer shows the mask-controller and paper-cat
        // layers.
        Assert.False(Game.Seen("15_boat_station_inside/m_layerMaskController"));
        Assert.False(Game.Seen("15_boat_station_inside/m_layerPaperCat"));

        Game.Do("click 15_boat_station_inside/m_zoneZoomBoat", "seconds 1", "click 15_zoom_boat/m_zoneTakeGasolineSaw", "seconds 2");
        Assert.True(Tools.HaveAlive("15_gasoline_saw"));
        // After the saw is taken, the back portal leads to 14_boat_station.
        Game.Do("click zoom_border/close_zone", "seconds 1", "click 15_boat_station_inside/portal_back", "seconds 1");
        Assert.Equal("14_boat_station", Game.Top());
    }

    [Fact]
    public void HouseStreet17()
    {
        Load("17_house_street");
        // The mailbox is opened after a twelve-second wait. Clicking the large letter after taking
        // the paper adds chapter_07 to the journal.
        Game.Do("seconds 12", "click 17_house_street/m_zoneMialbox", "seconds 1", "click 17_zoom_mailbox/m_zoneOpenCover", "seconds 4",
            "click 17_zoom_mailbox/m_zoneTakePaper", "seconds 4", "click 17_zoom_mailbox/m_layerLetterBig", "seconds 3");
        Assert.True(GameState.Has("17_mailbox_opened"));
        Assert.Contains("chapter_07", Profiles.current.journal.pages);
        Game.Do("click 17_zoom_mailbox/m_zoneTakeIronFlag", "seconds 4", "click 17_zoom_mailbox/m_zoneTakeBattery", "seconds 4");
        Assert.True(Tools.HaveAlive("17_iron_flag"));
        // 13_mailbox_find_all is set once both the iron flag and the battery are taken.
        Assert.True(GameState.Has("13_mailbox_find_all"));
        // The battery count is read after the mailbox piece so that the chair's piece can later be
        // checked as exactly one more.
        int batteryPieces = Tools.Get("17_battery").piecesFound;
        Game.Do("click zoom_border/close_zone", "seconds 1");
        Assert.True(Game.Seen("17_house_street/m_layerOpenMailbox"));

        Game.Do("click 17_house_street/m_zoneTerrace", "seconds 1", "click 17_zoom_terrace/m_zoneTakeLadder", "seconds 2");
        Assert.True(Tools.HaveAlive("17_ladder"));
        // Milk comes from 20_corridor. It is applied in the plate zoom, which opens from the
        // terrace, and afterwards the screen is back on 17_zoom_terrace.
        Game.Give("20_milk");
        Game.Do("click 17_zoom_terrace/m_zonePlate", "seconds 1");
        Game.Apply("20_milk", "17_zoom_plate/m_zoneApplyMilk");
        Game.Do("seconds 10");
        Assert.True(GameState.Has("17_milk_done"));
        Assert.Equal("17_zoom_terrace", Game.Top());
        Game.Do("click 17_zoom_terrace/m_zonePushCat", "seconds 4");
        Assert.True(GameState.Has("17_benny_morph"));
        // The chair's clasp and back are clicked in order before its battery piece can be taken.
        Game.Do("click 17_zoom_terrace/m_zoneChair", "seconds 1", "click 17_zoom_chair/m_zoneClaspClose", "seconds 1",
            "click 17_zoom_chair/m_zoneBack", "seconds 1", "click 17_zoom_chair/m_zoneTakeBattery", "seconds 3");
        Assert.Equal(batteryPieces + 1, Tools.Get("17_battery").piecesFound);
        // The terrace's back portal returns to the street. The ladder zoom opens from there, and
        // applying the ladder sets 17_show_ladder without a wait.
        Game.Do("click 17_zoom_terrace/portal_back", "seconds 1", "click 17_house_street/m_zoneLadder", "seconds 1");
        Assert.Equal("17_zoom_ladder", Game.Top());
        Game.Apply("17_ladder", "17_zoom_ladder/m_zoneApplyLadder");
        Assert.True(GameState.Has("17_show_ladder"));
        // The diary page's postcard must be clicked before chapter_05 appears in the journal.
        Game.Do("click 17_zoom_ladder/m_zoneTakeDiaryPage", "seconds 2", "click postcard_chapter_05", "seconds 2");
        Assert.Contains("chapter_05", Profiles.current.journal.pages);
        Game.Do("click 17_zoom_ladder/m_portalForwardWindow", "seconds 1");
        Assert.Equal("18_window", Game.Top());
    }

    [Fact]
    public void Window18()
    {
        Load("18_window");
        Game.Do("seconds 3", "click 18_window/m_zoneChink", "seconds 1");
        Assert.Equal("18_zoom_chink", Game.Top());
        // The iron flag comes from the mailbox in HouseStreet17. Opening the window takes eight
        // seconds and returns the screen to 18_window.
        Game.Give("17_iron_flag");
        Game.Apply("17_iron_flag", "18_zoom_chink/m_zoneApplyIronFlag");
        Game.Do("seconds 8");
        Assert.True(GameState.Has("18_window_opened"));
        Assert.Equal("18_window", Game.Top());
        Assert.True(Game.ZoneVisible("18_window/m_portalForwardFatherRoom"));
        Game.Do("click 18_window/m_portalForwardFatherRoom", "seconds 1");
        Assert.Equal("19_father_room", Game.Top());
        Load("18_window");
        // The window's back portal leads to 17_zoom_ladder, not to the street.
        Game.Do("click 18_window/portal_back", "seconds 1");
        Assert.Equal("17_zoom_ladder", Game.Top());
    }

    [Fact]
    public void FatherRoom19()
    {
        Load("19_father_room");
        // Battery pieces may already be held from the mailbox and the chair. If none are held the
        // count starts at 0.
        int batteryPieces = Tools.Have("17_battery") ? Tools.Get("17_battery").piecesFound : 0;
        // The carpet, then the cap, then the mask is the required order. Afterwards the screen is
        // 19_father_room with the carpet shown open.
        Game.Do("click 19_father_room/m_zoneZoomCarpet", "seconds 1", "click 19_zoom_carpet/m_zoneCarpet", "seconds 1",
            "click 19_zoom_carpet/m_zoneCap", "seconds 1", "click 19_zoom_carpet/m_zoneTakeMask", "seconds 3");
        Assert.True(Tools.HaveAlive("19_mask"));
        Assert.Equal("19_father_room", Game.Top());
        Assert.True(Game.Seen("19_father_room/m_layerCarpetOpen"));

        Game.Do("click 19_father_room/m_zoneZoomTable", "seconds 1", "click 19_zoom_table/m_zoneTakeBattery", "seconds 2");
        Assert.Equal(batteryPieces + 1, Tools.Get("17_battery").piecesFound);
        Game.Do("click 19_zoom_table/m_zoneTakeNote", "seconds 2");
        Assert.True(Game.Seen("19_zoom_table/m_layerNoteBig"));
        // Clicking the large note closes it, and the note's zone is visible again.
        Game.Do("click 19_zoom_table/m_layerNoteBig", "seconds 2");
        Assert.True(Game.ZoneVisible("19_zoom_table/m_zoneTakeNote"));
        // The stencil minigame replaces the location, so the room is loaded again afterwards.
        Game.Do("click 19_zoom_table/m_portalMgTrafaret", "seconds 1");
        Assert.Equal("19_mg_trafaret", Game.Top());

        Load("19_father_room");
        Game.Do("click 19_father_room/m_zoneZoomBooks", "seconds 1");
        // Each pair is two single-digit indexes split by a space. pair[0] and pair[2] pick the two
        // book zones to click in turn. For example, "2 3" clicks m_bookZones_2 and then
        // m_bookZones_3. Three such swaps solve the shelf. Indexes above 9 would need different
        // parsing.
        foreach (string pair in new[] { "0 4", "2 3", "3 4" })
            Game.Do("click 19_zoom_books/m_bookZones_" + pair[0], "click 19_zoom_books/m_bookZones_" + pair[2], "seconds 1");
        Assert.True(GameState.Has("19_book_solved"));
        // After the paper is taken, the zoom closes by itself and returns to the room.
        Game.Do("click 19_zoom_books/m_papper_zone", "seconds 3");
        Assert.True(Tools.HaveAlive("19_paper_sheet"));
        Assert.Equal("19_father_room", Game.Top());

        // The door opens with four seconds of animation before its portal leads on to 20_corridor.
        Game.Do("click 19_father_room/m_zoneOpenDoor", "seconds 4");
        Assert.True(GameState.Has("19_open_door"));
        Game.Do("click 19_father_room/m_portalForwardCorridor", "seconds 1");
        Assert.Equal("20_corridor", Game.Top());
    }

    [Fact]
    public void Corridor20()
    {
        Load("20_corridor");
        // The door is opened from its zoom. The portal zone on the main screen appears only after
        // the zoom is closed and three seconds have passed.
        Game.Do("seconds 3", "click 20_corridor/m_zoneDoor", "seconds 1", "click 20_zoom_door/m_zoneHandle", "seconds 1",
            "click zoom_border/close_zone", "seconds 3");
        Assert.True(GameState.Has("20_opened_door"));
        Assert.True(Game.ZoneVisible("20_corridor/m_zonePortalForward"));
        Game.Do("click 20_corridor/m_zoneTakeMilk", "seconds 2", "click 20_corridor/m_zoneTakeCaneHandle", "seconds 2");
        Assert.True(Tools.HaveAlive("20_milk"));
        Assert.True(Tools.HaveAlive("20_cane_handle"));
        Assert.False(Game.Seen("20_corridor/m_layerMilk"));

        // The battery's pieces come from locations 17 and 19. Here the whole tool is given, then
        // applied between opening and closing the remote's cover.
        Game.Give("17_battery");
        Game.Do("click 20_corridor/m_zoneRemoteControl", "seconds 1", "click 20_zoom_remote_control/m_zoneOpenCover", "seconds 1");
        Game.Apply("17_battery", "20_zoom_remote_control/m_zoneApplyBattery");
        Game.Do("click 20_zoom_remote_control/m_zoneCloseCover", "seconds 1", "click 20_zoom_remote_control/m_zoneTakeRemoteControl", "seconds 3");
        Assert.True(Tools.HaveAlive("20_remote_control"));
        Assert.Equal("20_corridor", Game.Top());

        // The lock starts at 7313; with no combination in the placeholder scene the answer is 0000.
        Game.Do("click 20_corridor/m_zoneFrame", "seconds 1", "click 20_zoom_frame/m_zoneTakeOffFrame", "seconds 1");
        Assert.True(GameState.Has("20_frame_take_off"));
        // Ten button clicks go in with no wait between them: three on Up1, three on Down2, one on
        // Down3 and three on Down4. The safe opens during the two seconds that follow.
        foreach (string button in new[] { "Up1", "Up1", "Up1", "Down2", "Down2", "Down2", "Down3", "Down4", "Down4", "Down4" })
            Game.Do("click 20_zoom_frame/m_button" + button);
        Game.Do("seconds 2");
        Assert.True(GameState.Has("20_safe_opened"));
        Game.Do("click 20_zoom_frame/m_zoneManuscript", "seconds 1");
        Assert.Equal("20_zoom_manuscript", Game.Top());
        // Four page turns with a 1.5-second wait each (page runs 1 to 4) reach the page holding
        // the note and the battery.
        for (int page = 1; page < 5; page++)
            Game.Do("click 20_zoom_manuscript/m_buttonRight", "seconds 1.5");
        Game.Do("click 20_zoom_manuscript/m_zoneTakeNote", "seconds 2", "click 20_zoom_manuscript/m_zoneTakeBattery", "seconds 2");
        Assert.Contains("chapter_11", Profiles.current.journal.pages);
        Assert.True(GameState.Has("20_take_battery"));
        Game.Do("click 20_zoom_manuscript/m_buttonClose", "seconds 1");
        Assert.Equal("20_corridor", Game.Top());

        // Off, on, off, on, off: the third switching on blows it.
        for (int i = 0; i < 6; i++)
            Game.Do("click 20_corridor/m_zoneSwitchLamp");
        Game.Do("seconds 3");
        Assert.True(GameState.Has("20_lamp_blowing"));
        Game.Do("click 20_corridor/m_zonePortalForward", "seconds 1");
        // The forward portal loads a level, so the level name is compared instead of the top
        // screen. If the room beyond has already been finished, the portal leads to
        // 16_dreamworld_3 instead of 21_laura_room.
        Assert.Equal(GameState.Has("21_finished") ? "16_dreamworld_3" : "21_laura_room", Application.loadedLevelName);
    }

    [Fact]
    public void LauraRoom21()
    {
        Load("21_laura_room");
        // Clicking the large newspaper after taking it adds chapter_06 to the journal.
        Game.Do("seconds 2", "click 21_laura_room/m_zoneTakeNewspaper", "seconds 2", "click 21_laura_room/m_layerNewspaperBig", "seconds 2");
        Assert.True(GameState.Has("21_find_newspaper"));
        Assert.Contains("chapter_06", Profiles.current.journal.pages);

        Game.Give("20_cane_handle", "20_remote_control");
        Game.Do("click 21_laura_room/m_zoneShip", "seconds 1");
        // The remote control goes on the cane handle's zone as a wrong tool. The drain stays
        // closed, the remote stays held, and the zoom returns to the room.
        Game.Apply("20_remote_control", "21_zoom_ship/m_zoneApplyCaneHandle");
        Game.Do("seconds 8");
        Assert.False(GameState.Has("21_water_drain_off"));
        Assert.True(Tools.HaveAlive("20_remote_control"));
        Assert.Equal("21_laura_room", Game.Top());
        // The ship zoom is opened again after three seconds. The cane handle goes on first and the
        // remote second, and the drain then needs thirteen seconds.
        Game.Do("seconds 3", "click 21_laura_room/m_zoneShip", "seconds 1");
        Game.Apply("20_cane_handle", "21_zoom_ship/m_zoneApplyCaneHandle");
        Game.Do("seconds 3");
        Assert.True(GameState.Has("21_cane_handle_used"));
        Game.Apply("20_remote_control", "21_zoom_ship/m_zoneApplyRemoteControl");
        Game.Do("seconds 13");
        Assert.True(GameState.Has("21_water_drain_off"));
        Assert.Equal("21_laura_room", Game.Top());

        Game.Do("click 21_laura_room/m_zoneRabbit", "seconds 1", "click 21_zoom_rabbit/m_zoneTakeBigButton", "seconds 3");
        Assert.True(Tools.HaveAlive("21_big_button"));
        // The table light is turned on before the table is zoomed. The drawer is opened before the
        // key and the fin can be taken.
        Game.Do("click 21_laura_room/m_zoneTableLightOn", "seconds 1", "click 21_laura_room/m_zoneTable", "seconds 1",
            "click 21_zoom_table/m_zoneOpening", "seconds 3", "click 21_zoom_table/m_zoneTakeKey", "seconds 2",
            "click 21_zoom_table/m_zoneTakeFin", "seconds 2", "click zoom_border/close_zone", "seconds 1");
        Assert.True(GameState.Has("21_table_light_on"));
        Assert.True(Tools.HaveAlive("21_key"));
        Assert.True(Tools.HaveAlive("21_fin"));
        Game.Do("click 21_laura_room/m_zonePictureBenny", "seconds 1", "click 21_zoom_picture_benny/m_zoneTakeTooth", "seconds 2",
            "click zoom_border/close_zone", "seconds 1");
        // The tooth zone yields a tool named 21_teeth.
        Assert.True(Tools.HaveAlive("21_teeth"));
        Game.Do("click 21_laura_room/m_zoneBox", "seconds 1", "click 21_zoom_box/m_zoneTakeOffCover", "seconds 1",
            "click 21_zoom_box/m_zoneTakeScheme", "seconds 2");
        Assert.True(GameState.Has("21_box_cover_off"));
        Assert.True(Game.Seen("21_zoom_box/m_layerSchemeBig"));
        Game.Do("click 21_zoom_box/m_layerSchemeBig", "seconds 2", "click zoom_border/close_zone", "seconds 1");
        // Each picture only has to open its zoom. ToLower builds the expected name: "Sandman"
        // gives 21_zoom_picture_sandman.
        foreach (string picture in new[] { "Family", "Sandman" })
        {
            Game.Do("click 21_laura_room/m_zonePicture" + picture, "seconds 1");
            Assert.Equal("21_zoom_picture_" + picture.ToLower(), Game.Top());
            Game.Do("click zoom_border/close_zone", "seconds 1");
        }

        Game.Do("click 21_laura_room/m_zoneShark", "seconds 1");
        // The shark opens once all three parts (the eye as the big button, the fin and the teeth)
        // are applied and three seconds pass.
        Game.Apply("21_big_button", "21_zoom_shark/m_zoneApplyEye");
        Game.Apply("21_fin", "21_zoom_shark/m_zoneApplyFin");
        Game.Apply("21_teeth", "21_zoom_shark/m_zoneApplyTeeth");
        Game.Do("seconds 3");
        Assert.True(GameState.Has("21_shark_open"));
        Game.Do("click 21_zoom_shark/m_zoneTakeDreamcatcher", "seconds 5");
        Assert.True(GameState.Has("21_finished"));
        // Taking the shark's dreamcatcher finishes the room and loads 16_dreamworld_3, the same
        // level Corridor20 expects once 21_finished is set.
        Assert.Equal("16_dreamworld_3", Application.loadedLevelName);
    }

    [Fact]
    public void MagicForest22()
    {
        Load("22_magic_forest");
        // All four tools come from 23_living_tree. They are given up front, and the termites in a
        // separate call.
        Game.Give("23_spreader", "23_feather", "23_living_flower");
        Game.Give("23_termites");
        Game.Do("seconds 3", "click 22_magic_forest/m_zoneSponge", "seconds 1");
        Game.Apply("23_spreader", "22_zoom_sponge/m_zoneApplySpreader");
        Game.Do("seconds 3", "click 22_zoom_sponge/m_zoneTakeSlingshot", "seconds 2", "click zoom_border/close_zone", "seconds 1");
        Assert.True(GameState.Has("22_open_flower"));
        Assert.True(Tools.HaveAlive("22_slingshot"));

        // The feather calms the angry flower over nine seconds, then the zoom returns to the
        // forest.
        Game.Do("click 22_magic_forest/m_zoneAngryFlower", "seconds 1");
        Game.Apply("23_feather", "22_zoom_angry_flower/m_zoneApplyFeather");
        Game.Do("seconds 9");
        Assert.True(GameState.Has("22_feather_applied"));
        Assert.Equal("22_magic_forest", Game.Top());
        Game.Do("click 22_magic_forest/m_zoneZoomGround", "seconds 1", "click 22_zoom_ground/m_zoneTakeCork", "seconds 2",
            "click 22_zoom_ground/m_zoneTakeDreamcatcher", "seconds 3");
        Assert.True(Tools.HaveAlive("22_cork"));
        // Taking both items from the ground sets 22_zoom_ground_unused and the sixth dreamcatcher
        // part.
        Assert.True(GameState.Has("22_zoom_ground_unused"));
        Assert.Equal(1f, (float)GameState.Get("dreamcatcher_part6"));

        Game.Do("click 22_magic_forest/m_zoneRoots", "seconds 1");
        // The termites free the roots, which releases sleeping Benny. The cork is applied
        // afterwards in the same zoom and yields the bottle.
        Game.Apply("23_termites", "22_zoom_roots/m_zoneApplyTermites");
        Game.Do("seconds 4", "click 22_zoom_roots/m_zoneTakeSleepingBenny", "seconds 2");
        Assert.True(GameState.Has("22_take_off_roots"));
        Assert.True(Tools.HaveAlive("22_sleeping_benny"));
        Game.Apply("22_cork", "22_zoom_roots/m_zoneApplyCork");
        Game.Do("seconds 5", "click zoom_border/close_zone", "seconds 1");
        Assert.True(GameState.Has("22_bottle_taked"));
        Assert.True(Tools.HaveAlive("22_bottle"));

        Game.Do("click 22_magic_forest/m_zoneMushroom", "seconds 1");
        // The living flower saves Laura, and the mushroom zoom is then opened a second time for
        // the diary page and the dreamcatcher.
        Game.Apply("23_living_flower", "22_zoom_mushroom/m_zoneApplyLivingFlower");
        Game.Do("seconds 6");
        Assert.True(GameState.Has("22_laura_saved"));
        Assert.Equal("22_magic_forest", Game.Top());
        Game.Do("click 22_magic_forest/m_zoneMushroom", "seconds 1", "click 22_zoom_mushroom/m_zoneTakeDiaryPage", "seconds 2",
            "click postcard_chapter_03", "seconds 2", "click 22_zoom_mushroom/m_zoneTakeDreamcatcher", "seconds 4");
        Assert.Contains("chapter_03", Profiles.current.journal.pages);
        Assert.True(GameState.Has("22_finished"));
        // Finishing the forest returns the player to 12_dreamworld_2_green.
        Assert.Equal("12_dreamworld_2_green", Game.Top());
    }

    [Fact]
    public void LivingTree23()
    {
        Load("23_living_tree");
        Game.Give("22_slingshot");
        Game.Do("seconds 2");
        // The slingshot knocks down the feather. After eight seconds and the feather's take, the
        // hollow's zoom zone has to be visible.
        Game.Apply("22_slingshot", "23_living_tree/m_zoneApplySlingshot");
        Game.Do("seconds 8", "click 23_living_tree/m_zoneTakeFeather", "seconds 2");
        Assert.True(Game.ZoneVisible("23_living_tree/m_zoneZoomHollow"));
        Assert.True(Tools.HaveAlive("23_feather"));
        Game.Do("click 23_living_tree/m_zoneZoomMushroom", "seconds 1", "click 23_zoom_mushroom/m_zoneTakeSpreader", "seconds 3");
        Assert.True(Tools.HaveAlive("23_spreader"));
        Assert.Equal("23_living_tree", Game.Top());
        Assert.False(Game.Seen("23_living_tree/m_layerSpreader"));
        Game.Do("click 23_living_tree/m_zone_zoom_stump", "seconds 1");
        // The stump opens the bottle-of-glows minigame, so the tree is loaded again afterwards.
        Assert.Equal("23_mg_bottle_glows", Game.Top());

        Load("23_living_tree");
        Game.Give("23_bottle_of_glows");
        // Removes every termite flag so that the hollow starts with all four termites, however far
        // an earlier run got.
        foreach (string state in new[] { "23_get_termites_tool", "tool_23_termites", "tool_23_termites_pieces", "hide_termite_0", "hide_termite_1", "hide_termite_2", "hide_termite_3" })
            GameState.Remove(state);
        Game.Do("click 23_living_tree/m_zoneZoomHollow", "seconds 1");
        // Clicks the first termite zone visible among indexes 0 to 3. When none is visible it
        // waits ten frames. It stops as soon as 23_get_termites_tool is set, or after 300 passes.
        for (int i = 0; i < 300 && !GameState.Has("23_get_termites_tool"); i++)
        {
            string termite = Enumerable.Range(0, 4).Select(t => "23_zoom_hollow/m_zoneTakeTermite_" + t).FirstOrDefault(Game.ZoneVisible);
            Game.Do(termite == null ? "frames 10" : "click " + termite);
        }
        // The pieces held must equal the piece count registered for the termites tool, which shows
        // that every termite was caught.
        Assert.Equal(Tools.Registered()["23_termites"].pieces, Game.Pieces("23_termites"));
        Assert.True(GameState.Has("23_get_termites_tool"));
        // The last termite flies to the inventory, which reloads when it lands: a drag held then is dropped.
        Game.Do("seconds 2");
        Game.Apply("23_bottle_of_glows", "23_zoom_hollow/m_zoneApplyBottleOfGlows");
        // Opening the bottle takes eight seconds, and 23_hollow_done then returns the screen to
        // 23_living_tree.
        Game.Do("click 23_zoom_hollow/m_zoneOpenBottle", "seconds 8");
        Assert.True(GameState.Has("23_hollow_done"));
        Assert.Equal("23_living_tree", Game.Top());
        Game.Do("click 23_living_tree/m_zoneZoomLivingFlower", "seconds 1", "click 23_zoom_living_flower/m_zoneTakeFlower", "seconds 3");
        Assert.True(Tools.HaveAlive("23_living_flower"));
        Game.Do("click 23_living_tree/portal_back", "seconds 1");
        // As in BoatStation14, the back portal's target depends on whether the forest is finished.
        Assert.Equal(GameState.Has("22_finished") ? "12_dreamworld_2_green" : "22_magic_forest", Game.Top());
    }

    // The walls, the detonator and the window wait for minigames and later locations: their game states are set
    // as those set them.
    [Fact]
    public void Dreamworld24()
    {
        Load("24_dreamworld_4");
        // Laura's first talk sets 24_laura_first. The snake portal then loads a level, which is
        // why Application.loadedLevelName is checked instead of the top screen.
        Game.Do("seconds 2", "click 24_dreamworld_4/m_zoneLaura", "seconds 3");
        Assert.True(GameState.Has("24_laura_first"));
        Game.Do("click 24_dreamworld_4/m_portalMgSnake", "seconds 1");
        Assert.Equal("24_mg_snake", Application.loadedLevelName);
        Load("24_dreamworld_4");
        Game.Do("click 24_dreamworld_4/m_portalMgTowers", "seconds 1");
        Assert.Equal("24_mg_towers", Game.Top());

        Load("24_dreamworld_4");
        // The apple and the detonator handle come from locations 12 and 39. Both are given at
        // once.
        Game.Give("12_apple", "39_detonator_handle");
        Game.Do("click 24_dreamworld_4/m_zoneZoomBeast", "seconds 1");
        Game.Apply("12_apple", "24_zoom_beast/m_zoneApplyApple");
        Game.Do("seconds 4", "click 24_zoom_beast/m_zoneTakeDynamite", "seconds 3");
        Assert.True(GameState.Has("24_apple_applied"));
        Assert.True(Tools.HaveAlive("24_dynamite"));
        Assert.Equal("24_dreamworld_4", Game.Top());

        // The dynamite minigame's completion flag is set before the detonator zoom opens. Pushing
        // the handle then sets both 24_push_handle and 24_dynamite_explosion.
        GameState.Set("25_mg_dynamite_complete", true);
        Game.Do("click 24_dreamworld_4/m_zoneZoomDetonator", "seconds 1");
        Game.Apply("39_detonator_handle", "24_zoom_detonator/m_zoneApplyDetonatorHandle");
        Game.Do("seconds 2", "click 24_zoom_detonator/m_zonePushHandle", "seconds 4");
        Assert.True(GameState.Has("24_push_handle"));
        Assert.True(GameState.Has("24_dynamite_explosion"));
        Assert.Equal("24_dreamworld_4", Game.Top());

        GameState.Set("24_mg_towers_complete", true);
        GameState.Set("24_mg_snake_complete", true);
        // Each pair is a portal on the location and the level it must load. Load runs before each
        // click because the click leaves the location.
        foreach (var link in new[] { new[] { "m_portalForwardSquare", "30_square" }, new[] { "m_portalForwardDesert", "35_desert" },
            new[] { "m_portalForwardDreamworld5", "25_dreamworld_5" } })
        {
            Load("24_dreamworld_4");
            Game.Do("seconds 3", "click 24_dreamworld_4/" + link[0], "seconds 1");
            Assert.Equal(link[1], Application.loadedLevelName);
        }

        // Back from the desert the window opens, and the desert is done.
        GameState.Set("37_finished", true);
        Load("24_dreamworld_4");
        Game.Do("seconds 10", "click 24_dreamworld_4/m_zoneZoomWindow", "seconds 1", "click 24_zoom_window/m_zoneTakeRedPencil", "seconds 2",
            "click 24_zoom_window/m_zoneTakeDreamcatcher", "seconds 3");
        Assert.True(Tools.HaveAlive("24_red_pencil"));
        Assert.True(GameState.Has("24_zoom_window_unused"));
        Assert.Equal(1f, (float)GameState.Get("dreamcatcher_part15"));
        // With 37_finished set, the desert portal is hidden.
        Assert.False(Game.ZoneVisible("24_dreamworld_4/m_portalForwardDesert"));
    }

    [Fact]
    public void Dreamworld25()
    {
        Load("25_dreamworld_5");
        Game.Give("15_lens");
        // The lens comes from 15_zoom_table. After it is applied, both the mirror shard and the
        // idol sign are taken, and the shard's layer disappears from the main screen.
        Game.Do("seconds 2", "click 25_dreamworld_5/m_zoneZoomWall", "seconds 1");
        Game.Apply("15_lens", "25_zoom_wall/m_zoneApplyLens");
        Game.Do("seconds 4", "click 25_zoom_wall/m_zoneTakeMirrorShard", "seconds 2", "click 25_zoom_wall/m_zoneTakeIdolSign", "seconds 3");
        Assert.True(GameState.Has("25_lens_applied"));
        Assert.True(Tools.HaveAlive("25_mirror_shard"));
        Assert.True(Tools.HaveAlive("25_idol_sign"));
        Assert.Equal("25_dreamworld_5", Game.Top());
        Assert.False(Game.Seen("25_dreamworld_5/m_layerMirrorShard"));
        // The minigame portal is checked either way. If the dynamite minigame is done, the portal
        // has to be hidden. Otherwise clicking it has to open 25_mg_dynamite.
        if (GameState.Has("25_mg_dynamite_complete"))
            Assert.False(Game.ZoneVisible("25_dreamworld_5/m_portalMgDynamite"));
        else
        {
            Game.Do("click 25_dreamworld_5/m_portalMgDynamite", "seconds 1");
            Assert.Equal("25_mg_dynamite", Game.Top());
        }

        // After the explosion set off in 24_zoom_detonator.
        GameState.Set("24_push_handle", true);
        Load("25_dreamworld_5");
        Game.Do("seconds 2", "click 25_dreamworld_5/m_zoneTakeDreamcatcher", "seconds 3");
        Assert.True(GameState.Has("25_take_dreamcatcher"));
        // The dreamcatcher taken here is part 12. The forward portal after it opens 40_arena.
        Assert.Equal(1f, (float)GameState.Get("dreamcatcher_part12"));
        Game.Do("click 25_dreamworld_5/m_portalForwardArena", "seconds 1");
        Assert.Equal("40_arena", Game.Top());
    }

    [Fact]
    public void AmusementEntrance26()
    {
        Load("26_amusement_entrance");
        Game.Do("seconds 3", "click 26_amusement_entrance/m_zoneLaura", "seconds 3");
        // The bank and the paper are taken off first, then the brick and the lever. The lever's
        // tool is named 26_switch.
        Game.Do("click 26_amusement_entrance/m_zoneZoomTrash", "seconds 1", "click 26_zoom_trash/m_zoneTakeOffBank", "seconds 1",
            "click 26_zoom_trash/m_zoneTakeOffPaper", "seconds 2", "click 26_zoom_trash/m_zoneTakeBrick", "seconds 2",
            "click 26_zoom_trash/m_zoneTakeLever", "seconds 3");
        Assert.True(Tools.HaveAlive("26_brick"));
        Assert.True(Tools.HaveAlive("26_switch"));
        Assert.Equal("26_amusement_entrance", Game.Top());

        // All three coins and the nail pin come from locations 27 and 28. They are given together
        // before the booking office opens.
        Game.Give("27_cooper_coin", "28_gold_coin", "28_silver_coin", "27_nail_pin");
        Game.Do("click 26_amusement_entrance/m_zoneZoomBookoffice", "seconds 1");
        // The coins go into the same zone in order: gold, cooper, then silver. The ticket shows
        // after three seconds.
        foreach (string coin in new[] { "28_gold_coin", "27_cooper_coin", "28_silver_coin" })
            Game.Apply(coin, "26_zoom_bookoffice/m_zoneApplyCoins");
        Game.Do("seconds 3");
        Assert.True(GameState.Has("26_show_ticket"));
        Game.Do("click 26_zoom_bookoffice/m_zoneTakeTicket", "seconds 3");
        Assert.True(Tools.HaveAlive("26_ticket"));

        Game.Do("click 26_amusement_entrance/m_zoneZoomComposter", "seconds 1");
        // The ticket goes through the composter and the handle is pushed, which opens the grate.
        // The nail pin then opens the door over eight seconds.
        Game.Apply("26_ticket", "26_zoom_composter/m_zoneApplyTicket");
        Game.Do("seconds 1", "click 26_zoom_composter/m_zonePushHandle", "seconds 5");
        Assert.True(GameState.Has("26_grate_open"));
        Assert.Equal("26_amusement_entrance", Game.Top());
        Game.Do("click 26_amusement_entrance/m_zoneZoomDoor", "seconds 1");
        Game.Apply("27_nail_pin", "26_zoom_door/m_zoneApplyNailPin");
        Game.Do("seconds 8");
        Assert.True(GameState.Has("26_open_door"));
        Assert.Equal("26_amusement_entrance", Game.Top());
        // As in Dreamworld24, every portal is checked after its own Load.
        foreach (var link in new[] { new[] { "m_portalForwardRollerCoaster", "27_roller_coaster" },
            new[] { "m_portalForwardGameMachines", "28_game_machines" }, new[] { "m_portalForwardScaryRoom", "29_scary_room" } })
        {
            Load("26_amusement_entrance");
            Game.Do("click 26_amusement_entrance/" + link[0], "seconds 1");
            Assert.Equal(link[1], Application.loadedLevelName);
        }
    }

    // 27_roller_coaster has no script here: its zooms open over its blank scene.
    [Fact]
    public void RollerCoasterZooms27()
    {
        Load("27_roller_coaster");
        // Game.Screen opens each zoom straight over the blank scene, with no click on the location
        // itself.
        Game.Screen("27_zoom_amusement");
        Game.Do("click 27_zoom_amusement/m_zoneTakeNailPin", "seconds 3");
        Assert.True(Tools.HaveAlive("27_nail_pin"));
        Assert.False(Game.Seen("27_zoom_amusement/m_layerNailPin"));

        Game.Screen("27_zoom_card_reader");
        Game.Do("click 27_zoom_card_reader/m_zoneTakeCoinCooper", "seconds 2");
        Assert.True(Tools.HaveAlive("27_cooper_coin"));
        Game.Give("29_card");
        // The card comes from 29_scary_room. Applying it to the reader sets 27_open_door after
        // five seconds.
        Game.Apply("29_card", "27_zoom_card_reader/m_zoneApplyCard");
        Game.Do("seconds 5");
        Assert.True(GameState.Has("27_open_door"));

        Game.Screen("27_zoom_cart");
        // The diary page's postcard is clicked before the dreamcatcher, which finishes the roller
        // coaster and sets part 7.
        Game.Do("click 27_zoom_cart/m_zoneTakeDiaryPage", "seconds 2", "click postcard_chapter_09", "seconds 2",
            "click 27_zoom_cart/m_zoneTakeDreamcatcher", "seconds 3");
        Assert.Contains("chapter_09", Profiles.current.journal.pages);
        Assert.True(GameState.Has("27_finished"));
        Assert.Equal(1f, (float)GameState.Get("dreamcatcher_part7"));

        Game.Screen("27_zoom_clown");
        // Taking the wire sets both the tool and 27_take_wire.
        Game.Do("click 27_zoom_clown/m_zoneTakeWire", "seconds 3");
        Assert.True(Tools.HaveAlive("27_wire"));
        Assert.True(GameState.Has("27_take_wire"));
    }
}

/*
 * Plays each location of the first chapters through Game's helpers. A test loads a level, gives
 * tools, drags them onto zones, clicks zones with waits long enough for animations, and asserts
 * state flags, tools, piece counts and the location reached. Minigames and later progress are
 * replaced by flags set directly, and these are removed with Forget at the end. Piece counts are
 * checked against the count read at the start of the test, since other tests may already have
 * added pieces. Portals that leave a level are followed by loading that level again before the
 * next step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Levels01Tests
{
    // The states a test set in place of a minigame or of a later location, or that end a location for good, are taken
    // back so that the other tests find the world as before.
    static void Forget(params string[] states)
    {
        // Removing a flag that was never set is asserted nowhere; each name is removed in turn.
        foreach (string state in states)
            GameState.Remove(state);
    }

    // A level with no script in this program has no Scene: its name is the level loaded last.
    static string Current()
    {
        // Uses the running Scene's name, and falls back to the level Unity loaded last.
        return Scene.CurrentScene != null ? Scene.CurrentScene.name : Application.loadedLevelName;
    }

    [Fact]
    public void Laboratory01()
    {
        // The yes/no dialog may or may not show on entering; it is answered no when it does.
        Game.Load("01_laboratory");
        Game.Do("seconds 2");
        if (Host.AllObjects.Any(go => go.name == "yesno_dialog"))
            Game.Do("click yesno_dialog/m_btnNo", "seconds 1");
        // The dialog flag is asserted either way, so it is set whether or not the dialog showed
        // this time.
        Assert.True(GameState.Has("show_yesno_dialog"));
        // Twenty seconds cover the professor's first dialog, after which his second zone is
        // offered.
        Game.Do("click 01_laboratory/m_zoneProfessorFirst", "seconds 20");
        Assert.True(GameState.Has("01_professor_first_dialog"));
        Assert.True(Game.ZoneVisible("01_laboratory/m_zoneProfessorSecond"));

        Game.Do("click 01_laboratory/m_zoneTable", "seconds 1");
        Assert.Equal("01_zoom_table", Current());
        // Taking the diary and then the fuse finishes the table zoom, and the test is back in the
        // laboratory.
        Game.Do("click 01_zoom_table/m_zoneTakeDiary", "seconds 3");
        Assert.True(GameState.Has("01_take_diary"));
        Game.Do("click 01_zoom_table/m_zoneTakeFuse", "seconds 3");
        Assert.True(Tools.Have("01_fuse_yellow"));
        // The fuse sprite flew to the inventory and was destroyed, so it is not seen.
        Assert.False(Game.Seen("m_layerFuse"));
        Assert.Equal("01_laboratory", Current());

        Game.Do("click 01_laboratory/m_zonePoster", "seconds 1");
        Assert.Equal("01_zoom_poster", Current());
        // The poster zoom closes through its border's close zone, and the girl zoom opens from the
        // laboratory.
        Game.Do("click 01_zoom_poster/zoom_border/close_zone", "seconds 1", "click 01_laboratory/m_zoneGirl", "seconds 1");
        Assert.Equal("01_zoom_girl", Current());
        // From the girl zoom, portal_back returns to the laboratory, and its forward portal leads
        // on to the storage room.
        Game.Do("click 01_zoom_girl/portal_back", "seconds 1", "click 01_laboratory/m_portalForward", "seconds 1");
        Assert.Equal("02_storage_room", Current());
        // The laboratory is loaded again, since the forward portal left it.
        Game.Load("01_laboratory");
        Game.Do("click 01_laboratory/m_zoneMachine", "seconds 1");
        Assert.Equal("01_zoom_machine", Current());
        // The screwdriver and both fuses are given, as 02_storage_room would give them.
        Game.Give("02_screwdriver", "02_fuse_blue", "02_fuse_red");
        // With the screwdriver held, the hint points at the screwdriver zone's position.
        Assert.Equal((Vector2)Game.Find("01_zoom_machine/m_zoneApplyScrewdriver").transform.position, Scene.CurrentScene.HintCandidate().Value);
        // A fuse dropped on the screwdriver zone is refused. It stays in the inventory and the
        // zone stays offered.
        Game.Apply("02_fuse_red", "01_zoom_machine/m_zoneApplyScrewdriver");
        Assert.True(Tools.HaveAlive("02_fuse_red"));
        Assert.True(Game.ZoneVisible("01_zoom_machine/m_zoneApplyScrewdriver"));
        Game.Apply("02_screwdriver", "01_zoom_machine/m_zoneApplyScrewdriver");
        // Five seconds for the screws, then the cover is lifted.
        Game.Do("seconds 5", "click 01_zoom_machine/m_zoneCoverUp", "seconds 2");
        Assert.True(GameState.Has("01_cover_removed"));
        Game.Do("click 01_zoom_machine/m_zoneTakeBurnFuses", "seconds 2");
        Assert.True(GameState.Has("01_burn_fuses_removed"));
        // All three fuses go into the same zone, one after another.
        foreach (string fuse in new[] { "01_fuse_yellow", "02_fuse_blue", "02_fuse_red" })
            Game.Apply(fuse, "01_zoom_machine/m_zoneApplyFuses");
        Assert.True(GameState.Has("01_new_fuses_inserted"));
        // The switches are turned red, yellow, blue. The zoom then disables itself and returns to
        // the laboratory.
        Game.Do("click m_zoneTurnRed", "click m_zoneTurnYellow", "click m_zoneTurnBlue", "seconds 3");
        Assert.True(GameState.Has("01_zoom_machine_disable"));
        Assert.Equal("01_laboratory", Current());

        // Fifteen seconds let the final scene show before the helmet is taken, which moves the
        // player to 03_dreamworld.
        Game.Do("seconds 15", "click 01_laboratory/m_zoneFinalTakeHelmet", "seconds 2");
        Assert.Equal("03_dreamworld", Current());
        // These flags end the laboratory for good and are taken back.
        Forget("01_zoom_machine_disable", "01_show_final_scene", "01_laboratory_m_zoneFinalTakeHelmet_done");
    }

    [Fact]
    public void StorageRoom02()
    {
        Game.Load("02_storage_room");
        // The hammer sprite flies to the inventory on taking, so it is not seen afterwards.
        Game.Do("click 02_storage_room/m_zoneBoard", "seconds 1", "click 02_zoom_board/m_zoneTakeHammer", "seconds 3");
        Assert.True(Tools.Have("02_hammer") && GameState.Has("02_take_hammer"));
        Assert.False(Game.Seen("m_layerHammer"));
        Game.Do("click 02_zoom_board/zoom_border/close_zone", "seconds 1", "click 02_storage_room/m_zoneTable", "seconds 1");
        Assert.Equal("02_zoom_table", Current());
        // The zone name is used as the level spells it.
        Game.Apply("02_hammer", "02_zoom_table/m_zoneApllyHammer");
        // After its first use the hammer stays in the inventory.
        Assert.True(GameState.Has("02_table") && Tools.HaveAlive("02_hammer"));
        Game.Do("seconds 5", "click 02_zoom_table/m_zoneOpenAmbry", "seconds 2");
        Assert.True(GameState.Has("02_table_opened"));
        Game.Do("click m_zoneTakeKey", "seconds 2", "click m_zoneTakeSponge", "seconds 2", "click m_zoneTakeScrewdriver", "seconds 2");
        Assert.True(Tools.Have("02_key") && Tools.Have("02_sponge") && Tools.Have("02_screwdriver"));
        Game.Do("click 02_zoom_table/zoom_border/close_zone", "seconds 1", "click 02_storage_room/m_zoneHourglass", "seconds 1");
        Game.Apply("02_hammer", "02_zoom_hourglass/m_zoneApplyHammer");
        Assert.True(GameState.Has("02_hourglass"));
        // After its second use, on the hourglass, the hammer is no longer in the inventory.
        Assert.False(Tools.HaveAlive("02_hammer"));
        Game.Do("seconds 5", "click 02_zoom_hourglass/m_zoneTakeFuse", "seconds 3");
        Assert.True(Tools.Have("02_fuse_blue"));
        Assert.Equal("02_storage_room", Current());

        // The board is cleaned with the sponge now that the player holds it.
        Game.Do("click 02_storage_room/m_zoneBoard", "seconds 1");
        Game.Apply("02_sponge", "02_zoom_board/m_zoneApplySponge");
        Assert.True(GameState.Has("02_board_clean"));
        Game.Do("click 02_zoom_board/zoom_border/close_zone", "seconds 1", "click 02_storage_room/m_zoneLock", "seconds 1");
        // The screwdriver on the key zone is refused and inserts nothing.
        Game.Apply("02_screwdriver", "02_zoom_lock/m_zoneApplyKey");
        Assert.False(GameState.Has("02_inserted_key"));
        Game.Apply("02_key", "02_zoom_lock/m_zoneApplyKey");
        Assert.True(GameState.Has("02_inserted_key"));
        // Four seconds let the key animation end before the wheels are turned.
        Game.Do("seconds 4");
        // Wheel 0 is clicked four times, wheel 1 three times and wheel 2 twice. The shelf stays
        // shut before each wheel and opens after the last one.
        for (int wheel = 0; wheel < 3; wheel++)
        {
            Assert.False(GameState.Has("02_shelf_opened"));
            for (int i = 0; i < 4 - wheel; i++)
                Game.Do("click 02_zoom_lock/Wheels_" + wheel, "seconds 0.5");
        }
        Assert.True(GameState.Has("02_shelf_opened"));
        // Five seconds let the lock zoom close and offer the shelf zone.
        Game.Do("seconds 5");
        Assert.Equal("02_storage_room", Current());
        Assert.True(Game.ZoneVisible("02_storage_room/m_zoneShelf"));

        // Pounder, bottle and jar are moved aside before the fuse behind them can be taken.
        Game.Do("click 02_storage_room/m_zoneShelf", "seconds 1", "click m_zoneMovePounder", "seconds 1", "click m_zoneMoveBottle", "seconds 1",
            "click m_zoneMoveJar", "seconds 1", "click 02_zoom_shelf/m_zoneTakeFuse", "seconds 3");
        Assert.True(Tools.Have("02_fuse_red"));
        // The back portal leaves the storage room.
        Game.Do("click 02_storage_room/m_portalBack", "seconds 1");
        // The laboratory sends a player who has taken the helmet there on to 03_dreamworld.
        Assert.Contains(Current(), new[] { "01_laboratory", "03_dreamworld" });
    }

    [Fact]
    public void Dreamworld03()
    {
        Game.Load("03_dreamworld");
        Game.Do("seconds 5");
        // Only x is compared: after five seconds the hint lines up with Laura's zone on that axis.
        Assert.Equal(Game.Find("03_dreamworld/m_zoneLaura").transform.position.x, Scene.CurrentScene.HintCandidate().Value.x);
        // Clicking Laura sends her off and opens the crypt portal.
        Game.Do("click 03_dreamworld/m_zoneLaura", "seconds 3");
        Assert.True(GameState.Has("03_laura_getout"));
        Assert.True(Game.ZoneVisible("03_dreamworld/m_portalCryptForward"));
        Game.Do("click 03_dreamworld/m_zoneTakeDreamcatcher", "seconds 3");
        Assert.True(GameState.Has("03_take_dreamcatcher"));
        // Taking the dreamcatcher marks part 1 with 1, the value for a found part.
        Assert.Equal(1f, GameState.Get("dreamcatcher_part1"));
        // Both bat zones are pushed before their flags are checked together.
        Game.Do("click 03_dreamworld/m_zonePushLeftBats", "click 03_dreamworld/m_zonePushRightBat", "seconds 1");
        Assert.True(GameState.Has("03_left_bats_getout") && GameState.Has("03_right_bats_getout"));
        // Each entry is a portal and its target separated by a space. The level is reloaded for
        // each entry, since every portal leaves it.
        foreach (var link in new[] { "m_portalCryptForward 04_crypt_street", "m_portalHeadForward 05_head_street", "m_portalLiftForward 11_lift" })
        {
            Game.Load("03_dreamworld");
            Game.Do("click 03_dreamworld/" + link.Split(' ')[0], "seconds 1");
            Assert.Equal(link.Split(' ')[1], Current());
        }
    }

    [Fact]
    public void DreamworldGreen03()
    {
        Game.Load("03_dreamworld_green");
        // The achievement panel found after the intro blocks clicks until it has closed.
        Game.Do("seconds 11");
        // Pushing the rabbit and clicking Laura together open the lift portal.
        Game.Do("click 03_dreamworld_green/m_zonePushRabbit", "click 03_dreamworld_green/m_zoneLaura", "seconds 3");
        Assert.True(GameState.Has("03_hide_rebbit"));
        Assert.True(Game.ZoneVisible("03_dreamworld_green/m_portalLiftForward"));
        Game.Give("02_key", "05_scoop_net");
        // The key on the butterfly zone catches nothing; the scoop net does.
        Game.Apply("02_key", "03_dreamworld_green/m_zoneTakeButterfly");
        Assert.False(GameState.Has("03_get_butterfly"));
        Game.Apply("05_scoop_net", "03_dreamworld_green/m_zoneTakeButterfly");
        Assert.True(GameState.Has("03_get_butterfly"));
        // Two seconds let the butterfly reach the inventory.
        Game.Do("seconds 2");
        Assert.True(Tools.HaveAlive("03_butterfly"));
        // Both forward portals of the green dreamworld are followed, with a reload in between.
        Game.Do("click 03_dreamworld_green/m_portalLiftForward", "seconds 1");
        Assert.Equal("11_lift", Current());
        Game.Load("03_dreamworld_green");
        Game.Do("click 03_dreamworld_green/m_portalHeadForward", "seconds 1");
        Assert.Equal("05_head_street", Current());
    }

    [Fact]
    public void CryptStreet04()
    {
        Game.Load("04_crypt_street");
        // Medals are counted from here, since earlier tests may have added some.
        int medals = Game.Pieces("03_medals");
        // The raven is pushed away before the medal under it can be taken.
        Game.Do("seconds 1", "click 04_crypt_street/m_zonePushRaven", "seconds 2", "click 04_crypt_street/m_zoneTakeMedal", "seconds 3");
        Assert.Equal(medals + 1, Game.Pieces("03_medals"));
        Assert.False(Game.Seen("m_layerMedal"));
        // A second medal comes from the wall zoom.
        Game.Do("click 04_crypt_street/m_zoneWall", "seconds 1", "click 04_zoom_wall/m_zoneTakeMedal", "seconds 3");
        Assert.Equal(medals + 2, Game.Pieces("03_medals"));
        Game.Do("click 04_zoom_wall/zoom_border/close_zone", "seconds 1", "click 04_crypt_street/m_zoneMonument", "seconds 1",
            "click 04_zoom_monument/m_zoneTipMonument", "seconds 1");
        // The monument tip zone shows the localized tip, compared with line breaks joined.
        Assert.Equal(Localization.GetString("04_zoom_monument", "tips"), Game.Tip());
        Game.Do("click 04_zoom_monument/zoom_border/close_zone", "seconds 1", "click 04_crypt_street/m_zoneStones", "seconds 1",
            "click 04_zoom_stones/m_zoneTakePaperFigure", "seconds 2");
        Assert.True(Tools.Have("04_paper_father"));
        // All three stones are moved before the sieve under them can be taken. The zoom then
        // closes back to the street.
        Game.Do("click m_zoneTakeStone1", "click m_zoneTakeStone2", "click m_zoneTakeStone3", "seconds 1", "click 04_zoom_stones/m_zoneTakeSieve", "seconds 3");
        Assert.True(Tools.Have("04_sieve"));
        Assert.Equal("04_crypt_street", Current());
        // The minigame portal opens 04_mg_rotations.
        Game.Do("click 04_crypt_street/m_portalMiniGame", "seconds 1");
        Assert.Equal("04_mg_rotations", Current());
        // The street is reloaded, since the minigame left it, and its back portal leads to
        // 03_dreamworld.
        Game.Load("04_crypt_street");
        Game.Do("click 04_crypt_street/portal_back", "seconds 1");
        Assert.Equal("03_dreamworld", Current());

        // The minigame's completion flag is set in place of playing it. Three seconds after
        // loading, the door is open and the minigame portal is gone.
        GameState.Set("04_mg_rotations_complete", true);
        Game.Load("04_crypt_street");
        Game.Do("seconds 3");
        Assert.True(GameState.Has("04_door_is_open"));
        Assert.False(Game.ZoneVisible("04_crypt_street/m_portalMiniGame"));
        // The open door leads on to the cemetery.
        Game.Do("click 04_crypt_street/m_portalForward", "seconds 1");
        Assert.Equal("06_cemetry", Current());
        Forget("04_mg_rotations_complete", "04_door_is_open");
    }

    [Fact]
    public void HeadStreet05()
    {
        Game.Load("05_head_street");
        // Caps are counted from here, since other tests may have added some.
        int caps = Game.Pieces("06_electric_caps");
        // The sieve, butterfly and clown part are given up front.
        Game.Give("04_sieve", "03_butterfly", "23_clown_part");
        Game.Do("seconds 1", "click 05_head_street/m_zoneSand", "seconds 1");
        // Six seconds let the sieving end before the medal, cap and scoop net are taken.
        Game.Apply("04_sieve", "05_zoom_sand/m_zoneApplySieve");
        Game.Do("seconds 6", "click 05_zoom_sand/m_zoneTakeMedal", "seconds 2", "click 05_zoom_sand/m_zoneTakeElectricCap", "seconds 2",
            "click 05_zoom_sand/m_zoneTakeScoopNet", "seconds 3");
        Assert.True(Tools.Have("05_scoop_net"));
        Assert.Equal(caps + 1, Game.Pieces("06_electric_caps"));
        Assert.Equal("05_head_street", Current());

        // The flag stands in for finishing 06_cemetry and is taken back at the end of the test.
        GameState.Set("06_finished", true);
        Game.Load("05_head_street");
        Game.Do("click 05_head_street/m_zoneBenny", "seconds 1");
        Assert.Equal("05_zoom_benny", Current());
        // The butterfly draws Benny out, and his cap is taken after two seconds.
        Game.Apply("03_butterfly", "05_zoom_benny/m_zoneApplyButterfly");
        Assert.True(GameState.Has("05_benny_get_out"));
        Game.Do("seconds 2", "click 05_zoom_benny/m_zoneTakeElectricCap", "seconds 3");
        Assert.True(GameState.Has("05_zoom_benny_complete"));
        Assert.Equal(caps + 2, Game.Pieces("06_electric_caps"));
        // Once Benny's zoom is complete, the street no longer offers his zone.
        Assert.False(Game.ZoneVisible("05_head_street/m_zoneBenny"));

        Game.Do("click 05_head_street/m_zoneForehead", "seconds 1");
        // The clown part on the forehead starts the mouth opening, which is finished three seconds
        // later.
        Game.Apply("23_clown_part", "05_zoom_forehead/m_zoneApplyClownPart");
        Assert.True(GameState.Has("05_apply_clown_part"));
        Game.Do("seconds 3");
        Assert.True(GameState.Has("05_mouth_opening"));
        // The open mouth leads on to 26_amusement_entrance.
        Game.Do("click 05_head_street/m_portalForward", "seconds 1");
        Assert.Equal("26_amusement_entrance", Current());
        Game.Load("05_head_street");
        // After a reload, the street's back portal leads to 03_dreamworld_green.
        Game.Do("click 05_head_street/portal_back", "seconds 1");
        Assert.Equal("03_dreamworld_green", Current());
        Forget("06_finished");
    }

    [Fact]
    public void Cemetry06()
    {
        Game.Load("06_cemetry");
        // Rings, ornaments and caps are counted from here, since other tests may have added some.
        int rings = Game.Pieces("06_ring"), ornaments = Game.Pieces("07_ornament"), caps = Game.Pieces("06_electric_caps");
        // All tools this location takes are given at once.
        Game.Give("08_rust_remover", "08_garden_shears", "08_microphone", "09_towing_cable", "09_iron_bar");
        // Three seconds pass on entering, and all three poster pieces are broken before the ring
        // can be taken.
        Game.Do("seconds 3", "click 06_cemetry/m_zonePoster", "seconds 1", "click m_zoneBreakPoster1", "click m_zoneBreakPoster2", "click m_zoneBreakPoster3",
            "seconds 1", "click 06_zoom_poster/m_zoneTakeRing", "seconds 3");
        Assert.True(GameState.Has("06_poster_broken"));
        Assert.Equal(rings + 1, Game.Pieces("06_ring"));
        Game.Do("click 06_zoom_poster/zoom_border/close_zone", "seconds 1", "click 06_cemetry/m_zoneDoor", "seconds 1",
            "click 06_zoom_door/m_zoneTakePliers", "seconds 2");
        Assert.True(Tools.Have("06_cutting_pliers"));
        // Rust remover goes on the door bar, and two seconds later the bar can be opened.
        Game.Apply("08_rust_remover", "06_zoom_door/m_zoneApplyRustRemover");
        Game.Do("seconds 2", "click 06_zoom_door/m_zoneBarOpen", "seconds 3");
        Assert.True(GameState.Has("06_door_opened"));
        Assert.Equal("06_cemetry", Current());
        // The opened door offers the garage portal.
        Assert.True(Game.ZoneVisible("06_cemetry/m_portalForwardGarage"));
        Game.Do("click 06_cemetry/m_portalForwardGarage", "seconds 1");
        Assert.Equal("09_garage", Current());

        // The cemetery is reloaded for the gate path.
        Game.Load("06_cemetry");
        Game.Do("click 06_cemetry/m_zoneGate", "seconds 1");
        Assert.Equal("06_zoom_gate", Current());
        // Shears cut the ivy so Benny can be reached through the gate zoom.
        Game.Apply("08_garden_shears", "06_zoom_gate/m_zoneApplyGardenShears");
        Game.Do("seconds 3", "click 06_zoom_gate/m_zoneBenny", "seconds 1", "click 06_zoom_benny/m_zonePushBenny", "seconds 2",
            "click 06_zoom_benny/m_zoneTakeOrnament", "seconds 3");
        Assert.True(GameState.Has("06_remove_ivy") && GameState.Has("06_take_ornament"));
        Assert.Equal(ornaments + 1, Game.Pieces("07_ornament"));
        Game.Do("click 06_zoom_gate/m_zoneMicrophone", "seconds 1");
        // The microphone opens the gate three seconds later, and the wrench behind it is taken.
        Game.Apply("08_microphone", "06_zoom_microphone/m_zoneApplyMicrophone");
        Game.Do("seconds 3");
        Assert.True(GameState.Has("06_open_gate"));
        Game.Do("click 06_zoom_gate/m_zoneTakeWrench", "seconds 3");
        Assert.True(Tools.Have("06_wrench"));
        Assert.Equal("06_cemetry", Current());
        // The finished gate is no longer offered in the cemetery.
        Assert.False(Game.ZoneVisible("06_cemetry/m_zoneGate"));

        // The flag stands in for driving the car out from 10_car_inside, which the car and grave
        // steps need.
        GameState.Set("10_car_out", true);
        Game.Load("06_cemetry");
        Game.Do("seconds 2", "click 06_cemetry/m_zoneCar", "seconds 1");
        // The cable is fixed to the car and then laid on the grave, which breaks it.
        Game.Apply("09_towing_cable", "06_zoom_car/m_zoneApplyCable");
        Game.Do("seconds 2", "click 06_cemetry/m_zoneGrave", "seconds 1", "click 06_zoom_grave/m_zonePutCable", "seconds 3");
        Assert.True(GameState.Has("06_cable_show") && GameState.Has("06_grave_broken"));
        Game.Do("seconds 2", "click 06_cemetry/m_zoneGrave", "seconds 1");
        // The iron bar opens the grave. Sixty seconds cover the scene after Laura is clicked.
        Game.Apply("09_iron_bar", "06_zoom_grave/m_zoneApplyIronBar");
        Game.Do("seconds 5", "click 06_cemetry/m_zoneLaura", "seconds 60");
        Assert.True(GameState.Has("06_grave_opened") && GameState.Has("06_laura_disappear"));
        // The diary page shows a chapter postcard that is clicked away.
        Game.Do("click 06_cemetry/m_zoneFinish", "seconds 1", "click 06_zoom_finish/m_zoneTakeDiaryPage", "seconds 2", "click postcard_chapter_08", "seconds 2");
        Assert.True(GameState.Has("06_take_diary_page"));
        // Taking the dreamcatcher last finishes the cemetery and moves the player to
        // 03_dreamworld_green.
        Game.Do("click 06_zoom_finish/m_zoneTakeElectricCap", "seconds 2", "click 06_zoom_finish/m_zoneTakeDreamcatcher", "seconds 4");
        Assert.Equal(caps + 1, Game.Pieces("06_electric_caps"));
        Assert.True(GameState.Has("06_finished"));
        Assert.Equal("03_dreamworld_green", Current());
        // With 06_finished taken back, the cemetery is reloaded to follow its chapel street
        // portal.
        Forget("06_finished");
        Game.Load("06_cemetry");
        // As in 03_dreamworld_green: its achievement panel blocks clicks until it has closed.
        Game.Do("seconds 11", "click 06_cemetry/portal_forward_chapel_street", "seconds 1");
        Assert.Equal("07_chapel_street", Current());
        Forget("10_car_out");
    }

    [Fact]
    public void ChapelStreet07()
    {
        Game.Load("07_chapel_street");
        // Ornaments are counted from here, since other tests may have added some.
        int ornaments = Game.Pieces("07_ornament");
        Game.Give("06_cutting_pliers", "09_lever", "10_pump_hose");
        Game.Do("seconds 1", "click 07_chapel_street/m_zoneGate", "seconds 1");
        // The lever is refused on the pliers zone and the gate stays shut; the pliers open it.
        Game.Apply("09_lever", "07_zoom_gate/m_zoneApplyPliers");
        Assert.False(GameState.Has("07_gate_opened"));
        Game.Apply("06_cutting_pliers", "07_zoom_gate/m_zoneApplyPliers");
        Assert.True(GameState.Has("07_gate_opened"));
        // Seven seconds let the gate animation end and return to the street.
        Game.Do("seconds 7");
        Assert.Equal("07_chapel_street", Current());
        Game.Do("click 07_chapel_street/m_zoneGraves", "seconds 1");
        Assert.Equal("07_zoom_graves", Current());
        Game.Do("click 07_zoom_graves/m_zoneStone", "seconds 1", "click 07_zoom_stone/m_zoneTakeOrnament", "seconds 3");
        Assert.True(GameState.Has("07_take_ornament"));
        Assert.Equal(ornaments + 1, Game.Pieces("07_ornament"));
        // The newspaper is taken and then its big layer clicked before the flag is checked.
        Game.Do("click 07_zoom_graves/m_zoneLiftingJack", "seconds 1", "click 07_zoom_lifting_jack/m_zoneTakeNewspaper", "seconds 2",
            "click 07_zoom_lifting_jack/m_layerNewspaperBig", "seconds 2");
        Assert.True(GameState.Has("07_take_newspaper"));
        // The lever goes into the jack as its handle. Pushing it frees the jack, which is then
        // taken.
        Game.Apply("09_lever", "07_zoom_lifting_jack/m_zoneApplyLever");
        Assert.True(GameState.Has("07_input_handle"));
        Game.Do("click 07_zoom_lifting_jack/m_zonePushLever", "seconds 3");
        Assert.True(GameState.Has("07_jack_get"));
        Game.Do("click 07_zoom_graves/m_zoneTakeLiftingJack", "seconds 3");
        Assert.True(Tools.Have("07_lifting_jack"));
        // The cherub zone opens the 07_mg_advertising minigame.
        Game.Do("click 07_zoom_graves/m_zone_cherub", "seconds 1");
        Assert.Equal("07_mg_advertising", Current());
        // The graves zoom is loaded directly, since the minigame left it, and its back portal
        // leads to the street.
        Game.Load("07_zoom_graves");
        Game.Do("click 07_zoom_graves/portal_back", "seconds 1");
        Assert.Equal("07_chapel_street", Current());

        Game.Do("click 07_chapel_street/m_zoneWheel", "seconds 1");
        Assert.Equal("07_zoom_wheel", Current());
        // The disk is taken off before the pump hose goes on. The pump is pushed before the wheel
        // comes free.
        Game.Do("seconds 2", "click 07_zoom_wheel/m_zoneTakeOffDisk", "seconds 1");
        Game.Apply("10_pump_hose", "07_zoom_wheel/m_zoneApplyPumpHose");
        Game.Do("click 07_zoom_wheel/m_zonePushPump", "seconds 1", "click 07_zoom_wheel/m_zoneTakeWheel", "seconds 3");
        Assert.True(Tools.Have("07_wheel") && GameState.Has("07_take_wheel"));
        // The chapel door leads into the 07_mg_wheels minigame.
        Game.Do("click 07_zoom_wheel/portal_back", "seconds 1", "click 07_chapel_street/m_zoneDoor", "seconds 1");
        Assert.Equal("07_mg_wheels", Current());

        // The flag stands in for the wheels minigame, so the forward portal leads into the chapel.
        GameState.Set("07_mg_wheels_complete", true);
        Game.Load("07_chapel_street");
        Game.Do("seconds 3", "click 07_chapel_street/m_portalForward", "seconds 1");
        Assert.Equal("08_chapel_inside", Current());
        Forget("07_mg_wheels_complete", "07_door_is_opened");
    }

    [Fact]
    public void ChapelInside08()
    {
        Game.Load("08_chapel_inside");
        // An ornament is given for the pedestal.
        Game.Give("07_ornament");
        Game.Do("seconds 1", "click 08_chapel_inside/m_zoneTakeRustRemover", "seconds 3");
        Assert.True(Tools.Have("08_rust_remover"));
        Assert.False(Game.Seen("m_layerRustRemover"));
        Game.Do("click 08_chapel_inside/m_zonePedestal", "seconds 1");
        Assert.Equal("08_zoom_pedestal", Current());
        // The ornament opens the book, which holds the piano key.
        Game.Apply("07_ornament", "08_zoom_pedestal/m_zoneApplyOrnament");
        Game.Do("click 08_zoom_pedestal/m_zoneBookOpen", "seconds 1", "click 08_zoom_pedestal/m_zoneTakePianoKey", "seconds 3");
        Assert.True(GameState.Has("08_take_piano_key") && Tools.Have("08_piano_key"));
        // Hiding and then clicking the idle eye finds beholder 13 and ends the pedestal zoom.
        Game.Do("click 08_zoom_pedestal/m_zoneEyeHide", "seconds 2", "click 08_zoom_pedestal/m_zoneEyeIdle", "seconds 3");
        Assert.True(GameState.Has("find_beholder_13"));
        Assert.True(GameState.Has("08_zoom_pedestal_disable"));
        Assert.Equal("08_chapel_inside", Current());
        Assert.False(Game.ZoneVisible("08_chapel_inside/m_zonePedestal"));
        Game.Do("click 08_chapel_inside/m_zoneBells", "seconds 1");
        Assert.Equal("08_zoom_bells", Current());
        // The bells zoom is only looked at; the ropes open the 08_mg_bells minigame.
        Game.Do("click 08_zoom_bells/portal_back", "seconds 1", "click 08_chapel_inside/m_zoneRopes", "seconds 1");
        Assert.Equal("08_mg_bells", Current());

        // The flag stands in for the bells minigame, which makes the microphone takeable two
        // seconds after loading.
        GameState.Set("08_mg_bells_complete", true);
        Game.Load("08_chapel_inside");
        Game.Do("seconds 2", "click 08_chapel_inside/m_zoneTakeMicrophone", "seconds 3");
        Assert.True(GameState.Has("08_bells_done") && GameState.Has("08_microphone_get"));
        Assert.True(Tools.Have("08_microphone"));
        Game.Do("click 08_chapel_inside/portal_back", "seconds 1");
        Assert.Equal("07_chapel_street", Current());
        Forget("08_mg_bells_complete", "08_bells_done");
    }

    [Fact]
    public void Garage09()
    {
        Game.Load("09_garage");
        // Jack, wrench and wheel are given for the wheel change.
        Game.Give("07_lifting_jack", "06_wrench", "07_wheel");
        // The trunk is opened before its zoom, and the coffin cap before the lever can be taken.
        Game.Do("seconds 1", "click 09_garage/m_zoneTrunkOpen", "seconds 2", "click 09_garage/m_zoneTrunk", "seconds 1",
            "click 09_zoom_trunk/m_zoneOpenCap", "seconds 1", "click 09_zoom_trunk/m_zoneTakeLever", "seconds 3");
        Assert.True(GameState.Has("09_coffin_opened") && Tools.Have("09_lever"));
        Assert.Equal("09_garage", Current());

        Game.Do("click 09_garage/m_zoneWheel", "seconds 1");
        // The jack goes under the car before it is raised and the disk removed.
        Game.Apply("07_lifting_jack", "09_zoom_wheel/m_zoneApplyLiftingJack");
        Game.Do("click 09_zoom_wheel/m_zoneCarUp", "seconds 2", "click 09_zoom_wheel/m_zoneDiskOff", "seconds 1");
        Assert.True(GameState.Has("09_show_lifting_jack") && GameState.Has("09_car_lift") && GameState.Has("09_disk_off"));
        // The wrench loosens the wheel, and seven seconds later the wheel comes off.
        Game.Apply("06_wrench", "09_zoom_wheel/m_zoneApplyWrench");
        Game.Do("seconds 7", "click 09_zoom_wheel/m_zoneWheelOff", "seconds 2");
        Assert.True(GameState.Has("09_wheel_off"));
        // Clicking the wheel's slot picks it up, and clicking the wrong zone drops nothing. The
        // wheel stays in the inventory and a tip explains why.
        Game.Do("click " + Game.Slot("07_wheel"), "click 09_zoom_wheel/m_zoneWrongApplyWheel");
        Assert.True(Tools.HaveAlive("07_wheel"));
        Assert.Equal(Localization.GetString("09_zoom_wheel_try_set_wheel_without_key", "tips"), Game.Tip());
        // The keys are taken before the new wheel can go on.
        Game.Do("click 09_zoom_wheel/m_zoneTakeKeys", "seconds 2");
        Assert.True(Tools.Have("09_keys"));
        Game.Apply("07_wheel", "09_zoom_wheel/m_zoneApplyWheel");
        // Lowering the car hides the jack and ends the zoom.
        Game.Do("seconds 4", "click 09_zoom_wheel/m_zoneCarDown", "seconds 3");
        Assert.True(GameState.Has("09_wheel_new") && GameState.Has("09_hide_lifting_jack"));
        Assert.Equal("09_garage", Current());
        // The garage door is opened before its portal leads into the car.
        Game.Do("click 09_garage/m_zoneDoorOpen", "seconds 1", "click 09_garage/m_portalForward", "seconds 1");
        Assert.Equal("10_car_inside", Current());

        // The flag stands in for the car being out, which makes the shelves usable.
        GameState.Set("10_car_out", true);
        Game.Load("09_garage");
        Game.Do("click 09_garage/m_zoneShelves", "seconds 1", "click 09_zoom_shelves/m_zoneTakeTowingCable", "seconds 2",
            "click 09_zoom_shelves/m_zoneTakeIronBar", "seconds 3");
        Assert.True(Tools.Have("09_towing_cable") && Tools.Have("09_iron_bar"));
        Assert.Equal("09_garage", Current());
        // The garage's back portal leads to the cemetery.
        Game.Do("click 09_garage/portal_back", "seconds 1");
        Assert.Equal("06_cemetry", Current());
        Forget("10_car_out");
    }

    [Fact]
    public void CarInside10()
    {
        Game.Load("10_car_inside");
        Game.Do("seconds 1", "click 10_car_inside/m_zoneRadioTurnOn", "seconds 1");
        // The radio flag is read with false as its default, so the toggle is checked both ways.
        Assert.True((bool)GameState.Get("10_push_radio", false));
        Game.Do("click 10_car_inside/m_zoneRadioTurnOff", "seconds 1");
        Assert.False((bool)GameState.Get("10_push_radio", false));
        // The shelf is opened before the pump hose can be taken.
        Game.Do("click 10_car_inside/m_zoneShelfOpen", "seconds 1", "click 10_car_inside/m_zoneTakeCable", "seconds 3");
        Assert.True(Tools.Have("10_pump_hose"));
        Game.Do("click 10_car_inside/portal_back", "seconds 1");
        Assert.Equal("09_garage", Current());

        // The keys are given, and the lifting jack's flag is set in place of finishing the garage.
        Game.Give("09_keys");
        GameState.Set("09_hide_lifting_jack", true);
        Game.Load("10_car_inside");
        Game.Do("click 10_car_inside/m_zoneSteeringWheel", "seconds 1");
        Assert.Equal("10_zoom_steering_wheel", Current());
        // The keys go into the steering wheel, and turning them drives the car out to the
        // cemetery.
        Game.Apply("09_keys", "10_zoom_steering_wheel/m_zoneApplyKeys");
        Assert.True(GameState.Has("10_keys_inserted"));
        Game.Do("click 10_zoom_steering_wheel/m_zoneTurnKeys", "seconds 3");
        Assert.True(GameState.Has("10_car_out"));
        Assert.Equal("06_cemetry", Current());
        // The car flag that turning the keys set is taken back.
        Forget("10_car_out");
    }

    [Fact]
    public void Lift11()
    {
        Game.Load("11_lift");
        // Medals are counted from here, since other tests may have added some.
        int medals = Game.Pieces("03_medals");
        Game.Give("12_steel");
        // The panel is pushed open first, and its zoom is the 11_mg_electric_way minigame.
        Game.Do("seconds 1", "click 11_lift/m_zonePushPanel", "seconds 2", "click 11_lift/m_zoneZoomPanel", "seconds 1");
        Assert.Equal("11_mg_electric_way", Current());

        Game.Load("11_lift");
        // The diary page adds chapter_02 to the profile's journal once its postcard is clicked
        // away.
        Game.Do("click 11_lift/m_zoneZoomHole", "seconds 1", "click 11_zoom_hole/m_zoneTakeDiaryPage", "seconds 2", "click postcard_chapter_02", "seconds 2");
        Assert.Contains("chapter_02", Profiles.current.journal.pages);
        Game.Do("click 11_zoom_hole/m_zoneTakeMedal", "seconds 2");
        Assert.Equal(medals + 1, Game.Pieces("03_medals"));
        // The steel is heated in the hole, and three seconds later the hot steel is taken.
        Game.Apply("12_steel", "11_zoom_hole/m_zoneApplySteel");
        Game.Do("seconds 3", "click 11_zoom_hole/m_zoneTakeHotSteel", "seconds 2");
        Assert.True(Tools.Have("11_hot_steel") && GameState.Has("11_hole_take_all"));
        // Hiding and then clicking the idle eye finds beholder 19. The hole zoom closes and is no
        // longer offered.
        Game.Do("click 11_zoom_hole/m_zoneEyeHide", "seconds 2", "click 11_zoom_hole/m_zoneEyeIdle", "seconds 3");
        Assert.True(GameState.Has("find_beholder_19"));
        Assert.Equal("11_lift", Current());
        Assert.False(Game.ZoneVisible("11_lift/m_zoneZoomHole"));

        // The flag stands in for the minigame, which makes the strip takeable.
        GameState.Set("11_mg_electric_way_complete", true);
        Game.Load("11_lift");
        Game.Do("seconds 2", "click 11_lift/m_zoneTakeStrip", "seconds 3");
        Assert.True(GameState.Has("11_lift_done") && GameState.Has("11_take_strip") && Tools.Have("11_strip"));
        // The lift leads on to 12_dreamworld_2 and back to 03_dreamworld.
        Game.Do("click 11_lift/m_portalForwardDreamworld2", "seconds 1");
        Assert.Equal("12_dreamworld_2", Current());
        Game.Load("11_lift");
        Game.Do("click 11_lift/portal_back", "seconds 1");
        Assert.Equal("03_dreamworld", Current());
        Forget("11_mg_electric_way_complete", "11_lift_done");
    }

    [Fact]
    public void Dreamworld2_12()
    {
        Game.Load("12_dreamworld_2");
        // Strip and hot steel are given for the ice and the door.
        Game.Give("11_strip", "11_hot_steel");
        // The bag is opened before the paper girl can be taken, and taking her closes the rail
        // zoom.
        Game.Do("seconds 2", "click 12_dreamworld_2/m_zoneRail", "seconds 1", "click 12_zoom_rail/m_zoneOpenBag", "seconds 1",
            "click 12_zoom_rail/m_zoneTakePaperGirl", "seconds 3");
        Assert.True(GameState.Has("12_open_bag") && GameState.Has("12_take_paper_girl") && Tools.Have("12_paper_laura"));
        Assert.Equal("12_dreamworld_2", Current());
        Game.Do("click 12_dreamworld_2/m_zoneDoor", "seconds 1");
        Assert.Equal("12_zoom_door", Current());
        Game.Do("click 12_zoom_door/m_zoneIce", "seconds 1");
        // The strip goes under the ice, and taking the steel there completes the ice zoom and
        // returns to the door zoom.
        Game.Apply("11_strip", "12_zoom_ice/m_zoneApplyStrip");
        Game.Do("click 12_zoom_ice/m_zoneTakeSteel", "seconds 3");
        Assert.True(GameState.Has("12_show_strip") && GameState.Has("12_zoom_ice_complete"));
        Assert.Equal("12_zoom_door", Current());
        Game.Do("click 12_zoom_door/m_zoneTakeSteel", "seconds 3");
        Assert.True(GameState.Has("12_take_steel") && Tools.Have("12_steel"));
        // Hot steel melts the snow, and the door to the lake opens.
        Game.Apply("11_hot_steel", "12_zoom_door/m_zoneApplyHotSteel");
        Game.Do("seconds 1", "click 12_zoom_door/m_zoneOpenDoor", "seconds 2");
        Assert.True(GameState.Has("12_snow_disable") && GameState.Has("12_door_to_lake_open"));
        Game.Do("click 12_zoom_door/m_portalForwardLake", "seconds 1");
        Assert.Equal("13_lake", Current());
        // The door zoom is loaded directly. Its back portal and then the dreamworld's back portal
        // lead to the lift.
        Game.Load("12_zoom_door");
        Game.Do("click 12_zoom_door/portal_back", "seconds 1", "click 12_dreamworld_2/portal_back", "seconds 1");
        Assert.Equal("11_lift", Current());
    }

    [Fact]
    public void Dreamworld2Green12()
    {
        Game.Load("12_dreamworld_2_green");
        // Key and weight are given for the small door and the board.
        Game.Give("21_key", "14_weight");
        Game.Do("seconds 2", "click 12_dreamworld_2_green/m_zoneDoor", "seconds 1");
        Assert.Equal("12_zoom_door_green", Current());
        Game.Do("click 12_zoom_door_green/m_zoneSmallDoor", "seconds 1");
        // These zone names carry no m_ prefix and are used as the level names them.
        Game.Apply("21_key", "12_zoom_small_door/zoneApplyKey");
        Game.Do("click 12_zoom_small_door/zonePushKey", "seconds 4");
        Assert.True(GameState.Has("12_put_key"));
        // The key opens the way to 22_magic_forest.
        Game.Do("click 12_zoom_door_green/m_portalForwardMagicForest", "seconds 1");
        Assert.Equal("22_magic_forest", Current());

        // The door zoom is reloaded, since the portal left it.
        Game.Load("12_zoom_door_green");
        Game.Do("click 12_zoom_door_green/m_zoneBoard", "seconds 1");
        // The weight brings the board down and opens the hole to 16_dreamworld_3.
        Game.Apply("14_weight", "12_zoom_board/m_zoneApplyWeight");
        Game.Do("seconds 2");
        Assert.True(GameState.Has("12_board_down") && GameState.Has("12_hole_open"));
        Game.Do("click 12_zoom_door_green/m_portalForwardDreamworld3", "seconds 1");
        Assert.Equal("16_dreamworld_3", Current());

        // The flag stands in for finishing 22_magic_forest before the apple zoom is used.
        GameState.Set("22_finished", true);
        Game.Load("12_dreamworld_2_green");
        Game.Do("seconds 2", "click 12_dreamworld_2_green/m_zoneApple", "seconds 1", "click 12_zoom_apple/m_zoneTakeApple", "seconds 2",
            "click 12_zoom_apple/m_zoneTakeDreamcatcher", "seconds 3");
        Assert.True(GameState.Has("12_take_apple") && Tools.Have("12_apple") && GameState.Has("12_zoom_apple_unused"));
        // The dreamcatcher part found here is marked 1.
        Assert.Equal(1f, GameState.Get("dreamcatcher_part11"));
        Assert.False(Game.ZoneVisible("12_dreamworld_2_green/m_zoneApple"));
        Game.Do("click 12_dreamworld_2_green/m_portalForwardDreamworld3", "seconds 1");
        Assert.Equal("16_dreamworld_3", Current());
        Forget("22_finished");
        Game.Load("12_dreamworld_2_green");
        Game.Do("click 12_dreamworld_2_green/portal_back", "seconds 1");
        Assert.Equal("11_lift", Current());
    }
}

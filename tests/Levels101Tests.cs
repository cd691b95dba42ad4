/*
 * Plays scripted walk-throughs of the chapter's rooms, one xUnit fact per room, from the
 * laboratory to the inside of the ship. Each fact loads a room with Game.Load and puts the items
 * it needs straight into the inventory with Game.Give, instead of earning them in other rooms. It
 * then drives clicks, waits and drags through Game.Do, Game.Apply and Game.Drag. Each step is
 * checked against GameState flags, the inventory (Tools.HaveAlive, Game.Pieces), the journal pages
 * and the top scene from Game.Top. GameState carries over between facts, so a fact that forces a
 * flag, such as a minigame's completion, removes it again, and some facts clear flags before they
 * load.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Levels101Tests
{
    [Fact]
    public void Laboratory101()
    {
        // Both flags are cleared before the load so the room starts before the first dialog; if
        // they were left set from an earlier fact, the forward portal could already be visible and
        // the next assertion would fail.
        GameState.Remove("101_laura_first_dialog");
        GameState.Remove("101_laboratory_m_zoneLauraFirst_done");
        Game.Load("101_laboratory");
        Assert.False(Game.ZoneVisible("101_laboratory/m_portalForward"));
        // Clicking the first-meeting zone must record the dialog flag and reveal both the forward
        // portal and the shelf zoom zone, which a later step clicks.
        Game.Do("click 101_laboratory/m_zoneLauraFirst", "seconds 2");
        Assert.True(GameState.Has("101_laura_first_dialog"));
        Assert.True(Game.ZoneVisible("101_laboratory/m_portalForward") && Game.ZoneVisible("101_laboratory/m_zoneZoomShelf"));

        Game.Do("click 101_laboratory/m_zoneZoomBed", "frames 20");
        // The hint must point at the test tube pick-up zone; transform.position is a Vector3, so
        // it is cast to Vector2 before it is compared with the hint position.
        Assert.Equal((Vector2)Game.Find("101_zoom_bed/m_zoneTakeTestTube").transform.position, Scene.CurrentScene.HintCandidate().Value);
        // The count is read before the pick-up so the assertion checks a gain of exactly one,
        // whatever earlier facts left in the inventory; with 2 pieces before, 3 are expected
        // after.
        int pieces = Game.Pieces("101_test_tube");
        Game.Do("click 101_zoom_bed/m_zoneTakeTestTube", "seconds 2");
        Assert.Equal(pieces + 1, Game.Pieces("101_test_tube"));
        // Once the tube is taken, its layer in the bed zoom must no longer be seen.
        Assert.False(Game.Seen("101_zoom_bed/m_layerTestTube"));
        // The bed zoom is closed through its border first, so the next click reaches the
        // laboratory room again.
        Game.Do("click 101_zoom_bed/zoom_border/close_zone", "seconds 1");

        // The small key comes from the storage room, so it is handed over directly; the shelf lock
        // can only take it once it is in the inventory.
        Game.Give("102_small_key");
        Game.Do("click 101_laboratory/m_zoneZoomShelf", "frames 20", "click 101_zoom_shelf/m_zoneTakeTube", "seconds 2");
        Game.Apply("102_small_key", "101_zoom_shelf/m_zoneApplyKey");
        Game.Do("seconds 2", "click 101_zoom_shelf/m_zoneTakeObjective", "seconds 3");
        // Taking the objective must flag the shelf as unused, put the objective in the inventory
        // and use up the key; the StorageRoom102 fact gives this same objective back for the
        // microscope.
        Assert.True(GameState.Has("101_zoom_shelf_unused"));
        Assert.True(Tools.HaveAlive("101_objective"));
        Assert.False(Tools.HaveAlive("102_small_key"));
        Game.Do("seconds 2");

        // The drug is given and applied on the drop counter zoom; three seconds later the sleep
        // must show both as a flag and as a shown layer in the room.
        Game.Give("102_drug");
        Game.Do("click 101_laboratory/m_zoneZoomDropCounter", "frames 20");
        Game.Apply("102_drug", "101_zoom_drop_counter/m_zoneApplyDrug");
        Game.Do("seconds 3");
        Assert.True(GameState.Has("101_laura_slept"));
        Assert.True(Game.Shown("101_laboratory/m_layerLauraSlept"));

        Game.Do("click 101_laboratory/m_zoneZoomProfessor", "seconds 1");
        // The professor zoom must be on top here; after the hand click and the microchip pick-up,
        // the laboratory must be back on top without a close click.
        Assert.Equal("101_zoom_professor", Game.Top());
        Game.Do("click 101_zoom_professor/m_zoneClickHand", "seconds 1", "click 101_zoom_professor/m_zoneTakeMicrochip", "seconds 3");
        Assert.True(GameState.Has("101_take_broken_microsheme"));
        Assert.True(Tools.HaveAlive("101_broken_microscheme"));
        Assert.Equal("101_laboratory", Game.Top());

        Game.Do("click 101_laboratory/m_portalMgOscillograph", "seconds 1");
        Assert.Equal("101_mg_oscillograph", Game.Top());
        // The oscillograph minigame's completion is set by hand instead of played; reloading the
        // room with it set must send the game on to the dreamworld within three seconds.
        GameState.Set("101_mg_oscillograph_complete", true);
        Game.Load("101_laboratory");
        Game.Do("seconds 3");
        Assert.Equal("103_dreamworld", Game.Top());
        // Removed again so later loads of the laboratory are not moved on to the dreamworld.
        GameState.Remove("101_mg_oscillograph_complete");
    }

    [Fact]
    public void StorageRoom102()
    {
        Game.Load("102_storage_room");
        // Taking the diary must add the chapter 12 page to the current profile's journal.
        Game.Do("click 102_storage_room/m_zoneZoomShelf", "frames 20", "click 102_zoom_shelf/m_zoneTakeDiary", "seconds 2");
        Assert.Contains("CE_chapter_12", Profiles.current.journal.pages);
        // The same before-and-after count as in the laboratory: the tube pick-up must add exactly
        // one test tube piece.
        int pieces = Game.Pieces("101_test_tube");
        Game.Do("click 102_zoom_shelf/m_zoneTakeTube", "seconds 3");
        Assert.Equal(pieces + 1, Game.Pieces("101_test_tube"));
        // After the tube pick-up the shelf zoom must be flagged disabled.
        Assert.True(GameState.Has("102_zoom_shelf_disabled"));

        // The objective from the laboratory is given directly; applying it must show its layer in
        // the microscope zoom and open the microcircuit minigame portal.
        Game.Give("101_objective");
        Game.Do("click 102_storage_room/m_zoneZoomMicroscope", "frames 20");
        Game.Apply("101_objective", "102_zoom_microscope/m_zoneApplyObjective");
        Assert.True(Game.Shown("102_zoom_microscope/m_layerObjective"));
        Game.Do("click 102_zoom_microscope/m_portalMgMicrocircuit", "seconds 1");
        Assert.Equal("102_mg_microcircuit", Game.Top());

        // The room is reloaded before each portal check, because the previous click left another
        // scene on top.
        Game.Load("102_storage_room");
        Game.Do("click 102_storage_room/m_portalMgFluids", "seconds 1");
        Assert.Equal("102_mg_fluids", Game.Top());
        Game.Load("102_storage_room");
        Game.Do("click 102_storage_room/portal_back", "seconds 1");
        // The back portal must lead to the laboratory.
        Assert.Equal("101_laboratory", Game.Top());
    }

    [Fact]
    public void Dreamworld103()
    {
        Game.Load("103_dreamworld");
        // A diary page pick-up leaves a postcard that must also be clicked before the page is in
        // the journal; most facts below repeat this two-click pattern.
        Game.Do("seconds 2", "click 103_dreamworld/m_zoneDoorLeft", "seconds 2", "click 103_dreamworld/m_zoneTakeDiaryPage", "seconds 2");
        Game.Do("click postcard_CE_chapter_02", "seconds 2");
        Assert.Contains("CE_chapter_02", Profiles.current.journal.pages);
        // Once the page is taken, the red lock zoom zone must be visible.
        Assert.True(Game.ZoneVisible("103_dreamworld/m_zoneZoomLockRed"));
        Game.Do("click 103_dreamworld/m_zoneTakeStep1", "seconds 2", "click 103_dreamworld/m_zoneTakeStep2", "seconds 2");
        Assert.True(GameState.Has("103_take_step_1") && GameState.Has("103_take_step_2"));
        // Both step flags must be set, and the second step's layer must no longer be seen.
        Assert.False(Game.Seen("103_dreamworld/m_layerStep2"));

        // The steps item is given directly; applying it on the ladder zoom must set the stairs
        // flag, and the magnets minigame portal is then clicked.
        Game.Give("103_steps");
        Game.Do("click 103_dreamworld/m_zoneZoomLadder", "frames 20");
        Game.Apply("103_steps", "103_zoom_ladder/m_zoneApplyLadder");
        Game.Do("seconds 2");
        Assert.True(GameState.Has("103_stairs_set"));
        Game.Do("click 103_dreamworld/m_portalMgMagnets", "seconds 1");
        Assert.Equal("103_mg_magnets", Game.Top());

        // With the magnets minigame set complete by hand, the reloaded room must open the shaft
        // portal after three seconds.
        GameState.Set("103_mg_magnets_complete", true);
        Game.Load("103_dreamworld");
        Game.Do("seconds 3", "click 103_dreamworld/m_portalForwardShaft", "seconds 1");
        Assert.Equal("105_shaft", Game.Top());
        // The flag is removed before the next reload, so the sandglass portal is checked without
        // it and later facts are not affected.
        GameState.Remove("103_mg_magnets_complete");
        Game.Load("103_dreamworld");
        Game.Do("click 103_dreamworld/m_portalForwardSandglass", "seconds 1");
        Assert.Equal("104_sandglass", Game.Top());
        Game.Load("103_dreamworld");

        // Both keys are given so that the wrong one can be tried first.
        Game.Give("108_key_red");
        Game.Give("109_key_green");
        Game.Do("click 103_dreamworld/m_zoneZoomLockGreen", "frames 20");
        // The red key on the green lock must be refused with the wrong-key tip and must stay in
        // the inventory; this matters because the same red key opens the red lock further down.
        Game.Apply("108_key_red", "103_zoom_lock_green/m_zoneApplyKey");
        Assert.Equal(Localization.GetString("103_on_wrong_key", "tips"), Game.Tip());
        Assert.True(Tools.HaveAlive("108_key_red"));
        // The green key fits; after the two-second wait the matches can be taken from the opened
        // lock.
        Game.Apply("109_key_green", "103_zoom_lock_green/m_zoneApplyKey");
        Game.Do("seconds 2", "click 103_zoom_lock_green/m_zoneTakeMatches", "seconds 3");
        Assert.True(Tools.HaveAlive("103_matches"));

        Game.Give("108_key_yellow");
        Game.Do("click 103_dreamworld/m_zoneZoomLockYellow", "frames 20");
        Game.Apply("108_key_yellow", "103_zoom_lock_yellow/m_zoneApplyKey");
        Game.Do("seconds 2", "click 103_zoom_lock_yellow/m_zoneTakeDiamond", "seconds 3");
        Assert.True(Tools.HaveAlive("103_diamond_sign"));

        // No key is given here: the red key still held from the refused attempt on the green lock
        // is used.
        Game.Do("click 103_dreamworld/m_zoneZoomLockRed", "frames 20");
        Game.Apply("108_key_red", "103_zoom_lock_red/m_zoneApplyKey");
        Game.Do("seconds 3");
        // Opening the red lock must set both the release flag and the saved flag; Sandglass104
        // clears and sets these flags itself.
        Assert.True(GameState.Has("103_professor_released") && GameState.Has("104_professor_saved"));
        Game.Do("click 103_dreamworld/m_zoneLauraAfterProfessorSave", "seconds 2");
        Game.Give("106_sign");
        // The sign from the lift bottom is applied on the room zone to start the ending that the
        // credits check below expects.
        Game.Apply("106_sign", "103_dreamworld/m_zoneApplySign");
        // the fade, the outro (a movie of no frames here), then the credits
        Game.Do("seconds 3");
        Assert.Equal("credits", Game.Top());
        // undone, so that the places leading back here (other tests) are not sent on to the outro
        GameState.Remove("103_dreamworld_m_zoneApplySign_106_sign_done");
    }

    [Fact]
    public void Sandglass104()
    {
        // Cleared so the professor is still held and the first-dialog branch runs, since
        // Dreamworld103 may have set this flag.
        GameState.Remove("103_professor_released");
        Game.Load("104_sandglass");
        Game.Do("click 104_sandglass/m_zoneProfessorDialog", "seconds 2");
        // The dialog click must show the first after-dialog tip and make the first-dialog zone
        // visible.
        Assert.Equal(Localization.GetString("104_after_professor_1", "tips"), Game.Tip());
        Assert.True(Game.ZoneVisible("104_sandglass/m_zoneProfessorDialogFirst"));
        // The step pick-up must add exactly one steps piece; the magnet must go straight into the
        // inventory.
        int pieces = Game.Pieces("103_steps");
        Game.Do("click 104_sandglass/m_zoneTakeStep", "seconds 2", "click 104_sandglass/m_zoneTakeMagnet", "seconds 2");
        Assert.Equal(pieces + 1, Game.Pieces("103_steps"));
        Assert.True(Tools.HaveAlive("104_magnet"));

        // Each rune zoom follows one order: give the rune from its own room, open the zoom, apply
        // it, wait, take the reward, then check the set flag and the reward.
        Game.Give("107_rune_1");
        Game.Do("click 104_sandglass/m_zoneZoomRune1", "frames 20");
        Game.Apply("107_rune_1", "104_zoom_rune_1/m_zoneApplyRune");
        Game.Do("seconds 2", "click 104_zoom_rune_1/m_zoneTakeTape", "seconds 3");
        Assert.True(GameState.Has("104_run1_set") && Tools.HaveAlive("104_tape"));
        Assert.True(Game.Shown("104_sandglass/m_layerRuneTape"));

        Game.Give("110_rune_2");
        // In the second rune zoom, the diary page and its postcard come before the rune is
        // applied.
        Game.Do("click 104_sandglass/m_zoneZoomRune2", "frames 20", "click 104_zoom_rune_2/m_zoneTakeDiaryPage", "seconds 2", "click postcard_CE_chapter_06", "seconds 2");
        Assert.Contains("CE_chapter_06", Profiles.current.journal.pages);
        Game.Apply("110_rune_2", "104_zoom_rune_2/m_zoneApplyRune");
        Game.Do("seconds 2", "click 104_zoom_rune_2/m_zoneTakeKnife", "seconds 3");
        Assert.True(GameState.Has("104_run2_set") && Tools.HaveAlive("104_knife"));

        Game.Give("105_rune_3");
        Game.Do("click 104_sandglass/m_zoneZoomRune3", "frames 20");
        Game.Apply("105_rune_3", "104_zoom_rune_3/m_zoneApplyRune");
        Game.Do("seconds 2", "click 104_zoom_rune_3/m_zoneTakeSlingshot", "seconds 3");
        Assert.True(GameState.Has("104_run3_set") && Tools.HaveAlive("104_slingshot_gum"));

        // Both flags are set by hand so the reloaded room is in its after-rescue state, where the
        // hint must point at the second dialog zone.
        GameState.Set("103_professor_released", true);
        GameState.Set("104_professor_saved", true);
        Game.Load("104_sandglass");
        Assert.Equal((Vector2)Game.Find("104_sandglass/m_zoneProfessorDialogSecond").transform.position, Scene.CurrentScene.HintCandidate().Value);
        Game.Do("click 104_sandglass/m_zoneProfessorDialogSecond", "seconds 2");
        Assert.True(GameState.Has("104_professor_dialog_second"));
        // Taking all four items from the sand, the diary page last, must set the all-tools flag
        // and disable the sand zoom, so its zone in the room must then be hidden.
        Game.Do("click 104_sandglass/m_zoneZoomSand", "frames 20", "click 104_zoom_sand/m_zoneTakeBenny1", "seconds 2",
            "click 104_zoom_sand/m_zoneTakeArrow", "seconds 2", "click 104_zoom_sand/m_zoneTakeMedalPart", "seconds 2",
            "click 104_zoom_sand/m_zoneTakeDiaryPage", "seconds 2", "click postcard_CE_chapter_11", "seconds 3");
        Assert.True(GameState.Has("104_take_all_tools") && Tools.HaveAlive("104_arrow"));
        Assert.True(GameState.Has("104_zoom_sand_disabled"));
        Assert.False(Game.ZoneVisible("104_sandglass/m_zoneZoomSand"));
        Game.Do("click 104_sandglass/portal_back", "seconds 1");
        // The back portal must lead to the dreamworld.
        Assert.Equal("103_dreamworld", Game.Top());
    }

    [Fact]
    public void Shaft105()
    {
        Game.Load("105_shaft");
        // The chapter 8 page is picked up and filed first, then the slingshot minigame portal is
        // checked.
        Game.Do("click 105_shaft/m_zoneTakeDiaryPage", "seconds 2", "click postcard_CE_chapter_08", "seconds 2");
        Assert.Contains("CE_chapter_08", Profiles.current.journal.pages);
        Game.Do("click 105_shaft/m_portalMgSlingshot", "seconds 1");
        Assert.Equal("105_mg_slingshot", Game.Top());

        Game.Load("105_shaft");
        // The ring bell is given, and rune 3 is taken from the alarm clock zoom before the bell is
        // applied.
        Game.Give("109_ring_bell");
        Game.Do("click 105_shaft/m_zoneZoomAlarmClock", "frames 20", "click 105_zoom_alarm_clock/m_zoneTakeRune3", "seconds 2");
        Assert.True(Tools.HaveAlive("105_rune_3"));
        Game.Apply("109_ring_bell", "105_zoom_alarm_clock/m_zoneApplyRingBell");
        Game.Do("seconds 2");
        Assert.True(GameState.Has("105_ring_bell_applied"));
        // the minute hand past twelve backwards (an hour back, to four) and on to ten to five
        Game.Drag(Game.At("105_zoom_alarm_clock/m_layerArrowMinutes"), new Vector2(501.5f, 484f), new Vector2(522.5f, 484f), new Vector2(685.2f, 484f));
        // After the drag the bell must be ringing; five more seconds then let the clock room
        // portal be clicked.
        Assert.True(GameState.Has("105_bell_is_ringing"));
        Game.Do("seconds 5", "click 105_shaft/m_portalForwardClockRoom", "seconds 1");
        Assert.Equal("108_clock_room", Game.Top());

        // The slingshot minigame's completion is set by hand to reach the tree portal, and it is
        // removed right after like the other minigame flags.
        GameState.Set("105_mg_slingshot_complete", true);
        Game.Load("105_shaft");
        Game.Do("seconds 3", "click 105_shaft/m_portalForwardTree", "seconds 1");
        Assert.Equal("109_tree", Game.Top());
        GameState.Remove("105_mg_slingshot_complete");

        Game.Load("105_shaft");
        // The panel rune is taken first; the lift button from the clock room is then applied and
        // clicked, and after five seconds the lift must have risen so the lift bottom portal can
        // be used.
        Game.Do("click 105_shaft/m_zoneZoomPanel", "frames 20", "click 105_zoom_panel/m_zoneTakeRune", "seconds 2");
        Assert.True(GameState.Has("105_take_rune"));
        Game.Give("108_lift_button");
        Game.Apply("108_lift_button", "105_zoom_panel/m_zoneApplyButton");
        Game.Do("click 105_zoom_panel/m_zoneClickButton", "seconds 5");
        Assert.True(GameState.Has("105_lift_rose"));
        Game.Do("click 105_shaft/m_portalForwardLiftBottom", "seconds 1");
        Assert.Equal("106_lift_bottom", Game.Top());
    }

    [Fact]
    public void LiftBottom106()
    {
        Game.Load("106_lift_bottom");
        // The shaft portal must be visible straight after the load.
        Assert.True(Game.ZoneVisible("106_lift_bottom/m_portalForwardShaft"));
        Game.Give("107_handle");
        Game.Do("click 106_lift_bottom/m_zoneZoomHandle", "frames 20", "click 106_zoom_handle/m_zoneTakeDiaryPage", "seconds 2", "click postcard_CE_chapter_10", "seconds 2");
        Assert.Contains("CE_chapter_10", Profiles.current.journal.pages);
        // The handle is applied only after the diary page is filed; pushing it must set the pushed
        // flag.
        Game.Apply("107_handle", "106_zoom_handle/m_zoneApplyHandle");
        Game.Do("click 106_zoom_handle/m_zonePushHandle", "seconds 3");
        Assert.True(GameState.Has("106_handle_pushed"));

        Game.Give("104_arrow");
        // The planet pick-up in the arrow zoom must add exactly one planet piece.
        int pieces = Game.Pieces("106_planets");
        Game.Do("click 106_lift_bottom/m_zoneZoomArrow", "frames 20", "click 106_zoom_arrow/m_zoneTakePlanet", "seconds 2");
        Assert.Equal(pieces + 1, Game.Pieces("106_planets"));
        // Applying the arrow must grant the lift flag; the arrow layer is then dragged, and after
        // fifteen seconds the current level must read 0.
        Game.Apply("104_arrow", "106_zoom_arrow/m_zoneApplyArrow");
        Assert.True(GameState.Has("106_can_lift"));
        Game.Drag(Game.At("106_zoom_arrow/m_layerArrow"), new Vector2(300f, 360f));
        Game.Do("seconds 15");
        // The second argument is 1f, not the expected 0f, so a stored 0 is needed for this
        // assertion to pass.
        Assert.Equal(0f, (float)GameState.Get("106_current_level", 1f));

        Game.Give("107_weed_spray");
        // The spray is applied straight on the room zone, with no zoom, and after five seconds its
        // flag must be set.
        Game.Apply("107_weed_spray", "106_lift_bottom/m_zoneApplySpray");
        Game.Do("seconds 5");
        Assert.True(GameState.Has("106_spray_applied"));
        // Both tools are given up front; the two crystal pick-ups come first, then the rock
        // breaker, then the medal parts.
        Game.Give("112_rock_breaker");
        Game.Give("104_medal_parts");
        Game.Do("click 106_lift_bottom/m_zoneZoomCrystal", "frames 20", "click 106_zoom_crystal/m_zoneTakeBenny2", "seconds 2", "click 106_zoom_crystal/m_zoneTakeSun", "seconds 2");
        Game.Apply("112_rock_breaker", "106_zoom_crystal/m_zoneApplyRockBreaker");
        Game.Do("seconds 2");
        Game.Apply("104_medal_parts", "106_zoom_crystal/m_zoneApplyMedalParts");
        Game.Do("seconds 5");
        // The sign taken here is the item that Dreamworld103 gives itself before the ending.
        Assert.True(Tools.HaveAlive("106_sign") && Tools.HaveAlive("106_sun") && Tools.HaveAlive("106_benny_silent"));
        Assert.True(GameState.Has("106_zoom_crystal_disabled"));
        // The disabled crystal zoom must also hide its zone in the room.
        Assert.False(Game.ZoneVisible("106_lift_bottom/m_zoneZoomCrystal"));

        Game.Do("seconds 8", "click 106_lift_bottom/m_zoneZoomArrow", "frames 20");
        // A click on the arrow that stands at the bottom leaves the lift there.
        Game.Do("click 106_zoom_arrow/m_layerArrow", "seconds 2");
        Assert.Equal("106_zoom_arrow", Game.Top());
        // The new level must still read 0 after that click; 1f is again a default that cannot
        // match.
        Assert.Equal(0f, (float)GameState.Get("106_new_level", 1f));
        // A drag to the other position followed by twenty seconds must leave the roof portal
        // clickable.
        Game.Drag(Game.At("106_zoom_arrow/m_layerArrow"), new Vector2(750f, 360f));
        Game.Do("seconds 20", "click 106_lift_bottom/m_portalForwardRoof", "seconds 1");
        Assert.Equal("107_roof", Game.Top());
    }

    [Fact]
    public void Roof107()
    {
        Game.Load("107_roof");
        int pieces = Game.Pieces("105_rune_parts");
        // The lamp zoom is worked in order: diary page and postcard, take off the lamp, then take
        // the rune, which must add one rune piece.
        Game.Do("click 107_roof/m_zoneZoomLamp", "frames 20", "click 107_zoom_lamp/m_zoneTakeDiaryPage", "seconds 2", "click postcard_CE_chapter_09", "seconds 2",
            "click 107_zoom_lamp/m_zoneTakeOffLamp", "frames 10", "click 107_zoom_lamp/m_zoneTakeRune", "seconds 3");
        Assert.Contains("CE_chapter_09", Profiles.current.journal.pages);
        Assert.Equal(pieces + 1, Game.Pieces("105_rune_parts"));
        Assert.True(GameState.Has("107_takeoff_plafond") && GameState.Has("107_zoom_lamp_disabled"));
        // After the lamp rune is taken, its layer in the roof room must not be shown.
        Assert.False(Game.Shown("107_roof/m_layerRuneLamp"));

        Game.Do("click 107_roof/m_zoneZoomCradle", "seconds 1");
        // The cradle zoom must be on top; the wires zoom is opened from inside it.
        Assert.Equal("107_zoom_cradle", Game.Top());
        Game.Give("104_tape");
        Game.Do("click 107_zoom_cradle/m_zoneZoomWires", "frames 20", "click 107_zoom_wires/m_zoneTakeHandle", "seconds 2");
        Assert.True(Tools.HaveAlive("107_handle"));
        // The tape on the wires must lift the cradle, after which the Benny, the spray and the
        // water can be taken from the cradle zoom.
        Game.Apply("104_tape", "107_zoom_wires/m_zoneApplyTape");
        Game.Do("seconds 5", "click 107_zoom_cradle/m_zoneTakeBenny3", "seconds 2", "click 107_zoom_cradle/m_zoneTakeWeedSpray", "seconds 2", "click 107_zoom_cradle/m_zoneTakeWater", "seconds 2");
        Assert.True(GameState.Has("107_cradle_lifted") && Tools.HaveAlive("107_weed_spray") && Tools.HaveAlive("107_water") && Tools.HaveAlive("107_benny_deaf"));
        Game.Do("click 107_zoom_cradle/portal_back", "seconds 1");
        // Leaving the cradle zoom by its back portal, the basket layer must be shown in the roof
        // room.
        Assert.True(Game.Shown("107_roof/m_layerBasket"));

        Game.Give("105_rune_parts");
        Game.Give("110_brush");
        Game.Do("click 107_roof/m_zoneZoomPoster", "frames 20");
        // The rune parts are applied before the brush; the rune is then collected and rune 1 taken
        // into the inventory.
        Game.Apply("105_rune_parts", "107_zoom_poster/m_zoneApplyRunes");
        Game.Apply("110_brush", "107_zoom_poster/m_zoneApplyBrush");
        Game.Do("seconds 3", "click 107_zoom_poster/m_zoneCollectRune", "seconds 3", "click 107_zoom_poster/m_zoneTakeRune1", "seconds 3");
        Assert.True(GameState.Has("107_brush_applied") && Tools.HaveAlive("107_rune_1"));
        Assert.True(Game.Shown("107_roof/m_layerBrush"));
        Game.Do("click 107_roof/m_portalForward", "seconds 1");
        // The forward portal must lead to the UFO street.
        Assert.Equal("111_ufo_street", Game.Top());
    }

    [Fact]
    public void ClockRoom108()
    {
        Game.Load("108_clock_room");
        Game.Give("109_wheel");
        // The yellow key is taken after the diary page; the wheel zone in the machine zoom must
        // then be visible.
        Game.Do("click 108_clock_room/m_zoneZoomMachine", "frames 20", "click 108_zoom_machine/m_zoneTakeDiaryPage", "seconds 2", "click postcard_CE_chapter_07", "seconds 2",
            "click 108_zoom_machine/m_zoneTakeKeyYellow", "seconds 2");
        Assert.Contains("CE_chapter_07", Profiles.current.journal.pages);
        Assert.True(Tools.HaveAlive("108_key_yellow") && Game.ZoneVisible("108_zoom_machine/m_zoneApplyWheel"));
        Game.Apply("109_wheel", "108_zoom_machine/m_zoneApplyWheel");
        Game.Do("seconds 5");
        // Applying the wheel must set its flag and reveal the clock zoom zone in the room.
        Assert.True(GameState.Has("108_wheel_applied") && Game.ZoneVisible("108_clock_room/m_zoneZoomClock"));

        Game.Give("110_key");
        Game.Do("click 108_clock_room/m_zoneZoomClock", "frames 20", "click 108_zoom_clock/m_zoneTakeCrowbar", "seconds 2");
        Game.Apply("110_key", "108_zoom_clock/m_zoneApplyKey");
        Game.Do("seconds 2", "click 108_zoom_clock/m_zoneTakeSpadeSign", "seconds 3");
        // The key from the house must open the clock, giving the spade sign and the crowbar, and
        // show the cuckoo layer.
        Assert.True(GameState.Has("108_key_applied") && Tools.HaveAlive("108_spade_sign") && Tools.HaveAlive("108_crowbar"));
        Assert.True(Game.Shown("108_clock_room/m_layerCuckoo"));

        // Only three signs are given; the spade sign is the one taken from the clock zoom just
        // above.
        Game.Give("103_diamond_sign");
        Game.Give("109_heart_sign");
        Game.Give("110_club_sign");
        // Each row pairs a sign item with its zone name in the safe zoom; for i = 2 the loop
        // applies 110_club_sign to 108_zoom_safe/m_zoneApplyClubSign.
        string[,] signs = { { "103_diamond_sign", "m_zoneApplyDiamondSign" }, { "109_heart_sign", "m_zoneApplyHeartSign" },
            { "110_club_sign", "m_zoneApplyClubSign" }, { "108_spade_sign", "m_zoneApplySpadeSign" } };
        for (int i = 0; i < 4; i++)
        {
            // The safe zoom is reopened on each pass, and every sign must be used up after its
            // four-second wait.
            Game.Do("click 108_clock_room/m_zoneZoomSafe", "frames 20");
            Game.Apply(signs[i, 0], "108_zoom_safe/" + signs[i, 1]);
            Game.Do("seconds 4");
            Assert.False(Tools.HaveAlive(signs[i, 0]));
        }
        // The safe must be open once all four signs are in.
        Assert.True(GameState.Has("108_safe_open"));
        Game.Do("click 108_clock_room/m_zoneZoomSafe", "frames 20", "click 108_zoom_safe/m_zoneTakeKeyRed", "seconds 2",
            "click 108_zoom_safe/m_zoneTakeLiftButton", "seconds 2", "click 108_zoom_safe/m_zoneTakeNut", "seconds 3");
        // All three safe items must be in the inventory and the safe zoom disabled before the back
        // portal leads to the shaft.
        Assert.True(Tools.HaveAlive("108_key_red") && Tools.HaveAlive("108_lift_button") && Tools.HaveAlive("108_nut"));
        Assert.True(GameState.Has("108_zoom_safe_disabled"));
        Game.Do("click 108_clock_room/portal_back", "seconds 1");
        Assert.Equal("105_shaft", Game.Top());
    }

    [Fact]
    public void Tree109()
    {
        Game.Load("109_tree");
        Game.Give("104_knife");
        // The green key is taken before the knife is applied; the knife must free the wheel and
        // disable its zoom, hiding the wheel layer in the room.
        Game.Do("click 109_tree/m_zoneZoomWheel", "frames 20", "click 109_zoom_wheel/m_zoneTakeKeyGreen", "seconds 2");
        Assert.True(Tools.HaveAlive("109_key_green"));
        Game.Apply("104_knife", "109_zoom_wheel/m_zoneApplyKnife");
        Game.Do("seconds 5");
        Assert.True(GameState.Has("109_knife_applied") && Tools.HaveAlive("109_wheel") && GameState.Has("109_zoom_wheel_disabled"));
        Assert.False(Game.Shown("109_tree/m_layerWheel"));

        Game.Give("110_screwdriver");
        Game.Do("seconds 8", "click 109_tree/m_zoneZoomBicycle", "frames 20");
        // The screwdriver on the bicycle must give the ring bell and disable the bicycle zoom.
        Game.Apply("110_screwdriver", "109_zoom_bicycle/m_zoneApplyScrewdriver");
        Game.Do("seconds 5");
        Assert.True(Tools.HaveAlive("109_ring_bell") && GameState.Has("109_zoom_bicycle_disabled"));

        Game.Give("110_shovel");
        Game.Give("103_matches");
        Game.Do("seconds 8", "click 109_tree/m_zoneZoomSandbox", "frames 20", "click 109_zoom_sandbox/m_zoneTakeDiaryPage", "seconds 2", "click postcard_CE_chapter_04", "seconds 2");
        Assert.Contains("CE_chapter_04", Profiles.current.journal.pages);
        // The shovel digs up the heart sign, then the matches must launch the rocket and disable
        // the sandbox zoom, after which the forward portal leads into the house.
        Game.Apply("110_shovel", "109_zoom_sandbox/m_zoneApplyShovel");
        Game.Do("seconds 3", "click 109_zoom_sandbox/m_zoneTakeHeart", "seconds 2");
        Assert.True(Tools.HaveAlive("109_heart_sign"));
        Game.Apply("103_matches", "109_zoom_sandbox/m_zoneApplyMatches");
        Game.Do("seconds 5");
        Assert.True(GameState.Has("109_rocket_launched") && GameState.Has("109_zoom_sandbox_disabled"));
        Game.Do("click 109_tree/m_portalForward", "seconds 1");
        Assert.Equal("110_house_inside", Game.Top());
    }

    [Fact]
    public void HouseInside110()
    {
        Game.Load("110_house_inside");
        Game.Give("104_knife");
        Game.Do("click 110_house_inside/m_zoneZoomBed", "frames 20");
        // The knife on the bed must open it for the planet, the screwdriver and the rune, and the
        // bed zoom must end disabled.
        Game.Apply("104_knife", "110_zoom_bed/m_zoneApplyKnife");
        Game.Do("seconds 2", "click 110_zoom_bed/m_zoneTakePlanet", "seconds 2", "click 110_zoom_bed/m_zoneTakeScrewdriver", "seconds 2", "click 110_zoom_bed/m_zoneTakeRune", "seconds 3");
        Assert.True(GameState.Has("110_knife_applied") && Tools.HaveAlive("110_screwdriver") && Tools.HaveAlive("110_rune_2"));
        Assert.True(GameState.Has("110_zoom_bed_disabled"));

        Game.Give("108_crowbar");
        Game.Do("click 110_house_inside/m_zoneZoomBox", "frames 20");
        // The crowbar must open the box for the shovel and the brush, and the room must show the
        // open box layer.
        Game.Apply("108_crowbar", "110_zoom_box/m_zoneApplyCrowbar");
        Game.Do("seconds 2", "click 110_zoom_box/m_zoneTakeShovel", "seconds 2", "click 110_zoom_box/m_zoneTakeBrush", "seconds 3");
        Assert.True(Tools.HaveAlive("110_shovel") && Tools.HaveAlive("110_brush"));
        Assert.True(Game.Shown("110_house_inside/m_layerBoxOpen"));

        // Pushing the calendar comes before taking the club sign; the poster zoom is then closed
        // through its border.
        Game.Do("click 110_house_inside/m_zoneZoomPoster", "frames 20", "click 110_zoom_poster/m_zonePushCalendar", "frames 10", "click 110_zoom_poster/m_zoneTakeClubSign", "seconds 2");
        Assert.True(GameState.Has("110_time_looked") && Tools.HaveAlive("110_club_sign"));
        Game.Do("click 110_zoom_poster/zoom_border/close_zone", "seconds 1");

        Game.Give("108_nut");
        Game.Do("click 110_house_inside/m_zoneZoomWindow", "frames 20", "click 110_zoom_window/m_zoneTakeDiaryPage", "seconds 2", "click postcard_CE_chapter_05", "seconds 2");
        Assert.Contains("CE_chapter_05", Profiles.current.journal.pages);
        // The nut is picked from its inventory slot and clicked on the tip zone, not the apply
        // zone; this must show the squirrel tip and leave the nut in the inventory.
        Game.Do("click " + Game.Slot("108_nut"), "click 110_zoom_window/m_zoneTipSquirrel");
        Assert.Equal(Localization.GetString("110_squirrel_by_nut", "tips"), Game.Tip());
        Assert.True(Tools.HaveAlive("108_nut"));
        // Applied on the apply zone, the nut must be taken away by the squirrel.
        Game.Apply("108_nut", "110_zoom_window/m_zoneApplyNut");
        Game.Do("seconds 4");
        Assert.True(GameState.Has("110_squirrel_take_away_nut"));
        Game.Do("click 110_house_inside/m_zoneZoomWindow", "frames 20");
        // After reopening the zoom, the global hint candidate must point at the key zone, compared
        // as a Vector2 as in the laboratory.
        Assert.Equal((Vector2)Game.Find("110_zoom_window/m_zoneTakeKey").transform.position, Scene.CurrentScene.GlobalHintCandidate().Value);
        Game.Do("click 110_zoom_window/m_zoneTakeKey", "seconds 3");
        Assert.True(Tools.HaveAlive("110_key") && GameState.Has("110_zoom_window_disabled"));
        Game.Do("click 110_house_inside/portal_back", "seconds 1");
        // The back portal must lead to the tree.
        Assert.Equal("109_tree", Game.Top());
    }

    [Fact]
    public void UfoStreet111()
    {
        Game.Load("111_ufo_street");
        // The planets minigame portal is checked first from a fresh load.
        Game.Do("click 111_ufo_street/m_portalMgPlanets", "seconds 1");
        Assert.Equal("111_mg_planets", Game.Top());

        Game.Load("111_ufo_street");
        Game.Give("107_water");
        int pieces = Game.Pieces("106_planets");
        Game.Do("click 111_ufo_street/m_zoneZoomHole", "frames 20");
        // The water poured in the hole must reveal a planet whose pick-up adds one planet piece,
        // flag and disable the hole zoom, and show the water layer.
        Game.Apply("107_water", "111_zoom_hole/m_zoneApplyWater");
        Game.Do("seconds 2", "click 111_zoom_hole/m_zoneTakePlanet", "seconds 3");
        Assert.Equal(pieces + 1, Game.Pieces("106_planets"));
        Assert.True(GameState.Has("111_water_applied") && GameState.Has("111_zoom_hole_disabled"));
        Assert.True(Game.Shown("111_ufo_street/m_layerWater"));

        // The two minigame flags are set one after another, each followed by a reload: the vertex
        // portal is checked with only the planets one set, the forward portal with both.
        GameState.Set("111_mg_planets_complete", true);
        Game.Load("111_ufo_street");
        Game.Do("seconds 3", "click 111_ufo_street/m_portalMgVertex", "seconds 1");
        Assert.Equal("111_mg_vertex", Game.Top());
        GameState.Set("111_mg_vertex_complete", true);
        Game.Load("111_ufo_street");
        Game.Do("seconds 4", "click 111_ufo_street/m_portalForward", "seconds 1");
        Assert.Equal("112_ufo_inside", Game.Top());
        // Both forced completions are removed so later facts do not inherit them.
        GameState.Remove("111_mg_planets_complete");
        GameState.Remove("111_mg_vertex_complete");
    }

    [Fact]
    public void UfoInside112()
    {
        Game.Load("112_ufo_inside");
        Game.Do("click 112_ufo_inside/m_zonePushMedalPart", "frames 10");
        // The medal part cannot be pushed yet and must only show its tip.
        Assert.Equal(Localization.GetString("112_push_medal", "tips"), Game.Tip());

        Game.Give("107_benny_deaf");
        Game.Give("106_benny_silent");
        Game.Give("104_benny_blind");
        Game.Do("click 112_ufo_inside/m_zoneZoomTumbaLeft", "frames 20");
        // The silent Benny on the left stand must be refused with one of three wrong-tool tips, so
        // the assertion accepts any of wrong_tool_1 to wrong_tool_3, and the item must stay in the
        // inventory.
        Game.Apply("106_benny_silent", "112_tumba_left/m_zoneApplyBenny");
        Assert.Contains(Game.Tip(), new[] { 1, 2, 3 }.Select(i => Localization.GetString("wrong_tool_" + i, "tips")));
        Assert.True(Tools.HaveAlive("106_benny_silent"));
        // The right placements follow: blind on the left, silent in the center, and the rock
        // breaker taken on the right before the deaf one is applied there.
        Game.Apply("104_benny_blind", "112_tumba_left/m_zoneApplyBenny");
        Game.Do("seconds 3", "click 112_ufo_inside/m_zoneZoomTumbaCenter", "frames 20");
        Game.Apply("106_benny_silent", "112_tumba_center/m_zoneApplyBenny");
        Game.Do("seconds 3", "click 112_ufo_inside/m_zoneZoomTumbaRight", "frames 20", "click 112_tumba_right/m_zoneTakeBreaker", "seconds 2");
        Assert.True(Tools.HaveAlive("112_rock_breaker"));
        Game.Apply("107_benny_deaf", "112_tumba_right/m_zoneApplyBenny");
        Game.Do("seconds 3");
        // All three placement flags must be set and the silent Benny layer shown in the room.
        Assert.True(GameState.Has("104_benny_blind_took") && GameState.Has("106_benny_silent_took") && GameState.Has("107_benny_deaf_took"));
        Assert.True(Game.Shown("112_ufo_inside/m_layerBennySilent"));
        // The medal part taken after the placements must add exactly one medal piece before the
        // back portal leads to the street.
        int pieces = Game.Pieces("104_medal_parts");
        Game.Do("click 112_ufo_inside/m_zoneTakeMedalPart", "seconds 2");
        Assert.Equal(pieces + 1, Game.Pieces("104_medal_parts"));
        Game.Do("click 112_ufo_inside/portal_back", "seconds 1");
        Assert.Equal("111_ufo_street", Game.Top());
    }
}

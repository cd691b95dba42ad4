/*
 * Plays scenes through the Game helpers and checks the results in GameState, on-screen text, the
 * top screen and the inventory and hint panels. Game.Do takes command strings such as "click X",
 * "move X", "key X", "seconds N" and "frames N", and runs them in order. GameState is shared
 * between tests, so each test first removes the keys its steps depend on. Tests that add tools or
 * files save what was there before and put it back in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static void MouseAt(float x, float y)
    {
        // The panel reacts to the mouse only while time passes, so one second is played after each
        // move.
        Host.MouseMove(new Vector2(x, y));
        Game.Do("seconds 1");
    }

    [Fact]
    public void InventoryRefusesAWrongTool()
    {
        Game.Load("101_laboratory");
        // This key names both the zone and the tool it expects, 102_small_key, so applying
        // 102_drug has to be refused.
        GameState.Remove("101_zoom_shelf_m_zoneApplyKey_102_small_key_done");
        GameState.Remove("101_zoom_shelf_101_shelf_unused_done");
        Game.Give("102_drug");
        Game.Screen("101_zoom_shelf");

        Game.Apply("102_drug", "m_zoneApplyKey");
        Assert.Equal(Localization.GetString("wrong_tool_1", "tips"), Game.Text("m_tipText"));
        Assert.True(Tools.HaveAlive("102_drug"));
        // A refused tool leaves the zone usable, stays in the inventory and is no longer held.
        Assert.True(Game.Find("m_zoneApplyKey").GetComponent<ActiveZone>().visible);
        Assert.Null(InventoryPanel.instance.activeTool);
    }

    [Fact]
    public void MinigamePanelSkipsAfterItsCooldownAndOpensItsHelp()
    {
        Game.Load("101_laboratory");
        GameState.Remove("101_mg_oscillograph_complete");
        GameState.Remove("101_mg_oscillograph_m_zone_apply_chip_102_microscheme_done");
        Game.Give("102_microscheme");
        Game.Load("101_mg_oscillograph");
        // The minigame's skip and help buttons are used only after the chip is applied.
        Game.Apply("102_microscheme", "m_zone_apply_chip");

        // Right after the chip is applied, skip is still on cooldown, so the minigame stays the
        // top screen.
        Game.Do("click button_skip");
        Assert.Equal("101_mg_oscillograph", Game.Top());

        Game.Do("click button_help");
        Assert.Equal(Localization.GetString("101_mg_oscillograph", "help"), Game.Text("info_window/m_content"));
        Game.Do("click info_window/m_closeButton", "seconds 1");

        // Once 121 seconds have passed, skip asks for confirmation: No leaves the completion state
        // unset, and Yes followed by 3 seconds sets it.
        Game.Do("seconds 121");
        Game.Do("click button_skip");
        Game.Do("click m_btnNo", "frames 10");
        Assert.False(GameState.Has("101_mg_oscillograph_complete"));
        Game.Do("click button_skip", "click m_btnYes", "seconds 3");
        Assert.True(GameState.Has("101_mg_oscillograph_complete"));
    }

    [Fact]
    public void AHeldToolOpensTheHintScreen()
    {
        Game.Load("101_laboratory");
        GameState.Remove("101_zoom_bed_101_test_tube#3_done");
        Game.Screen("101_zoom_bed");
        Game.Give("102_drug");
        // With the cooldown set to zero, the hint button works at once.
        IngamePanel.instance.hintCooldown = 0f;
        // Clicking the slot puts the tool in hand, and the hint screen is then opened while it is
        // held.
        Game.Do("click " + Game.Slot("102_drug"));
        Game.Do("click m_hintButton", "frames 10");
        Assert.Equal("hint_screen", Game.Top());
        Game.Do("click hint_screen/m_btnClose", "seconds 1");
    }

    [Fact]
    public void ConsoleRunsAppsCommandsAndStaysClosedToThePlayer()
    {
        Game.Play();
        // With cheats off, the BackQuote key leaves the console hidden, but Console.Execute still
        // runs commands.
        Assert.False(App.CHEATS_ENABLED);
        Game.Do("key BackQuote");
        Assert.False(Console.visible);

        // setstate picks the value's type from its text: "true" gives a bool, "2.5" a float and
        // anything else a string.
        Assert.Equal("setting state p1_x to True as bool", Console.Execute("setstate p1_x true"));
        Assert.Equal("setting state p1_f to 2.5 as float", Console.Execute("setstate p1_f 2.5"));
        Assert.Equal("setting state p1_s to abc as string", Console.Execute("setstate p1_s abc"));
        Assert.Equal("abc", GameState.Get("p1_s"));
        Assert.Equal("not enough arguments", Console.Execute("setstate p1_x"));
        Console.Execute("loggamestates");
        var last = GameState.GetAll().Last();
        // loggamestates writes one "key is value" line per state and ends with the prompt, so the
        // last state is followed by "\n> ".
        Assert.Contains(last.Key + " is " + last.Value + "\n> ", Game.Text("console_text"));

        GameState.Remove("tool_101_objective");
        // addtool returns an empty string and writes one line per name to the console text: the
        // known tool is added, and the unknown name is reported.
        Assert.Equal("", Console.Execute("addtool 101_objective p1_no_tool"));
        Assert.True(Tools.HaveAlive("101_objective"));
        Assert.Contains("adding 101_objective to inventory\ntool p1_no_tool does not exist", Game.Text("console_text"));
        Assert.Equal("unknown command p1", Console.Execute("p1"));

        Assert.Equal("first argument should be integer", Console.Execute("loadlevel abc"));
        Assert.Equal("level not found", Console.Execute("loadlevel 99"));
        // The extra arguments resolve to the screen name that is returned, and ten frames later it
        // is the top screen.
        Assert.Equal("loading level 101_zoom_bed", Console.Execute("loadlevel 101 zoom 4"));
        Game.Do("frames 10");
        Assert.Equal("101_zoom_bed", Game.Top());
    }

    [Fact]
    public void APageFoundInPlayShowsItsLetterAndGoesIntoTheDiary()
    {
        Game.Load("11_lift");
        GameState.Remove("11_zoom_hole_m_zoneTakeDiaryPage_done");
        Game.Screen("11_zoom_hole");
        Game.Do("click m_zoneTakeDiaryPage", "seconds 1");
        // Taking the page opens a postcard titled with the chapter's letter, and clicking it adds
        // the chapter to the current profile's journal.
        Assert.Equal(Localization.GetString("chapter_02", "letters"), Game.Text("postcard_chapter_02/text_title"));
        Game.Do("click postcard_chapter_02", "seconds 2");
        Assert.Contains("chapter_02", Profiles.current.journal.pages);
    }

    [Fact]
    public void TutorialStartsWhenAskedAndIsSkipped()
    {
        // With these states cleared, the scene offers the tutorial again after two seconds, and
        // Yes starts it at its first text.
        GameState.Remove("show_yesno_dialog");
        GameState.Remove("tutorial_closed");
        GameState.Remove("tutorial_current_step");
        GameState.Remove("01_professor_first_dialog");
        GameState.Remove("01_laboratory_m_zoneFinalTakeHelmet_done");
        Game.Load("01_laboratory");
        Game.Do("seconds 2");
        Game.Do("click m_btnYes", "seconds 1");
        Assert.Equal(Localization.GetString("01_dialog", "tutorial"), Game.Text("tutorial/window/text_area"));
        // The button lies partly off the screen: the start clicks the part that is on it.
        Game.Do("click skip_button", "seconds 1");
        // The default of false makes a missing state count as not closed.
        Assert.True((bool)GameState.Get("tutorial_closed", false));
    }

    [Fact]
    public void BeholderEyesAreFoundAndCountedUpToAPlacesLast()
    {
        foreach (string state in new[] { "find_beholder_6", "show_big_beholder_6", "find_beholder_7", "show_big_beholder_7", "found_level_05_beholders" })
            GameState.Remove(state);
        Game.Load("05_head_street");
        // A finished standard game switches the score to its own key, so the test reads the same
        // key the game writes.
        string scoreState = GameState.Has("STANDART_GAME_HAS_COMPLETE") ? "beholder_score_CE" : "beholder_score";
        float score = (float)GameState.Get(scoreState, 0f);
        var errors = new System.IO.StringWriter();
        System.IO.TextWriter stderr = System.Console.Error;
        // Standard error goes to a buffer so that any "[Exception]" logged during the clicks can
        // be checked after it is restored.
        System.Console.SetError(errors);
        try
        {
            // Each eye is clicked in its hidden state and again when idle, and each one found adds
            // 1 to the score.
            Game.Do("click m_zoneEyeHide6", "seconds 3", "click m_zoneEyeIdle6", "seconds 4");
            Assert.True(GameState.Has("find_beholder_6"));
            Assert.Equal(score + 1, (float)GameState.Get(scoreState, 0f));
            Game.Do("click m_zoneEyeHide7", "seconds 3", "click m_zoneEyeIdle7", "seconds 4");
        }
        finally
        {
            System.Console.SetError(stderr);
        }
        Assert.Equal(score + 2, (float)GameState.Get(scoreState, 0f));
        // After the place's last eye, the title shows the done text, with line breaks turned into
        // spaces before comparing.
        Assert.Equal(Localization.GetString("beholder_done"), Game.Text("text_title").Replace("\n", " "));
        Assert.DoesNotContain("[Exception]", errors.ToString());
    }

    [Fact]
    public void TheCursorOverAZoneIsTheOneItsCodeSet()
    {
        GameState.Remove("101_zoom_bed_disabled");
        GameState.Set("101_laura_first_dialog", true);
        Game.Load("101_laboratory");
        Game.Do("move m_zoneZoomBed");
        Assert.Equal(Cursor.Type.Zoom, App.currentCursor);
        Assert.True(Host.IsShown(App.CurrentCursor.gameObject));

        Game.Give("102_drug");
        Game.Do("click " + Game.Slot("102_drug"), "move m_zoneZoomBed");
        // Holding a tool over the zone changes the cursor to the hand; clicking the slot again
        // drops the tool and brings back the zoom cursor.
        Assert.Equal(Cursor.Type.Hand, App.currentCursor);
        Game.Do("click " + Game.Slot("102_drug"), "move m_zoneZoomBed");
        Assert.Null(InventoryPanel.instance.activeTool);
        Assert.Equal(Cursor.Type.Zoom, App.currentCursor);
    }

    [Fact]
    public void FoundPiecesGoIntoTheInventoryAndAnIncompleteToolIsRefused()
    {
        foreach (string state in new[] { "tool_101_test_tube", "tool_101_test_tube_pieces", "101_zoom_bed_101_test_tube#3_done", "101_zoom_bed_disabled" })
            GameState.Remove(state);
        Game.Load("101_laboratory");
        Game.Screen("101_zoom_bed");
        Game.Do("click m_zoneTip");
        Assert.Equal(Localization.GetString("101_zoom_bed_scheme", "tips"), Game.Text("m_tipText"));

        Game.Do("click m_zoneTakeTestTube", "seconds 2");
        // Taking one piece of a three-piece tool hides its layer and labels the slot "1/3".
        Assert.Equal(1, Tools.Get("101_test_tube").piecesFound);
        Assert.DoesNotContain(Host.AllObjects, go => go.name == "m_layerTestTube" && Host.IsShown(go));
        Assert.Equal("1/3", Game.Text(Game.Slot("101_test_tube") + "/pctitle"));

        Game.Do("click " + Game.Slot("101_test_tube"), "seconds 1");
        // An incomplete tool cannot be taken in hand; clicking it only shows a tip.
        Assert.Null(InventoryPanel.instance.activeTool);
        Assert.Equal(Localization.GetString("incomplete_tool", "tips"), Game.Text("m_tipText"));
    }

    [Fact]
    public void InventoryOpensAtTheBottomLocksAndScrolls()
    {
        Game.Load("101_laboratory");
        // The test needs an unlocked panel to start, so a locked one is unlocked first.
        if (GameState.Has("inventory_locked"))
            Game.Do("click m_btnInventoryLocked");
        MouseAt(512f, 20f);
        Assert.True(InventoryPanel.instance.opened);
        MouseAt(512f, 400f);
        Assert.False(InventoryPanel.instance.opened);

        Game.Do("click m_btnInventoryUnlocked");
        MouseAt(512f, 20f);
        MouseAt(512f, 400f);
        // While locked, the panel stays open after the mouse moves away, and the lock is also
        // stored in GameState.
        Assert.True(InventoryPanel.instance.opened);
        Assert.True(GameState.Has("inventory_locked"));
        Game.Do("click m_btnInventoryLocked");
        MouseAt(512f, 20f);
        MouseAt(512f, 400f);
        Assert.False(InventoryPanel.instance.opened);

        // At most eight single-piece tools that are not held yet, so the panel has enough tools to
        // scroll.
        string[] extra = Tools.Registered().Values.Where(t => t.pieces == 1 && !Tools.HaveAlive(t.name)).Take(8).Select(t => t.name).ToArray();
        // A null entry means the tool had no state, and the finally block then removes the state
        // instead of setting it.
        object[] before = extra.Select(t => GameState.Get("tool_" + t, null)).ToArray();
        try
        {
            Game.Give(extra);
            Tool[] shown = InventoryPanel.instance.slots.Select(s => s.tool).ToArray();
            Game.Do("click m_buttonScrollRight", "seconds 1");
            // Scrolling right shifts the tools by one slot; comparing shown.Skip(1) with six slots
            // works only if seven slots exist, which the next line checks by their distinct screen
            // points.
            Assert.Equal(shown.Skip(1), InventoryPanel.instance.slots.Take(6).Select(s => s.tool));
            Assert.Equal(7, InventoryPanel.instance.slots.Select(s => Host.ScreenPointOf(s.gameObject)).Distinct().Count());
            Tool last = InventoryPanel.instance.slots[6].tool;
            Game.Do("click " + Game.Slot(last.name));
            Assert.Equal(last, InventoryPanel.instance.activeTool);
            // The second click puts the tool back before scrolling left, which must restore the
            // first view.
            Game.Do("click " + Game.Slot(last.name));
            Game.Do("click m_buttonScrollLeft", "seconds 1");
            Assert.Equal(shown, InventoryPanel.instance.slots.Select(s => s.tool));
        }
        finally
        {
            for (int i = 0; i < extra.Length; i++)
            {
                if (before[i] == null)
                    GameState.Remove("tool_" + extra[i]);
                else
                    GameState.Set("tool_" + extra[i], before[i]);
            }
            // Rebuilds the panel from the restored tool states.
            InventoryPanel.Reload(true);
        }
    }
}

/*
 * Drives the running game through the Game, Host and App helpers to check the extras features end
 * to end: achievement parts, the dreamcatcher, wallpaper and screensaver viewers, the bonus
 * chapter, the strategy guide and the more-games screen. Each test first sets or clears the
 * GameState flags it depends on, then loads a scene and sends a scripted run of moves, clicks and
 * waits through Game.Do. It then asserts on flags, shown text, the current scene or screen,
 * registry values and files on disk. All tests share one GameState, so the bonus test removes the
 * flags it set before it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
    /// <summary>
    /// Registry key where the viewer test checks the wallpaper style and screensaver values the
    /// game writes.
    /// </summary>
    const string Desktop = @"HKEY_CURRENT_USER\Control Panel\Desktop";

    // Chapter titles share one object name: the one with the given text is clicked.
    static void ClickText(string text)
    {
        // First throws when no shown object has a TextMesh with exactly this text, so a misspelt
        // or hidden title fails here. GetComponent is null-checked first because not every shown
        // object has a TextMesh.
        GameObject go = Host.AllObjects.First(o => Host.IsShown(o) && o.GetComponent<TextMesh>() != null && o.GetComponent<TextMesh>().text == text);
        Game.Press(Host.ScreenPointOf(go));
    }

    [Fact]
    public void AnAchievementPartEarnedInPlayIsShownAndThenPlacedOnTheAchievementsScreen()
    {
        Game.Play();
        // Clearing these makes the desert scene a first entry and leaves part 11 neither found nor
        // placed.
        foreach (string state in new[] { "35_first_in", "find_achievements_part_11", "part_in_right_pos_11", "achievements_main_index" })
            GameState.Remove(state);
        Game.Load("35_desert");
        // Six seconds lets the scene award part 11 and show its message on the achievements panel.
        Game.Do("seconds 6");
        Assert.True(GameState.Has("find_achievements_part_11"));
        Assert.Equal(Localization.GetString("newpart_11", "achievements"), Game.Text("achievements_panel/panel/text"));
        Game.Do("seconds 5");

        // The panel shows in its middle the found, unplaced part at achievements_main_index in their order: put part 11 there.
        GameState.Set("achievements_main_index", (float)Enumerable.Range(0, 11).Count(i => GameState.Has("find_achievements_part_" + i) && !GameState.Has("part_in_right_pos_" + i)));
        Game.Load("achievements_screen");
        // The left layer panel is hovered and given a second to show before part 11's layer and
        // then its zone are clicked.
        Game.Do("move m_layerPanelLeft", "seconds 1", "click m_layersBenny_11", "click m_zonesBenny_11");

        Assert.True(GameState.Has("part_in_right_pos_11"));

        // Each placed part saves the panel's place: of three parts, the last is placed from the end and the first after
        // rewinding; the screen opened again shows the one left, and it is placed too.
        foreach (string state in AchievementsScreen.GetStateNames())
            GameState.Remove(state);
        // The index is cleared along with the screen's states so the panel starts from its default
        // place, with only parts 0 to 2 found.
        GameState.Remove("achievements_main_index");
        foreach (int i in new[] { 0, 1, 2 })
            GameState.Set("find_achievements_part_" + i, true);
        Game.Load("achievements_screen");
        Game.Do("move m_layerPanelLeft", "seconds 1", "click m_buttonUp", "seconds 1", "click m_layersBenny_2", "click m_zonesBenny_2",
            "click m_buttonDown", "seconds 1", "click m_layersBenny_0", "click m_zonesBenny_0");
        // With parts 2 and 0 placed, part 1 is the only one left, so this reopening checks that
        // the saved place still shows it without scrolling.
        Game.Load("achievements_screen");
        Game.Do("move m_layerPanelLeft", "seconds 1", "click m_layersBenny_1", "click m_zonesBenny_1");

        Assert.True(new[] { 0, 1, 2 }.All(i => GameState.Has("part_in_right_pos_" + i)));
    }

    [Fact]
    public void TheDreamcatchersLastPartPutInPlaceGivesTheDreamcatcher()
    {
        Game.Play();
        // A value of 2 marks a part as placed, matching the check after the drag; part 15 is left
        // at 1, found but not placed.
        for (int i = 1; i <= 14; i++)
            GameState.Set("dreamcatcher_part" + i, 2f);
        GameState.Set("dreamcatcher_part15", 1f);
        GameState.Set("DreamCatcher_found", 15f);
        // Removed so the tool can only come from placing the last part.
        GameState.Remove("get_dreamcatcher_tool");
        App.StartPlaying("06_cemetry");
        Game.Do("frames 10");
        // Kept so the test can check that finishing the dreamcatcher returns to the same scene.
        string location = Scene.CurrentScene.name;
        Game.Do("click m_zoneCatcher", "frames 10");
        var part = Game.Get<DreamcatcherItem>("dreamcatcher_screen/dreamcatcher_part15");
        Assert.False(part.inRightPos);

        // The drop point is the part's win position less InventoryPanel.iconSeek.
        Game.Drag(Host.ScreenPointOf(part.gameObject), (Vector2)part.getWinPos - InventoryPanel.iconSeek);
        // Twelve seconds covers the completion sequence before the reward and scene are checked.
        Game.Do("seconds 12");

        Assert.Equal(2f, GameState.Get("dreamcatcher_part15"));
        Assert.True(Tools.Have("40_dreamcatcher"));
        Assert.Equal(location, Scene.CurrentScene.name);
    }

    [DllImport("user32.dll")]
    static extern int SystemParametersInfo(uint action, uint param, StringBuilder value, uint winIni);

    // The desktop wallpaper's file, as Windows gives it (SPI_GETDESKWALLPAPER).
    static string Wallpaper()
    {
        // 260 characters is the Windows MAX_PATH length, also passed as the buffer size.
        var path = new StringBuilder(260);
        SystemParametersInfo(0x73, 260, path, 0);
        return path.ToString();
    }

    [Fact]
    public void ViewersPageTheirImagesAndSetOrSaveTheOneShown()
    {
        Game.Load("wallpaper_screen");
        Assert.True(Game.Shown("m_viewer/wallpaper_0"));
        Game.Do("click wallpaper_screen/m_btnRight", "seconds 1");
        Assert.False(Game.Shown("m_viewer/wallpaper_0"));
        Assert.True(Game.Shown("m_viewer/wallpaper_1"));
        Game.Do("click wallpaper_screen/m_btnSet");
        Assert.Equal(Localization.GetString("WALLPAPER_SET", "common"), Game.Text("message_dialog/m_text"));
        Assert.Equal("2", Registry.GetValue(Desktop, "WallpaperStyle", null));
        // One page right from wallpaper_0, so the second image is the one set.
        Assert.Equal(Application.dataPath + "/extra_data/wallpapers/wallpaper_1.bmp", Wallpaper());
        Game.Do("click message_dialog/m_btnOk", "frames 30", "click m_buttonScreensaver");

        Game.Do("click screensaver_screen/m_btnRight", "seconds 1", "click screensaver_screen/m_btnSet");

        Assert.Equal(Localization.GetString("SCREENSAVER_SET", "common"), Game.Text("message_dialog/m_text"));
        Assert.Equal(Application.dataPath + "/extra_data/screensaver/Dreamscapes_TheSandman.scr", Registry.GetValue(Desktop, "SCRNSAVE.EXE", null));
        Assert.Equal("1", Registry.GetValue(Desktop, "ScreenSaveActive", null));
        var config = new StringTable();
        // The game's own settings file in the profile save folder also records the chosen
        // screensaver video.
        config.Load(Path.Combine(Profiles.GetSavePath(), "app.config"));
        Assert.Equal("screensaver_1.ogv", config.GetString("current_scr"));
        Game.Do("click message_dialog/m_btnOk", "frames 30");
        // Dismissing the dialog leaves the screensaver screen on top rather than returning to the
        // wallpaper screen.
        Assert.Equal("screensaver_screen", Game.Top());

        // The player's Pictures folder, which Windows always has.
        string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        // CreateDirectory does nothing when the folder exists.
        Directory.CreateDirectory(pictures);
        // Two pages right from the first image reaches concept_2.
        Game.Do("click m_buttonConceptArt", "frames 10", "click concept_art_screen/m_btnRight", "seconds 1", "click concept_art_screen/m_btnRight", "seconds 1");
        Assert.True(Game.Shown("m_viewer/concept_2"));
        Game.Do("click concept_art_screen/m_btnSave");
        // StartsWith is used because the message has more text after the localized prefix.
        Assert.StartsWith(Localization.GetString("SAVED_TO", "common"), Game.Text("message_dialog/m_text"));
        Assert.True(File.Exists(Path.Combine(pictures, "concept_2.jpg")));
    }

    [Fact]
    public void BonusChapterWaitsForTheMainStoryAndItsReplayKeepsTheAchievements()
    {
        Game.Play();
        // Without the main-story flag, Play must show the completion message instead of starting.
        GameState.Remove("STANDART_GAME_HAS_COMPLETE");
        Game.Load("bonus_gameplay_screen");
        Game.Do("click m_buttonPlay");
        Assert.Equal(Localization.GetString("extra_se_complete", "common"), Game.Text("message_dialog/m_text"));
        Game.Do("click message_dialog/m_btnOk", "frames 30");

        // These are set so the replay can be seen to keep achievement part 7 while resetting the
        // collector's completion and the first dialog.
        foreach (string state in new[] { "STANDART_GAME_HAS_COMPLETE", "COLLECTORS_GAME_HAS_COMPLETE", "find_achievements_part_7", "101_laura_first_dialog" })
            GameState.Set(state, true);
        Game.Do("click m_buttonPlay", "click yesno_dialog/m_btnYes", "frames 20");

        Assert.Equal("101_laboratory", Scene.CurrentScene.name);
        Assert.True(GameState.Has("find_achievements_part_7") && GameState.Has("COLLECTORS_GAME_FIRST_IN"));
        Assert.False(GameState.Has("COLLECTORS_GAME_HAS_COMPLETE") || GameState.Has("101_laura_first_dialog"));
        // Starting the chapter must remove the extras panel.
        Assert.True(ExtrasPanel.instance == null);
        // Cleanup so later tests do not see the main story as complete or the chapter as entered.
        GameState.Remove("STANDART_GAME_HAS_COMPLETE");
        GameState.Remove("COLLECTORS_GAME_FIRST_IN");
    }

    [Fact]
    public void StrategyGuideOpensAChaptersPageAndClosesBackToTheLevel()
    {
        Game.Load("101_laboratory");
        StrategyGuideScreen.Load();
        Program.RunFrames(10);
        // On the contents page the page number is not drawn.
        Assert.False(Game.Get<Renderer>("strategy_guide/m_pageIndexText").enabled);

        ClickText("The storage room");

        // The storage room chapter opens on page 2.
        Assert.Equal("2", Game.Text("strategy_guide/m_pageIndexText"));
        Assert.Contains(Host.AllObjects, o => Host.IsShown(o) && o.GetComponent<TextMesh>() != null && o.GetComponent<TextMesh>().text.Contains("Find the blue and the red fuses."));
        Game.Do("click strategy_guide/m_btnClose", "frames 20");
        Assert.Equal("101_laboratory", Scene.CurrentScene.name);
    }

    [Fact]
    public void MoreGamesDescribesTheGameUnderTheMouseAndCloses()
    {
        Game.Load("main_menu");
        App.LoadScreen("more_solvelix_games");
        // Hovering the first game's zone shows its description and title.
        Game.Do("frames 10", "move m_zonesGames_1");
        Assert.True(Game.Shown("more_solvelix_games/m_gameDescription"));
        Assert.Equal(Localization.GetString("game1title", "mpx"), Game.Text("more_solvelix_games/m_gameTitle"));

        Game.Do("click more_solvelix_games/m_buttonClose", "frames 30");

        Assert.Equal("main_menu", Game.Top());
    }
}

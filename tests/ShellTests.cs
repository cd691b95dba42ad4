/*
 * Tests a Unity game's shell (start, logos, menus, profiles, options, pause, dialogs, credits and
 * trial) by driving it through Game helpers. Game.Do takes string commands such as "click",
 * "frames", "seconds", "key", "type" and "focus". The tests then check the top screen, shown
 * objects, saved profiles and app state. StartFirst runs this class's collection before the
 * others, and runs the start test before the other cases in this class. Tests share static and
 * saved state, so Host.quitRequested is set back to false after each test that sets it, and
 * GameState entries are removed before they are relied on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The start's test sees the link message only before any other test leaves it: it runs first.
[assembly: TestCollectionOrderer("StartFirst", "Tests")]

/// <summary>
/// Serves both as the collection orderer named by the assembly attribute and as the case orderer
/// named on ShellTests.
/// </summary>
public class StartFirst : ITestCollectionOrderer, ITestCaseOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
    {
        // Key 0 puts a collection whose display name ends in " ShellTests" first. OrderBy is
        // stable, so every other collection keeps its given order behind it.
        return collections.OrderBy(c => c.DisplayName.EndsWith(" ShellTests") ? 0 : 1);
    }

    public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> cases) where T : ITestCase
    {
        // Only methods whose name begins with "StartShows" get key 0, so
        // StartShowsTheLinkMessageAndQuitsWhenItIsAnswered runs first and the rest keep their
        // order.
        return cases.OrderBy(c => c.TestMethod.Method.Name.StartsWith("StartShows") ? 0 : 1);
    }
}

[TestCaseOrderer("StartFirst", "Tests")]
public class ShellTests
{
    [Fact]
    public void StartShowsTheLinkMessageAndQuitsWhenItIsAnswered()
    {
        Game.Start();
        Assert.Equal(Localization.GetString("nolink_message"), Game.Find("message_dialog/m_text").GetComponent<TextMesh>().text);
        // Guards against a passing equality when the lookup fails and returns the key itself.
        Assert.NotEqual("nolink_message", Localization.GetString("nolink_message"));

        Game.Do("click message_dialog/m_btnOk");

        Assert.True(Host.quitRequested);
        // Reset because the flag is static and MainMenuButtonsOpenTheirScreensAndExitAsksFirst
        // asserts it is false.
        Host.quitRequested = false;
    }

    [Fact]
    public void LogosEndInTheMainMenuWithItsAnimatedLogo()
    {
        Game.Screen("publisher_logo");
        Game.Do("seconds 1");
        Assert.Equal("main_menu", Game.Top());
        Assert.True(Game.Shown("main_menu/animated_logo"));

        // The shaman logo lasts longer than two seconds but no more than four, so the same screen
        // is checked at both times.
        Game.Screen("shaman_logo");
        Game.Do("seconds 2");
        Assert.Equal("shaman_logo", Game.Top());
        Game.Do("seconds 2");
        Assert.Equal("main_menu", Game.Top());
    }

    [Fact]
    public void PlayerGoesFromThePublisherLogoToTheFirstLevelByClicksAndPlayGoesOnThereLater()
    {
        Game.Screen("publisher_logo");
        // A game type of -1, an empty last level and removed states are expected to send Play to
        // mode_select instead of an earlier level.
        Profiles.current.options.gameType = -1;
        Profiles.current.lastLevel = string.Empty;
        GameState.Remove("01_laboratory_m_zoneFinalTakeHelmet_done");
        GameState.Remove("show_yesno_dialog");
        Game.Do("seconds 1", "click m_playButton", "frames 10");
        Assert.Equal("mode_select", Game.Top());

        Game.Do("click m_checkBoxExpert", "click m_buttonOK", "frames 30");

        Assert.Equal((int)GameType.Expert, Profiles.current.options.gameType);
        Assert.Equal("01_laboratory", Scene.CurrentScene.name);
        Assert.True(Game.Shown("m_menuButton") && Game.Shown("item_slot1"));

        // After answering the level's dialog with No, Play from the menu is expected to resume
        // 01_laboratory rather than open mode_select.
        Game.Do("seconds 1.5", "click m_btnNo", "frames 10", "click m_menuButton", "seconds 0.5", "click m_playButton", "frames 30");
        Assert.Equal("01_laboratory", Scene.CurrentScene.name);
        Assert.Equal("01_laboratory", Game.Top());
    }

    [Fact]
    public void MainMenuButtonsOpenTheirScreensAndExitAsksFirst()
    {
        // Each button name is paired with the screen it should open, and main_menu is reopened
        // every time so each click starts from the menu.
        foreach (string[] pair in new[] { new[] { "m_optionsButton", "options" }, new[] { "m_creditsButton", "credits" },
            new[] { "m_btnProfile", "profiles" }, new[] { "m_achievementsButton", "achievements_screen" } })
        {
            Game.Screen("main_menu");
            Game.Do("click main_menu/" + pair[0], "frames 10");
            Assert.Equal(pair[1], Game.Top());
        }
        Game.Screen("main_menu");
        Assert.False(Game.Shown("m_solvelixGamesButton") || Game.Shown("m_extrasButton") || Game.Shown("m_solvelixExtrasButton"));

        // The first exit is declined and must leave the menu up with no quit; the second is
        // accepted.
        Game.Do("click main_menu/m_exitButton", "frames 10", "click m_btnNo", "frames 10");
        Assert.Equal("main_menu", Game.Top());
        Assert.False(Host.quitRequested);
        Game.Do("click main_menu/m_exitButton", "frames 10", "click m_btnYes");
        Assert.True(Host.quitRequested);
        Host.quitRequested = false;
    }

    [Fact]
    public void ATakenToolIsStillInTheInventoryAfterQuittingThroughTheMainMenuAndStartingAgain()
    {
        // These states are cleared so the hammer can be taken again on repeated runs with saved
        // state.
        foreach (string state in new[] { "tool_02_hammer", "02_take_hammer", "02_zoom_board_m_zoneTakeHammer_done", "02_zoom_board_disabled" })
            GameState.Remove(state);
        Game.Load("02_storage_room");
        Game.Do("click 02_storage_room/m_zoneBoard", "seconds 1", "click 02_zoom_board/m_zoneTakeHammer", "seconds 3");
        Assert.True(Tools.HaveAlive("02_hammer"));
        Game.Do("click m_menuButton", "seconds 0.5", "click main_menu/m_exitButton", "frames 10", "click m_btnYes");
        Assert.True(Host.quitRequested);
        Host.quitRequested = false;

        // A new start reads the profiles saved in the folder (App's statics outlive a start in one process, so not App).
        Profiles.Load();
        Game.Load("02_storage_room");
        Assert.True(GameState.Has("02_take_hammer"));
        // Game.Slot gives the path of the slot holding the tool, and its InventorySlot must still
        // name the hammer after the reload.
        Assert.Equal("02_hammer", Game.Find(Game.Slot("02_hammer")).GetComponent<InventorySlot>().tool.name);
    }

    [Fact]
    public void ProfilesAreCreatedChosenDeletedAndSaved()
    {
        Game.Screen("main_menu");
        Game.Do("click main_menu/m_btnProfile", "frames 10", "click profiles/m_btnNew", "frames 10");
        // OK and Return with no name typed must leave newProfile on top.
        Game.Do("click newProfile/m_btnOk", "key Return", "frames 10");
        Assert.Equal("newProfile", Game.Top());

        Game.Do("type Ann", "key Return", "frames 10", "click textZone2", "click profiles/m_btnOk", "frames 10");
        // The menu shows the name upper-cased, while the saved profile keeps "Ann".
        Assert.Equal("ANN", Game.Find("main_menu/m_playerName").GetComponent<TextMesh>().text);
        // Reloading reads what was saved, so the asserts check the saved data and not just the
        // in-memory profile.
        Profiles.Load();
        Assert.Equal(new[] { "tester", "Ann" }, Profiles.GetProfileNames());
        Assert.Equal("Ann", Profiles.current.name);

        // textZone2 selects the second profile (Ann); after the Yes confirmation, the current
        // profile falls back to tester.
        Game.Do("click main_menu/m_btnProfile", "frames 10", "click textZone2", "click profiles/m_btnDelete", "frames 10", "click m_btnYes", "frames 10");
        Game.Do("click profiles/m_btnOk", "frames 10");
        Profiles.Load();
        Assert.Equal(new[] { "tester" }, Profiles.GetProfileNames());
        Assert.Equal("tester", Profiles.current.name);
    }

    [Fact]
    public void OptionsAreAppliedAtOnceSavedByOkAndUndoneByCancel()
    {
        // The starting values are kept to check that Escape undoes the changes later.
        float sound = AudioSystem.SoundVolume;
        bool full = UnityEngine.Screen.fullScreen;
        Game.Screen("main_menu");
        Game.Do("click main_menu/m_optionsButton", "frames 10", "click m_sliderMusicVolume", "click m_fullScreenCheckBox", "click m_customCursorCheckBox");
        // The music change must already apply to the playing track before OK is pressed.
        Assert.Equal(0.5f, App.instance.GetComponents<AudioSource>().First(s => s.clip.name == "sand_man_12" && s.isPlaying).volume);
        Assert.Equal(!full, UnityEngine.Screen.fullScreen);
        Assert.True(App.useSystemCursor);

        Game.Do("click m_buttonOK", "frames 10");
        // A fresh Profile loaded by name reads back what OK wrote.
        var saved = new Profile(Profiles.current.name);
        saved.Load();
        Assert.Equal(0.5f, saved.options.musicVolume);
        Assert.Equal(!full, saved.options.fullScreen);
        // With the custom cursor unchecked, App.useSystemCursor is true.
        Assert.False(saved.options.customCursor);

        Game.Do("click main_menu/m_optionsButton", "frames 10", "click m_fullScreenCheckBox", "click m_customCursorCheckBox", "click m_regularModeCheckBox", "click m_buttonOK", "frames 10");
        // Changes are made and then dropped with Escape: full screen, cursor and sound return to
        // their values, and the game type stays Regular, not Expert.
        Game.Do("click main_menu/m_optionsButton", "frames 10", "click m_sliderSoundVolume", "click m_fullScreenCheckBox", "click m_expertModeCheckBox", "key Escape", "frames 10");
        Assert.Equal(full, UnityEngine.Screen.fullScreen);
        Assert.False(App.useSystemCursor);
        Assert.Equal(sound, AudioSystem.SoundVolume);
        Assert.Equal((int)GameType.Regular, Profiles.current.options.gameType);
        Assert.Equal("main_menu", Game.Top());
    }

    [Fact]
    public void PauseAndTheInGamePanelsMenuHintAndDiary()
    {
        Game.Load("101_zoom_bed");
        IngamePanel.SetHintButtonIgnoreMouse(false);
        // With focus off, the pause screen takes the click, so the test tube is not taken.
        Game.Do("focus off", "frames 10", "click m_zoneTakeTestTube");
        Assert.Equal("pause_screen", Game.Top());
        Assert.False(Tools.Have("101_test_tube#3"));
        Game.Do("focus on", "frames 10");
        Assert.Equal("101_zoom_bed", Game.Top());

        Game.Do("click m_hintButton", "frames 5");
        Assert.True(Game.Shown("m_hintCircle"));
        // The positions are compared as Vector2, so only x and y must match.
        Assert.Equal((Vector2)Game.Find("m_zoneTakeTestTube").transform.position, (Vector2)Game.Find("m_hintCircle").transform.position);

        // The diary is activated first so its button can open diary_screen.
        IngamePanel.instance.ActivateDiary();
        Game.Do("frames 60", "click m_buttonDiary", "seconds 1.5");
        Assert.Equal("diary_screen", Game.Top());

        Game.Load("101_zoom_bed");
        Game.Do("seconds 0.5", "click m_menuButton", "seconds 0.5");
        Assert.Equal("main_menu", Game.Top());
        // Back in the menu, the in-game panel's controls must all be off screen.
        Assert.False(OnScreen("m_menuButton") || OnScreen("m_hintButton") || OnScreen("m_zoneCatcher") || OnScreen("m_transitionButton"));
    }

    static bool OnScreen(string name)
    {
        // Game.At gives the object's screen point. A point counts only if x is in [0, width) and y
        // is in [0, height); at a width of 1920, x = 1920 is off screen.
        Vector2 point = Game.At(name);
        return point.x >= 0f && point.x < UnityEngine.Screen.width && point.y >= 0f && point.y < UnityEngine.Screen.height;
    }

    [Fact]
    public void AnOpenDialogTakesTheClicksMeantForTheMenuBeneathUntilItIsAnswered()
    {
        Game.Screen("main_menu");
        // While the exit dialog is open, a click meant for options must leave yesno_dialog on top.
        Game.Do("click main_menu/m_exitButton", "frames 10", "click main_menu/m_optionsButton", "frames 10");
        Assert.Equal("yesno_dialog", Game.Top());

        Game.Do("click m_btnNo", "frames 10");
        Assert.Equal("main_menu", Game.Top());
        Game.Do("click main_menu/m_optionsButton", "frames 10");
        Assert.Equal("options", Game.Top());
    }

    [Fact]
    public void CreditsCloseOrScrollToTheirEndIntoTheMainMenu()
    {
        Game.Screen("credits");
        Game.Do("click m_btnClose", "frames 10");
        Assert.Equal("main_menu", Game.Top());

        Game.Screen("credits");
        // After 30 frames the thanks text is expected to be shown; after 60 more seconds the
        // credits end in main_menu.
        Game.Do("frames 30");
        Assert.True(Game.Shown("ScrolledArea/thanks"));
        Game.Do("seconds 60");
        Assert.Equal("main_menu", Game.Top());
    }

    [Fact]
    public void TrialCountsPlayedMinutesAndIsNotPassedWhenTheyAreUsedUp()
    {
        AppState.Set("solvelix_trial_time", 0f);
        Game.Screen("solvelix_trial_screen");
        Assert.False(UnityEngine.Screen.fullScreen);
        Game.Do("click m_buttonPlay", "frames 10");
        Assert.Equal("publisher_logo", Game.Top());
        Game.Do("seconds 61");
        // After 61 seconds of play, 60 is expected to be recorded, so only whole minutes are
        // added.
        Assert.Equal(60f, (float)AppState.Get("solvelix_trial_time", 0f));

        // 3600 seconds are 60 minutes. The progress text is expected to put 0 before the 60-minute
        // total, and Play must then stay on the trial screen.
        AppState.Set("solvelix_trial_time", 3600f);
        Game.Screen("solvelix_trial_screen");
        Assert.Equal("0 " + Localization.GetString("time_of", "mpx") + " 60 " + Localization.GetString("time_minutes", "mpx"),
            Game.Find("m_progressText").GetComponent<TextMesh>().text);
        Game.Do("click m_buttonPlay", "frames 10");
        Assert.Equal("solvelix_trial_screen", Game.Top());
        Game.Do("click m_buttonBuy");
        Assert.True(Host.quitRequested);
        Host.quitRequested = false;

        Game.Screen("end_of_demo");
        Game.Do("click m_buttonBack", "frames 10");
        Assert.Equal("main_menu", Game.Top());
        // Leaving end_of_demo restores the profile's full-screen setting, which
        // solvelix_trial_screen had turned off.
        Assert.Equal(Profiles.current.options.fullScreen, UnityEngine.Screen.fullScreen);
    }
}

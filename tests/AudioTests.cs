/*
 * Checks level and music-screen audio by loading them through Game and looking on App's object for
 * an AudioSource that is playing the named clip.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
    static AudioSource Playing(string clip)
    {
        // Gives the first playing source on App whose clip has that name, or null when none plays
        // it. The check after leaving the level relies on that null.
        return App.instance.GetComponents<AudioSource>().FirstOrDefault(s => s.clip.name == clip && s.isPlaying);
    }

    [Fact]
    public void ALevelsInternoiseLoopsWhileInItAndStopsWhenItIsLeft()
    {
        Game.Load("06_cemetry");
        Game.Do("seconds 2");
        Assert.True(Playing("06_idle").loop);

        Game.Load("main_menu");

        Assert.Null(Playing("06_idle"));
    }

    [Fact]
    public void MusicUnlockedInPlayIsListedInTheMusicScreenAndPlaysFromThere()
    {
        Game.Load("26_amusement_entrance");
        Assert.Contains("26_lunapark", AudioSystem.unlockedMusic);

        Game.Load("music_screen");
        string title = Localization.GetString("music_26_lunapark", "music");
        // The track row is found through its child text named "name" that shows the localized
        // title. The click command takes the row's own name, so the text's parent is used.
        GameObject track = Game.Find("music_screen").GetComponentsInChildren<LocalizedText>().First(t => t.name == "name" && t.Text == title).transform.parent.gameObject;
        Game.Do("click " + track.name);

        Assert.Equal(title, Game.Text("music_screen/m_currentTrackName"));
        Assert.True(Playing("26_lunapark").loop);
    }

}

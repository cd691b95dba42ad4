using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
    static AudioSource Playing(string clip)
    {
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
    public void ASoundPlaysUntilItsClipEnds()
    {
        if (ExtrasPanel.instance == null)
            Game.Screen("extras_panel");
        Game.Do(Game.Shown("extras_panel/m_btnLock") ? "click extras_panel/m_btnLock" : "click extras_panel/m_btnUnlock");
        AudioSource sound = App.instance.GetComponents<AudioSource>().First(s => s.clip.name.StartsWith("inventory_") && s.isPlaying);

        Game.Do("seconds " + (sound.clip.length - 0.2f));
        Assert.True(sound.isPlaying);
        Game.Do("seconds 0.3");
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void MusicUnlockedInPlayIsListedInTheMusicScreenAndPlaysFromThere()
    {
        Game.Load("26_amusement_entrance");
        Assert.Contains("26_lunapark", AudioSystem.unlockedMusic);

        Game.Load("music_screen");
        string title = Localization.GetString("music_26_lunapark", "music");
        GameObject track = Game.Find("music_screen").GetComponentsInChildren<LocalizedText>().First(t => t.name == "name" && t.Text == title).transform.parent.gameObject;
        Game.Do("click " + track.name);

        Assert.Equal(title, Game.Text("music_screen/m_currentTrackName"));
        Assert.True(Playing("26_lunapark").loop);
    }

    [Fact]
    public void MusicVolumeSetInTheOptionsChangesThePlayingMusicAndIsSavedWithTheProfile()
    {
        Game.Load("main_menu");
        Game.Do("click m_optionsButton", "click m_sliderMusicVolume");
        Assert.Equal(0.5f, Playing("sand_man_12").volume);

        Game.Do("click m_buttonOK");

        var saved = new Profile(Profiles.current.name);
        saved.Load();
        Assert.Equal(0.5f, saved.options.musicVolume);
    }
}

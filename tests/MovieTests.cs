/*
 * Writes small WebM files where the game loads its movies, then plays the intro and outro levels
 * to check subtitles, a click skip and which level or screen follows. The movie and subtitle files
 * are deleted in a finally block.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MovieTests
{
    static byte[] Element(byte[] id, params byte[][] content)
    {
        byte[] body = content.SelectMany(b => b).ToArray();
        // The length is a lead byte 0x10 followed by the body length's low 24 bits, big-endian, so
        // a 6-byte body gets 10 00 00 06.
        return id.Concat(new byte[] { 0x10, (byte)(body.Length >> 16), (byte)(body.Length >> 8), (byte)body.Length }).Concat(body).ToArray();
    }

    // A WebM of the given number of 40 ms video frames, where the game looks for its movies.
    static string WriteMovie(string name, int frames)
    {
        byte[] track = Element(new byte[] { 0xAE }, new byte[] { 0xD7, 0x81, 0x01, 0x83, 0x81, 0x01, 0x23, 0xE3, 0x83, 0x84, 0x02, 0x62, 0x5A, 0x00 });
        // The same six-byte block is repeated once per frame, so 250 frames make a 1500-byte body
        // with the length bytes 10 00 05 DC.
        byte[] cluster = Element(new byte[] { 0x1F, 0x43, 0xB6, 0x75 }, Enumerable.Repeat(new byte[] { 0xA3, 0x84, 0x81, 0x00, 0x00, 0x80 }, frames).ToArray());
        string path = Path.Combine(Application.dataPath, "extra_data/movie/" + name + ".zpv");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, Element(new byte[] { 0x18, 0x53, 0x80, 0x67 }, Element(new byte[] { 0x16, 0x54, 0xAE, 0x6B }, track), cluster));
        return path;
    }

    [Fact]
    public void IntroShowsItsSubtitlesIsSkippedByAClickAndGoesOnToTheFirstLevel()
    {
        Game.Play();
        GameState.Remove("01_laboratory_m_zoneFinalTakeHelmet_done");
        // At 40 ms each, 250 frames run for 10 seconds, which outlasts the subtitle cue that ends
        // at 5 seconds.
        string movie = WriteMovie("intro_w768", 250);
        string srt = Path.Combine(Application.dataPath, "Resources/text/en/00_intro.srt");
        File.WriteAllText(srt, "1\n00:00:00,100 --> 00:00:05,000\nOnce upon a time\n");
        try
        {
            Game.Load("00_intro");
            Assert.Equal("Once upon a time", Game.Text("Subtitle text"));
            Assert.Equal("00_intro", Game.Top());

            Game.Do("click intro_w768", "frames 10");

            Assert.Equal("01_laboratory", Scene.CurrentScene.name);
        }
        finally
        {
            File.Delete(movie);
            File.Delete(srt);
        }
    }

    [Fact]
    public void OutrosGoOnToTheCredits()
    {
        Game.Load("77_outro");
        Game.Do("seconds 6");
        Assert.True(GameState.Has("STANDART_GAME_HAS_COMPLETE"));
        Assert.Equal("credits", Game.Top());

        Game.Load("177_outro");
        Game.Do("seconds 1");
        Assert.True(GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"));
        Assert.Equal("credits", Game.Top());
        // Both flags are cleared because the beholder test in PlayTests picks its score key from
        // the standard-completion flag.
        GameState.Remove("STANDART_GAME_HAS_COMPLETE");
        GameState.Remove("COLLECTORS_GAME_HAS_COMPLETE");
    }
}

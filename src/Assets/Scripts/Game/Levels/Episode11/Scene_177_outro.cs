/// <summary>
/// Silences music and ambient noise, then sets COLLECTORS_GAME_HAS_COMPLETE if it is not already
/// set. It plays the outro movie with its voice, sound and subtitles. When the movie finishes, it
/// stops both tracks, hides the in-game panel and loads the credits level half a second later.
/// </summary>
public class Scene_177_outro : Scene
{
    public override void Awake()
    {
        base.Awake();
        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();
    }
    public override void Start()
    {
        base.Start();
        GameState.SetIfNot("COLLECTORS_GAME_HAS_COMPLETE", true);
        m_movieFade.Show();
        m_movieFade.opacity = 1.0f;
        PlayVoice("177/CE_outro_voice");
        PlaySound("177/CE_outro_sound", false);
        Movie movie = PlayMovie("outro_CE_w768", 45.29f);

        movie.onFinish = () =>
        {
            StopVoice("177/CE_outro_voice");
            StopSound("177/CE_outro_sound");
            IngamePanel.Hide();
            AddTimer(0.5f, (Timer ttt) => { App.LoadLevel("credits"); });
        };
        movie.LoadSubtitles("177_outro.srt");
    }
}

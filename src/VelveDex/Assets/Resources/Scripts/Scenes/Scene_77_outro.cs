/// <summary>
/// Outro scene that marks the game as completed, plays the outro movie with sound, voice and
/// subtitles, then fades to black and moves on to the credits. After the movie ends, the continue
/// text fades in after 0.5 seconds and fades out 4.5 seconds later. The credits load 0.5 seconds
/// after that, about 5.5 seconds after the movie finishes.
/// </summary>
public class Scene_77_outro : Scene
{
    [UnityEngine.SerializeField]
    private GameElement m_textContinue;

    public override void Awake()
    {
        base.Awake();

        m_textContinue.Hide();
        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();
    }

    public override void Start()
    {
        base.Start();
        GameState.SetIfNot("STANDART_GAME_HAS_COMPLETE", true);
        PlaySound("77/outro_sfx");
        PlayVoice("77/outro_voice");
        Movie movie = PlayMovie("outro_w768", 49.12f);
        movie.onFinish = (() =>
        {
            StopSound("77/outro_sfx");
            StopVoice("77/outro_voice");
            IngamePanel.Hide();
            m_fade.Show();
            m_fade.opacity = 1f;
            AddTimer(0.5f, (Timer t) =>
            {
                m_textContinue.ShowAndFadeIn();
                AddTimer(4.5f, (Timer tt) =>
                {
                    m_textContinue.FadeOutAndHide();
                    AddTimer(0.5f, (Timer ttt) =>
                    {
                        App.LoadLevel("credits");
                    });
                });
            });
        });
        movie.LoadSubtitles("77_outro.srt");
    }
}

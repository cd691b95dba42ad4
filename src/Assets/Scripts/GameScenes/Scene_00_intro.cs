/// <summary>
/// Заставка — видео со звуком, голосом и субтитрами.
/// После окончания видео переходит в первую игровую сцену.
/// </summary>
public class Scene_00_intro : Screen
{
	public override void Awake()
	{
		base.Awake();

		IngamePanel.Hide();

		PlaySound("00/intro_sfx", false);
		PlayVoice("00/intro_voice");

		// Проигрываем видео; после окончания — переход к игре
		var movie = PlayMovie("intro_w768", 115.08f);
		movie.onFinish = () =>
		{
			StopSound("00/intro_sfx");
			StopVoice("00/intro_voice");
			IngamePanel.Hide();
			App.LoadLevel("01_laboratory");
		};

		// Субтитры
		movie.LoadSubtitles("00_intro.srt");
	}
}

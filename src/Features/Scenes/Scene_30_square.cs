/*
 * Runs the square hub, with level links to the basement, the broken cart and the scaffold, and
 * zoom links to the corner and the lantern. Start sets the scroll range, registers two beholder
 * eyes, plays the intro movie on the first visit, applies flag-driven layers and starts endless
 * ambient loops. ValidateLayers mirrors the scaffold's mechanism stage on the blades seen from
 * here, using the per-stage flags that the scaffold's PlayMechanismAnimation writes, and it reruns
 * whenever a zoom closes.
 */
using UnityEngine;

public class Scene_30_square : QuestScene
{
	[SerializeField] private ActiveZone m_portalForwardBasement = null;
	[SerializeField] private ActiveZone m_portalForwardBrokenCart = null;
	[SerializeField] private ActiveZone m_portalForwardScaffold = null;
	
	[SerializeField] private ActiveZone m_zoneZoomCorner = null;
	[SerializeField] private ActiveZone m_zoneZoomLantern = null;

	[SerializeField] private Sprite m_layerDoorOpen = null;
	[SerializeField] private Sprite m_layerLanternOpen = null;

	[SerializeField] private Sprite m_animationLauraIdle = null;
	[SerializeField] private Sprite m_animationCat = null;
	[SerializeField] private Sprite m_animationMouseCome = null;
	[SerializeField] private Sprite m_animationMouseGetout = null;
	[SerializeField] private Sprite m_animationMouseIdle = null;

	[SerializeField] private CompositionSequence m_animationDoorLamp = null;
	[SerializeField] private CompositionSequence m_animationPaper1 = null;
	[SerializeField] private CompositionSequence m_animationPaper2 = null;
	[SerializeField] private CompositionSequence m_animationWindow1 = null;
	[SerializeField] private CompositionSequence m_animationWindow2 = null;
	[SerializeField] private CompositionSequence m_animationWindow3 = null;

	[SerializeField] private CompositionSequence m_animationBlade1 = null;
	[SerializeField] private CompositionSequence m_animationBlade2 = null;
	[SerializeField] private CompositionSequence m_animationBlade3 = null;
	[SerializeField] private CompositionSequence m_animationBlade4 = null;
	[SerializeField] private CompositionSequence m_animationBlade5 = null;

	[SerializeField] private CompositionSequence m_eyeSpiderCome = null;
	[SerializeField] private CompositionSequence m_eyeSpiderHide = null;
	[SerializeField] private CompositionSequence m_eyeSpiderIdle = null;
	[SerializeField] private ActiveZone m_eyeZoneHide = null;
	[SerializeField] private ActiveZone m_eyeZoneIdle = null;

	[SerializeField] private CompositionSequence m_eye1SpiderCome = null;
	[SerializeField] private CompositionSequence m_eye1SpiderHide = null;
	[SerializeField] private CompositionSequence m_eye1SpiderIdle = null;
	[SerializeField] private ActiveZone m_eye1ZoneHide = null;
	[SerializeField] private ActiveZone m_eye1ZoneIdle = null;

	public override void Awake()
	{
		base.Awake();
		AudioSystem.UnlockMusic("30_sand_man_viselica");
		AudioSystem.PlayInternoise("30/30_idle");
		CreateLevelLink(m_portalForwardBasement, "33_basement", Cursor.Type.MoveUp);
		CreateLevelLink(m_portalForwardBrokenCart, "32_broken_cart", Cursor.Type.MoveRightUp);
		CreateLevelLink(m_portalForwardScaffold, "31_scaffold", Cursor.Type.MoveUp);
		CreateZoomLink(m_zoneZoomCorner, "30_zoom_corner");
		CreateZoomLink(m_zoneZoomLantern, "30_zoom_lantern");
		m_layerDoorOpen.Hide();
		m_layerLanternOpen.Hide();
		m_animationCat.Hide();
		m_animationMouseCome.Hide();
		m_animationMouseGetout.Hide();
		m_animationMouseIdle.Hide();
		m_animationDoorLamp.StopAndHide();
		m_animationPaper1.StopAndHide();
		m_animationPaper2.StopAndHide();
		m_animationWindow1.StopAndHide();
		m_animationWindow2.StopAndHide();
		m_animationWindow3.StopAndHide();
		// Blade 1 is left visible as the default stage, while blades 2 to 5 stay hidden until
		// ValidateLayers picks one.
		m_animationBlade2.StopAndHide();
		m_animationBlade3.StopAndHide();
		m_animationBlade4.StopAndHide();
		m_animationBlade5.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		scrolled = true;
		// The view can scroll 208 units to each side.
		m_scrollLeftDistance = 208f;
		m_scrollRightDistance = 208f;
		Beholder.AddBeholderEye(name, 74, m_eyeZoneHide, m_eyeSpiderHide, m_eyeSpiderCome, m_eyeZoneIdle, m_eyeSpiderIdle);
		Beholder.AddBeholderEye(name, 75, m_eye1ZoneHide, m_eye1SpiderHide, m_eye1SpiderCome, m_eye1ZoneIdle, m_eye1SpiderIdle);
		Beholder.SetLevelBeholdersCount(name, 3);
		PlayIntro();
		ValidateLayers();
		PlayRandomAnimation(m_animationDoorLamp, 5, 15);
		PlayRandomAnimation(m_animationPaper1, 5, 15);
		PlayRandomAnimation(m_animationPaper2, 5, 15);
		PlayRandomAnimation(m_animationWindow1, 3, 10, "30/window_light");
		PlayRandomAnimation(m_animationWindow2, 3, 10, "30/window_light");
		PlayRandomAnimation(m_animationWindow3, 3, 10, "30/window_light");
		PlayRandomAnimationCat();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	void ValidateLayers()
	{
		// Unlike the scaffold's else-if chain, these checks are independent and ordered by stage,
		// so each later flag stops the earlier blades and the last matching one wins. For example,
		// with 31_first_in and 31_after_zoom_visited_1 both set, blade 2 starts, is then stopped,
		// and blade 3 plays.
		if (GameState.Has("30_lantern_opened"))
			m_layerLanternOpen.Show();
		if (GameState.Has("33_open_door"))
			m_layerDoorOpen.Show();
		if (GameState.Has("31_first_in"))
		{
			m_animationBlade1.StopAndHide();
			m_animationBlade2.ShowAndPlay();
		}
		if (GameState.Has("31_after_zoom_visited_1"))
		{
			m_animationBlade1.StopAndHide();
			m_animationBlade2.StopAndHide();
			m_animationBlade3.ShowAndPlay();
		}
		if (GameState.Has("31_after_zoom_visited_2"))
		{
			m_animationBlade1.StopAndHide();
			m_animationBlade2.StopAndHide();
			m_animationBlade3.StopAndHide();
			m_animationBlade4.ShowAndPlay();
		}
		if (GameState.Has("30_after_find_wedge"))
		{
			m_animationBlade1.StopAndHide();
			m_animationBlade2.StopAndHide();
			m_animationBlade3.StopAndHide();
			m_animationBlade4.StopAndHide();
			m_animationBlade5.ShowAndPlay();
		}
		if (GameState.Has("31_guillotine_open"))
		{
			m_animationLauraIdle.StopAnimation();
			m_animationLauraIdle.Hide();
		}
	}

	void PlayIntro()
	{
		// 30_first_in makes the intro play once. The mouse loop starts when the movie ends, or at
		// once on later visits.
		if (!GameState.Has("30_first_in"))
		{
			GameState.Set("30_first_in", true);
			m_movieFade.Show();
			// Full opacity covers the scene from the first frame, before the movie appears.
			m_movieFade.opacity = 1f;
			PlaySound("30/30_intro_sfx", false);
			PlayVoice("30/30_intro_voice");
			Movie movie = PlayMovie("30_intro", 30.23f);
			movie.onFinish = () =>
			{
				StopSound("30/30_intro_sfx");
				StopVoice("30/30_intro_voice");
				m_movieFade.FadeOutAndHide();
				AddTimer(1f,
					(t) =>
					{
						ShowTip("30_first_in");
					}
				);
				BlinkScrollArrowsIfNeeded();
				PlayRandomAnimationMouse();
			};
			movie.LoadSubtitles("30_intro.srt");
		}
		else
		{
			PlayRandomAnimationMouse();
		}
	}

	/// <summary>
	/// Runs the mouse loop: come, cycle idle, get out, then wait a random Randomizer.Int(5, 10)
	/// seconds and call itself again. The looped mouse sound runs from the start of the come
	/// animation until the get-out animation ends.
	/// </summary>
	void PlayRandomAnimationMouse()
	{
		PlaySound("30/mouse", true);
		m_animationMouseCome.Show();
		m_animationMouseCome.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
		{
			m_animationMouseCome.Hide();
			m_animationMouseIdle.Show();
			m_animationMouseIdle.PlayAnimation(ChangeType.StartToEndCycled);
			// framesCount / FPS is the length of one idle cycle, multiplied by a random cycle
			// count. For example, 24 frames at 12 FPS with a count of 3 gives 6 seconds.
			float timing = m_animationMouseIdle.framesCount / m_animationMouseIdle.FPS * Randomizer.Int(1, 7);
			AddTimer(timing,
				(t) =>
				{
					m_animationMouseIdle.StopAnimation();
					m_animationMouseIdle.Hide();
					m_animationMouseGetout.Show();
					m_animationMouseGetout.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
					{
						StopSound("30/mouse");
						m_animationMouseGetout.Hide();
						AddTimer(Randomizer.Int(5, 10),
							(tt) =>
							{
								PlayRandomAnimationMouse();
							}
						);
					};
				}
			);
		};
	}

	/// <summary>
	/// The cat loop plays once, hides, waits a random Randomizer.Int(5, 10) seconds and then
	/// repeats itself with no end.
	/// </summary>
	void PlayRandomAnimationCat()
	{
		m_animationCat.Show();
		m_animationCat.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
		{
			m_animationCat.Hide();
			AddTimer(Randomizer.Int(5, 10),
				(t) =>
				{
					PlayRandomAnimationCat();
				}
			);
		};
	}

	/// <summary>
	/// Plays the animation once with an optional sound, then on finish stops the sound, hides the
	/// animation, waits a random delay between from and to, and calls itself again, so each call
	/// starts an endless loop. Assigning onFinish with = replaces the previous round's handler, so
	/// the handlers do not pile up.
	/// </summary>
	void PlayRandomAnimation(CompositionSequence animation, int from, int to, string sound = null)
	{
		if (sound != null)
			PlaySound(sound, false);
		animation.ShowAndPlay();
		animation.onFinish = (a) =>
		{
			if (sound != null)
				StopSound(sound);
			animation.StopAndHide();
			AddTimer(Randomizer.Int(from, to),
				(t) =>
				{
					PlayRandomAnimation(animation, from, to, sound);
				}
			);
		};
	}
}

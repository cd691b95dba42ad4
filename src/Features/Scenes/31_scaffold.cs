/*
 * Drives the scaffold location, where a mechanism drops one stage at a time, explodes after the
 * wedge is applied, and where opening the guillotine frees Laura. Each time the scene starts or a
 * zoom closes, ValidateLayers reads game-state flags and shows the furthest stage reached.
 * PlayMechanismAnimation records a per-stage flag so that each stage's zoom-out, sound and
 * animation run once, and later passes take the Rewind(true) path instead. The scene also
 * registers four beholder eyes, links to three zooms and the square, and replays a flock animation
 * after random delays.
 */
using UnityEngine;

public class Scene_31_scaffold : QuestScene
{
	[SerializeField] private ActiveZone m_zoneZoomBasket = null;
	[SerializeField] private ActiveZone m_zoneZoomBlock = null;
	[SerializeField] private ActiveZone m_zoneZoomGuillotine = null;
	[SerializeField] private ActiveZone m_zoneTipBlock = null;
	[SerializeField] private ActiveZone m_zoneTipLaura = null;

	[SerializeField] private Sprite m_layerIronBar = null;
	[SerializeField] private CompositionElement m_layerGuillotinePad = null;

	[SerializeField] private Sprite m_animationLauraIdle = null;
	[SerializeField] private Sprite m_animationClockRotation = null;
	[SerializeField] private CompositionSequence m_animationClockIdle = null;
	[SerializeField] private CompositionSequence m_animationExplosion = null;
	[SerializeField] private CompositionSequence m_animationFlock = null;
	[SerializeField] private CompositionSequence m_animationMechanismGoto2 = null;
	[SerializeField] private CompositionSequence m_animationMechanismGoto3 = null;
	[SerializeField] private CompositionSequence m_animationMechanismGoto4 = null;
	[SerializeField] private CompositionSequence m_animationMechanismGoto5 = null;

	[SerializeField] private ActiveZone m_eye1ZoneHide = null;
	[SerializeField] private ActiveZone m_eye1ZoneIdle = null;
	[SerializeField] private CompositionSequence m_eye1SpiderCome = null;
	[SerializeField] private CompositionSequence m_eye1SpiderHide = null;
	[SerializeField] private CompositionSequence m_eye1SpiderIdle = null;
	[SerializeField] private ActiveZone m_zoneEye2Hide = null;
	[SerializeField] private ActiveZone m_zoneEye2Idle = null;
	[SerializeField] private CompositionSequence m_eye2Come = null;
	[SerializeField] private CompositionSequence m_eye2Hide = null;
	[SerializeField] private CompositionSequence m_eye2Idle = null;
	[SerializeField] private ActiveZone m_zoneEye3Hide = null;
	[SerializeField] private ActiveZone m_zoneEye3Idle = null;
	[SerializeField] private CompositionSequence m_eye3Come = null;
	[SerializeField] private CompositionSequence m_eye3Hide = null;
	[SerializeField] private CompositionSequence m_eye3Idle = null;
	[SerializeField] private ActiveZone m_zoneEyeSpiderHide = null;
	[SerializeField] private ActiveZone m_zoneEyeSpiderIdle = null;
	[SerializeField] private CompositionSequence m_eyeSpiderCome = null;
	[SerializeField] private CompositionSequence m_eyeSpiderHide = null;
	[SerializeField] private CompositionSequence m_eyeSpiderIdle = null;
		
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "30_square";
		// Both flags named here are cleared by the block and basket zooms in their own Start.
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneZoomBlock.name, "31_show_bolt_after_boom", true);
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneZoomBasket.name, "31_catcher_in_basket", true);
		CreateLevelLink("portal_back", "30_square", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomBasket, "31_zoom_basket");
		CreateZoomLink(m_zoneZoomBlock, "31_zoom_block");
		CreateZoomLink(m_zoneZoomGuillotine, "31_zoom_guillotine");
		ShowTipOnClick(m_zoneTipBlock, "31_broken_1", "31_broken_2");
		ShowTipOnClick(m_zoneTipLaura, "31_laura_1", "31_laura_2", "31_laura_3");
		// The block tip zone stays hidden until ValidateLayers sees 31_zoom_block_unused.
		m_zoneTipBlock.Hide();
		m_animationClockRotation.Hide();
		// Every mechanism stage and the explosion start hidden, so only the stage that
		// ValidateLayers picks becomes visible.
		m_animationExplosion.StopAndHide();
		m_animationMechanismGoto2.StopAndHide();
		m_animationMechanismGoto3.StopAndHide();
		m_animationMechanismGoto4.StopAndHide();
		m_animationMechanismGoto5.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		Beholder.AddBeholderEye(name, 77, m_eye1ZoneHide, m_eye1SpiderHide, m_eye1SpiderCome, m_eye1ZoneIdle, m_eye1SpiderIdle);
		Beholder.AddBeholderEye(name, 78, m_zoneEye2Hide, m_eye2Hide, m_eye2Come, m_zoneEye2Idle, m_eye2Idle);
		Beholder.AddBeholderEye(name, 79, m_zoneEye3Hide, m_eye3Hide, m_eye3Come, m_zoneEye3Idle, m_eye3Idle);
		Beholder.AddBeholderEye(name, 80, m_zoneEyeSpiderHide, m_eyeSpiderHide, m_eyeSpiderCome, m_zoneEyeSpiderIdle, m_eyeSpiderIdle);
		// The count of 4 matches the four eyes registered above, 77 to 80.
		Beholder.SetLevelBeholdersCount(name, 4);
		ValidateLayers();
		// Chaining onFinish back to RandomAnimation makes the flock replay forever, with a fresh
		// random delay before each run.
		m_animationFlock.onFinish += RandomAnimation;
		RandomAnimation(m_animationFlock);
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Zooms change the flags this scene depends on, so the layers are re-evaluated on return.
		ValidateLayers();
	}

	/// <summary>
	/// The if/else chain tests flags from the latest stage back to the first, so only the most
	/// advanced stage plays. For example, with 31_zoom_visited_1 and 30_find_wedge both set, goto2
	/// to goto4 are hidden and goto5 plays.
	/// </summary>
	void ValidateLayers()
	{
		if (GameState.Has("31_mechanism_broken"))
		{
			m_animationMechanismGoto2.Hide();
			m_animationMechanismGoto3.Hide();
			m_animationMechanismGoto4.Hide();
			m_animationMechanismGoto5.Hide();
			PlayMechanismAnimation("31_explosion", m_animationExplosion, false, "31/boom");
			// 31_hide_clock separates the first explosion, where the clock is hidden 2.7 seconds
			// later along with a tip, from later passes, where it is hidden at once.
			if (!GameState.Has("31_hide_clock"))
			{
				GameState.Set("31_hide_clock", true);
				AddTimer(2.7f,
					(t) =>
					{
						m_animationClockIdle.StopAndHide();
						ShowTip("31_mechanism_broken");
					}
				);
			}
			else
			{
				m_animationClockIdle.StopAndHide();
			}
		}
		else if (GameState.Has("30_find_wedge"))
		{
			m_animationMechanismGoto2.Hide();
			m_animationMechanismGoto3.Hide();
			m_animationMechanismGoto4.Hide();
			PlayMechanismAnimation("30_after_find_wedge", m_animationMechanismGoto5, true, "31/fall_4");
		}
		else if (GameState.Has("31_zoom_visited_2"))
		{
			m_animationMechanismGoto2.Hide();
			m_animationMechanismGoto3.Hide();
			PlayMechanismAnimation("31_after_zoom_visited_2", m_animationMechanismGoto4, true, "31/fall_3");
		}
		else if (GameState.Has("31_zoom_visited_1"))
		{
			m_animationMechanismGoto2.Hide();
			PlayMechanismAnimation("31_after_zoom_visited_1", m_animationMechanismGoto3, true, "31/fall_2");
		}
		else
		{
			PlayMechanismAnimation("31_first_in", m_animationMechanismGoto2, true, "31/fall_1");
		}
		// This check is independent of the stage chain, and the guillotine branch below can hide
		// the zone again in the same pass.
		if (GameState.Has("31_zoom_block_unused"))
			m_zoneTipBlock.Show();

		if (GameState.Has("31_guillotine_open"))
		{
			m_zoneTipBlock.Hide();
			m_zoneTipLaura.Hide();
			m_layerIronBar.Hide();
			m_layerGuillotinePad.Hide();
			// 31_laura_saved makes the rescue movie play once. It starts 0.3 seconds after the
			// zoom-out and fade begin, and Laura's idle sprite is hidden only when the movie ends.
			// Later passes hide her directly.
			if (!GameState.Has("31_laura_saved"))
			{
				GameState.Set("31_laura_saved", true);
				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				AddTimer(0.3f,
					(t) =>
					{
						PlaySound("31/31_laura_saved_sfx", false);
						PlayVoice("31/31_laura_saved_voice");
						Movie movie = PlayMovie("31_laura_saved", 27.25f);
						movie.onFinish = () =>
						{
							StopSound("31/31_laura_saved_sfx");
							StopVoice("31/31_laura_saved_voice");
							m_movieFade.FadeOutAndHide();
							m_animationLauraIdle.StopAnimation();
							m_animationLauraIdle.Hide();
						};
						movie.LoadSubtitles("31_laura_saved.srt");
					}
				);
			}
			else
			{
				m_animationLauraIdle.StopAnimation();
				m_animationLauraIdle.Hide();
			}
		}
		// The basket zoom sets 31_finished when the dreamcatcher is taken, and OnZoomClose calls
		// this method, so closing that zoom loads the next level.
		if (GameState.Has("31_finished"))
		{
			m_zoneZoomBasket.Hide();
			App.LoadLevel("24_dreamworld_4");
		}
	}

	/// <summary>
	/// Passes a random 10 to 20 as the PlayAt value. Because of the onFinish chaining in Start, a
	/// new value is drawn for every run.
	/// </summary>
	void RandomAnimation(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(10f, 20f));
	}

	/// <summary>
	/// Shows a stage's animation after Rewind(false). The flag names passed in, such as
	/// 31_first_in, are also read by the square to pick its blade animation.
	/// </summary>
	void PlayMechanismAnimation(string gameState, CompositionSequence animation, bool withClockAnimation, string sound = null)
	{
		animation.Rewind(false);
		animation.Show();
		if (!GameState.Has(gameState))
		{
			GameState.Set(gameState, true);
			// The zoom-out time is one second longer than the animation, which covers the
			// one-second timer below plus the full playback.
			ZoomOut(1f + animation.duration);
			AddTimer(1f,
				(t) =>
				{
					if (sound != null)
						PlaySound(sound, false);
					animation.Play();
					if (withClockAnimation)
						PlayClockAnimation();
				}
			);
		}
		else
		{
			animation.Rewind(true);
		}
	}

	/// <summary>
	/// Replaces the idle clock loop with one pass of the rotation sprite, then shows and plays the
	/// idle loop again when that pass ends.
	/// </summary>
	void PlayClockAnimation()
	{
		m_animationClockIdle.StopAndHide();
		m_animationClockRotation.Show();
		m_animationClockRotation.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
		{
			m_animationClockRotation.Hide();
			m_animationClockIdle.ShowAndPlay();
		};
	}
}

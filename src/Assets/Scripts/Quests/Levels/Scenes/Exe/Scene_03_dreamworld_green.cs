/*
 * Runs the green dreamworld scene. Awake wires the level links and tips and hides the layers that
 * only appear later. Start registers two beholder eyes, plays the one-time intro and sets up the
 * Laura trigger. It then lines the layers up with the saved GameState flags, starts the idle
 * animation loops, and adds the dreamcatcher, rabbit and butterfly interactions. GameState flags
 * are the only state shared between visits: each interaction sets a flag that ValidateLayers or a
 * guard reads when the scene is loaded again.
 */
using System;
using UnityEngine;

public class Scene_03_dreamworld_green : QuestScene 
{
	[SerializeField]
	private Sprite m_layerLift;

	[SerializeField]
	private Sprite m_layerCloseMouse;

	[SerializeField]
	private Sprite m_layerTongue;

	[SerializeField]
	private Sprite m_layerHole;

	[SerializeField]
	private Sprite m_layerKindClown;

	[SerializeField]
	private ActiveZone m_portalHeadForward;

	[SerializeField]
	private ActiveZone m_portalLiftForward;

	[SerializeField]
	private ActiveZone m_zoneLaura;

	[SerializeField]
	private CompositionSequence m_animationLaura;

	[SerializeField]
	private ActiveZone m_zoneTakeDreamcatcher;

	[SerializeField]
	private CompositionSequence m_animationDreamcatcher;

	[SerializeField]
	private CompositionSequence m_animationBothSand;

	[SerializeField]
	private ActiveZone m_zoneBlossomTree;

	[SerializeField]
	private Sprite m_layerButterfly;

	[SerializeField]
	private ActiveZone m_zonePushRabbit;

	[SerializeField]
	private CompositionSequence m_animationRabbit;

	[SerializeField]
	private CompositionSequence m_animationPushRabbit;

	[SerializeField]
	private CompositionSequence m_animationColibri;

	[SerializeField]
	private CompositionSequence m_animationButterflySand;

	[SerializeField]
	private ActiveZone m_zoneTakeButterfly;

	[SerializeField]
	private CompositionSequence m_animationBigButterfly;

	[SerializeField]
	private CompositionSequence m_animationFlyoutBigButterfly;

	[SerializeField]
	private CompositionSequence m_animationStrip;

	[SerializeField]
	private CompositionSequence m_animationBothEye;

	[SerializeField]
	private Sprite m_eyeCome;

	[SerializeField]
	private Sprite m_eyeHide;

	[SerializeField]
	private Sprite m_eyeIdle;

	[SerializeField]
	private ActiveZone m_zoneEyeHide;

	[SerializeField]
	private ActiveZone m_zoneEyeIdle;

	[SerializeField]
	private Sprite m_eyeCome2;

	[SerializeField]
	private Sprite m_eyeHide2;

	[SerializeField]
	private Sprite m_eyeIdle2;

	[SerializeField]
	private ActiveZone m_zoneEyeHide2;

	[SerializeField]
	private ActiveZone m_zoneEyeIdle2;

	public override void Awake()
	{
		base.Awake();
		// Once "06_finished" is set, "03_first_benny_show" is forced true, unless it is already
		// set.
		if (GameState.Has("06_finished"))
		{
			GameState.SetIfNot("03_first_benny_show", value: true);
		}
		ShowTipOnClick(m_zoneBlossomTree, "03_world_has_transformed");
		ShowTipOnClick(m_zoneTakeButterfly, "03_take_butterfly");
		AudioSystem.PlayInternoise("03/03_idle");
		CreateLevelLink(m_portalLiftForward, "11_lift", Cursor.Type.MoveUp);
		CreateLevelLink(m_portalHeadForward, "05_head_street", Cursor.Type.MoveRightUp);
		// The lift portal stays hidden until the Laura trigger shows it, in either branch of
		// PlayLauraFirstVideo.
		m_portalLiftForward.Hide();
		m_zonePushRabbit.cursor = Cursor.Type.HandAnimated;
		m_zonePushRabbit.onMouseClick = OnZonePushRabbitClick;
		// These sequences start stopped and hidden. GreenDreamworldLogic and the rabbit click are
		// what bring them on screen.
		m_animationPushRabbit.Stop();
		m_animationPushRabbit.Hide();
		m_animationBigButterfly.Stop();
		m_animationBigButterfly.Hide();
		m_animationFlyoutBigButterfly.Stop();
		m_animationFlyoutBigButterfly.Hide();
		m_layerButterfly.Hide();
		m_layerTongue.Hide();
		m_layerKindClown.Hide();
	}

	public override void Start()
	{
		base.Start();
		// The two eyes use indices 1 and 2 under the key "03_dreamworld", and the level count set
		// just below matches these two registrations.
		Beholder.AddBeholderEye("03_dreamworld", 1, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.AddBeholderEye("03_dreamworld", 2, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
		Beholder.SetLevelBeholdersCount("03_dreamworld", 2);
		PlayGreenDreamworldIntro();
		PlayLauraFirstVideo();
		ValidateLayers();
		RandomAnimationSand();
		// On a fresh pickup, "dreamcatcher_part1" is set to 1 and the animation flies to the panel
		// over 1.5 s before the dream catcher is activated. When the task is already complete, the
		// animation object is destroyed and the field is cleared instead.
		AddTriggerTask(m_zoneTakeDreamcatcher, delegate(Task task)
		{
			m_zoneTakeDreamcatcher.Hide();
			if (!task.complete)
			{
				GameState.Set("dreamcatcher_part1", 1f);
				ToolFoundScreen.FlyToPanel(m_animationDreamcatcher, 1.5f, new Vector3(985f, 135f, -5750f), delegate
				{
					IngamePanel.instance.ActivateDreamCatcher();
				});
			}
			else
			{
				UnityEngine.Object.Destroy(m_animationDreamcatcher.gameObject);
				m_animationDreamcatcher = null;
			}
		}, Cursor.Type.HandAnimated);
		GreenDreamworldLogic();
	}

	private void ValidateLayers()
	{
		// Each flag check is independent and runs in this order. With both "05_apply_clown_part"
		// and "27_finished" set, the tongue is first shown and then hidden again, and the kind
		// clown is left visible.
		if (GameState.Has("03_take_dreamcatcher"))
		{
			m_zoneTakeDreamcatcher.Hide();
			m_animationDreamcatcher.Destroy();
		}
		if (GameState.Has("11_mg_electric_way_complete"))
		{
			m_layerLift.Show();
		}
		if (GameState.Has("11_take_strip"))
		{
			m_animationStrip.Stop();
			m_animationStrip.Hide();
		}
		if (GameState.Has("05_apply_clown_part"))
		{
			m_layerHole.Hide();
			m_layerCloseMouse.Hide();
			m_layerTongue.Show();
		}
		if (GameState.Has("03_hide_rebbit"))
		{
			m_zonePushRabbit.Hide();
			m_animationRabbit.Destroy();
			m_animationPushRabbit.Destroy();
		}
		if (GameState.Has("27_finished"))
		{
			m_portalHeadForward.Hide();
			m_layerTongue.Hide();
			m_layerKindClown.Show();
			m_animationBothEye.StopAndHide();
			// The flag is set before the movie starts, so the after-amusement movie plays only on
			// the first visit after "27_finished".
			if (!GameState.Has("03_after_27_finished"))
			{
				GameState.Set("03_after_27_finished", value: true);
				m_movieFade.Show();
				m_movieFade.opacity = 1f;
				PlaySound("03/03_green_after_amusement", loop: false);
				PlayMovie("03_green_after_amusement", 11.95f).onFinish = delegate
				{
					StopSound("03/03_green_after_amusement");
					m_movieFade.FadeOutAndHide();
					ShowTip("03_after_27");
				};
			}
		}
	}

	/// <summary>
	/// This loop is endless: it waits a random Randomizer.Int(10, 20) time, plays the sand
	/// animation, and reschedules itself from onFinish. Assigning onFinish with = replaces the
	/// handler each time instead of stacking copies.
	/// </summary>
	private void RandomAnimationSand()
	{
		int time = Randomizer.Int(10, 20);
		AddTimer(time, delegate
		{
			m_animationBothSand.Play();
			m_animationBothSand.onFinish = delegate
			{
				RandomAnimationSand();
			};
		});
	}

	/// <summary>
	/// Persisting "03_hide_rebbit" makes ValidateLayers destroy both rabbit animations on later
	/// loads. The push animation hides itself once it has played.
	/// </summary>
	private void OnZonePushRabbitClick(MouseResponder m)
	{
		m_zonePushRabbit.Hide();
		GameState.Set("03_hide_rebbit", value: true);
		m_animationRabbit.StopAndHide();
		m_animationPushRabbit.ShowAndPlay();
		m_animationPushRabbit.onFinish = delegate
		{
			m_animationPushRabbit.Hide();
		};
	}

	private void GreenDreamworldLogic()
	{
		// The sitting/flyover loop starts only while the butterfly has not been caught.
		if (!GameState.Has("03_get_butterfly"))
		{
			PlayAnimationButterflySitting(null);
		}
		// On the first capture with "05_scoop_net", both butterfly sequences are destroyed and
		// their fields nulled. After that, neither PlayAnimationButterflyFlyover nor
		// PlayAnimationButterflySitting may run. The butterfly layer then flies to the panel and
		// adds "03_butterfly" to the tools.
		AddApplyToolTask("05_scoop_net", m_zoneTakeButterfly, delegate(Task task)
		{
			m_zoneTakeButterfly.Hide();
			if (!task.complete)
			{
				GameState.Set("03_get_butterfly", value: true);
				UnityEngine.Object.Destroy(m_animationBigButterfly.gameObject);
				UnityEngine.Object.Destroy(m_animationFlyoutBigButterfly.gameObject);
				m_animationBigButterfly = null;
				m_animationFlyoutBigButterfly = null;
				m_layerButterfly.Show();
				ToolFoundScreen.FlyToPanel(m_layerButterfly, delegate
				{
					Tools.Add("03_butterfly");
					InventoryPanel.Reload(true);
				});
			}
		}, forbiddenHide: false);
	}

	/// <summary>
	/// This method and PlayAnimationButterflySitting set each other as onFinish, so the two
	/// alternate forever. The take zone is visible only during the sitting phase, so the net can
	/// only be applied then.
	/// </summary>
	private void PlayAnimationButterflyFlyover(CompositionSequence seq)
	{
		m_zoneTakeButterfly.Hide();
		m_animationBigButterfly.Hide();
		m_animationFlyoutBigButterfly.Show();
		m_animationFlyoutBigButterfly.Play();
		m_animationFlyoutBigButterfly.onFinish = PlayAnimationButterflySitting;
	}

	private void PlayAnimationButterflySitting(CompositionSequence seq)
	{
		m_animationFlyoutBigButterfly.Hide();
		m_zoneTakeButterfly.Show();
		m_animationBigButterfly.Show();
		m_animationBigButterfly.Play();
		m_animationBigButterfly.onFinish = PlayAnimationButterflyFlyover;
	}

	/// <summary>
	/// The intro movie (11.5 s) plays only once, guarded by "06_jump_to_03". The ambient layers
	/// start either when the movie finishes or right away on later visits.
	/// </summary>
	private void PlayGreenDreamworldIntro()
	{
		if (!GameState.Has("06_jump_to_03"))
		{
			GameState.Set("06_jump_to_03", value: true);
			m_movieFade.Show();
			m_movieFade.opacity = 1f;
			PlaySound("03/load_green", loop: false);
			PlayMovie("03_load_green", 11.5f).onFinish = delegate
			{
				StopSound("03/load_green");
				m_movieFade.FadeOutAndHide();
				ShowGreenDreamworldLayers();
				ShowTip("03_world_has_transformed");
				AchievementsScreen.FindNewAchievementPart(6, 5.5f);
			};
		}
		else
		{
			ShowGreenDreamworldLayers();
		}
	}

	private void PlayLauraFirstVideo()
	{
		AddTriggerTask(m_zoneLaura, delegate(Task task)
		{
			m_zoneLaura.Hide();
			if (!task.complete)
			{
				// The fade starts first, and the movie starts 0.3 s later. When the movie
				// finishes, the lift portal is revealed and the Laura and lift layers are hidden.
				// The tip follows 1 s after that.
				m_movieFade.ShowAndFadeIn();
				AddTimer(0.3f, delegate
				{
					PlaySound("03/laura_green", loop: false);
					PlayMovie("03_laura_green", 8.03f).onFinish = delegate
					{
						StopSound("03/laura_green");
						m_movieFade.FadeOutAndHide();
						m_portalLiftForward.Show();
						m_animationLaura.StopAndHide();
						m_layerLift.Hide();
						AddTimer(1f, delegate
						{
							ShowTip("03_first_laura_green");
						});
					};
				});
			}
			else
			{
				m_portalLiftForward.Show();
				m_animationLaura.StopAndHide();
				m_layerLift.Hide();
			}
		}, Cursor.Type.Zoom);
	}

	private void ShowGreenDreamworldLayers()
	{
		// The handlers are added with +=, so this method must run only once per scene. In this
		// file it is called from exactly one branch of PlayGreenDreamworldIntro.
		m_animationColibri.onFinish += RandomAnimationPlay;
		m_animationButterflySand.onFinish += RandomAnimationPlay;
		RandomAnimationPlay(m_animationColibri);
		RandomAnimationPlay(m_animationButterflySand);
	}

	private void RandomAnimationPlay(CompositionSequence seq)
	{
		// Because this method is also the onFinish handler, each finish passes a new random value
		// between 10 and 20 to PlayAt.
		seq.PlayAt(Randomizer.Float(10f, 20f));
	}
}

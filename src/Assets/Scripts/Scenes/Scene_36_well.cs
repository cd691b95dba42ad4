/*
 * Runs the main well location. On load it hides the things revealed later and links to the desert
 * and to four zoom views. It also registers three beholder eyes and starts the rolling stone loop.
 * Progress lives in GameState flags set here and in the zooms. ValidateLayers reads them again on
 * Start and after each zoom closes, and plays the help-Tim movie once when the well zoom asked for
 * it. Tim then takes two trigger steps: helping brings him out, and clicking him plays his
 * disappearance, after which the dreamcatcher, the shovel and their zooms appear.
 */
using System;

using UnityEngine;


public class Scene_36_well : QuestScene {
	[SerializeField] private ActiveZone m_zoneZoomRollingStone = null;
	[SerializeField] private ActiveZone m_zoneZoomRope = null;
	[SerializeField] private ActiveZone m_zoneZoomWell = null;
	[SerializeField] private ActiveZone m_zoneZoomShovel = null;
	[SerializeField] private ActiveZone m_zoneHelpTim = null;
	[SerializeField] private ActiveZone m_zoneTim = null;
	[SerializeField] private ActiveZone m_zoneTipHandle = null;
	[SerializeField] private ActiveZone m_zoneTipStones = null;
	[SerializeField] private ActiveZone m_zoneTipShips = null;

	[SerializeField] private GameContainer m_containerDreamcatcher = null;
	[SerializeField] private GameContainer m_containerShovel = null;

	[SerializeField] private Sprite m_layerRope = null;

	[SerializeField] private CompositionSequence m_animationRollingStone = null;
	[SerializeField] private CompositionSequence m_animationTim = null;

	[SerializeField] private ActiveZone m_zoneEye1Hide;
	[SerializeField] private ActiveZone m_zoneEye1Idle;
	[SerializeField] private CompositionSequence m_eye1Come;
	[SerializeField] private CompositionSequence m_eye1Hide;
	[SerializeField] private CompositionSequence m_eye1Idle;
	[SerializeField] private ActiveZone m_zoneEye2Hide;
	[SerializeField] private ActiveZone m_zoneEye2Idle;
	[SerializeField] private CompositionSequence m_eye2Come;
	[SerializeField] private CompositionSequence m_eye2Hide;
	[SerializeField] private CompositionSequence m_eye2Idle;
	[SerializeField] private ActiveZone m_zoneEye3Hide;
	[SerializeField] private ActiveZone m_zoneEye3Idle;
	[SerializeField] private CompositionSequence m_eye3Come;
	[SerializeField] private CompositionSequence m_eye3Hide;
	[SerializeField] private CompositionSequence m_eye3Idle;

	public override void Awake() {
		base.Awake();

		m_returnLocationID = "35_desert";

		// Ties the rope and well zoom zones to the enable flags, which the zoom scenes clear in
		// their own Start.
		GlobalHint.RegisterMiniQuestInfo(name,m_zoneZoomRope.name,"36_apply_rope_enable",true);
		GlobalHint.RegisterMiniQuestInfo(name,m_zoneZoomWell.name,"36_apply_bucket_enable",true);

		AudioSystem.PlayInternoise("36/36_idle");

		CreateLevelLink("portal_back", "35_desert", Cursor.Type.MoveDown);

		CreateFSZoomLink(m_zoneZoomWell, "36_zoom_well", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomRollingStone, "36_zoom_rolling_stone");
		CreateZoomLink(m_zoneZoomRope, "36_zoom_rope");
		CreateZoomLink(m_zoneZoomShovel, "36_zoom_shovel");

		ShowTipOnClick(m_zoneTipHandle, "36_handle_before_light");
		ShowTipOnClick(m_zoneTipStones, "36_stones");
		ShowTipOnClick(m_zoneTipShips, "36_ships");

		// These start hidden. ValidateLayers and the two Tim triggers show them again from the
		// saved flags.
		m_zoneZoomShovel.Hide();
		m_zoneZoomRope.Hide();
		m_zoneHelpTim.Hide();
		m_zoneTim.Hide();
		m_containerDreamcatcher.Hide();
		m_containerShovel.Hide();

		m_layerRope.Hide();

		m_animationTim.StopAndHide();
		m_animationRollingStone.Stop();
	}

	public override void Start() {
		base.Start();

		// The count of 3 given to SetLevelBeholdersCount below matches the three eyes added here.
		Beholder.AddBeholderEye(this.name,97,m_zoneEye1Hide,m_eye1Hide,m_eye1Come,m_zoneEye1Idle,m_eye1Idle);
		Beholder.AddBeholderEye(this.name,98,m_zoneEye2Hide,m_eye2Hide,m_eye2Come,m_zoneEye2Idle,m_eye2Idle);
		Beholder.AddBeholderEye(this.name,99,m_zoneEye3Hide,m_eye3Hide,m_eye3Come,m_zoneEye3Idle,m_eye3Idle);
		Beholder.SetLevelBeholdersCount(name,3);

		// Waits a random 5 to 15 seconds between plays; PlayAnimationRollingStone reschedules
		// itself.
		PlayAnimationRollingStone(m_animationRollingStone, 5, 15,"36/rolling_stone");

		// Runs after the Awake hides, so saved flags can restore what was already earned.
		ValidateLayers();

		// When task.complete is set the step is restored without the movie, going straight to Tim
		// standing by the well.
		AddTriggerTask(m_zoneHelpTim, delegate(Task task) {
			m_zoneHelpTim.Hide();

			if(!task.complete) {
				GameState.Set("36_help_tim", true);

				// The well zoom's bucket hint is only enabled once the empty bucket was taken in
				// scene 39.
				if(GameState.Has("39_take_empty_bucket")) {
					GameState.SetIfNot("36_apply_bucket_enable", true);
				}

				// play movie & show tim
				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				AddTimer(0.3f,delegate {
					PlaySound("36/well_tim_out",false);

					PlayMovie("36_help_tim",5.86f).onFinish = delegate() {
						StopSound("36/well_tim_out");
						m_movieFade.FadeOutAndHide();
						m_animationTim.ShowAndPlay();
						m_zoneTim.Show();
						m_zoneZoomWell.Hide();
						m_zoneZoomRollingStone.Hide();
					};
				});

			} else {
				m_animationTim.ShowAndPlay();
				m_zoneTim.Show();
				m_zoneZoomWell.Hide();
				m_zoneZoomRollingStone.Hide();
			}
		}, Cursor.Type.HandAnimated);

		// Second Tim step. It can only be reached after the help step shows m_zoneTim.
		AddTriggerTask(m_zoneTim, delegate(Task task) {
			m_zoneTim.Hide();

			if(!task.complete) {
				GameState.Set("36_tim_disappear",true);

				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				AddTimer(0.3f,delegate {
					PlaySound("36/tim_disappear",false);
					PlayVoice("36/36_tim_voice");

					Movie movie = PlayMovie("36_tim_disappear",14.76f);
					movie.onFinish = delegate() {
						StopSound("36/tim_disappear");
						StopVoice("36/36_tim_voice");
						m_movieFade.FadeOutAndHide();
						m_animationTim.StopAndHide();

						m_containerDreamcatcher.Show();
						m_containerShovel.Show();
						m_zoneZoomShovel.Show();
						m_zoneZoomWell.Show();
						// The rolling stone zoom comes back only if its seeds are still there.
						if(!GameState.Has("36_take_seeds"))
							m_zoneZoomRollingStone.Show();
						ShowTip("36_after_tim_disappear");
					};
					// Subtitles are loaded on the same Movie after onFinish is set.
					movie.LoadSubtitles("36_tim.srt");
				});
			} else {
				// On restore each item is shown only if its take flag is missing, so collected
				// items stay hidden.
				m_animationTim.StopAndHide();

				if(!GameState.Has("36_zoom_well_unused"))
					m_zoneZoomWell.Show();
				if(!GameState.Has("36_take_seeds"))
					m_zoneZoomRollingStone.Show();
				if(!GameState.Has("36_take_dreamcatcher_part_9"))
					m_containerDreamcatcher.Show();
				if(!GameState.Has("36_take_shovel"))
					m_containerShovel.Show();
				if(!GameState.Has("36_zoom_shovel_unused"))
					m_zoneZoomShovel.Show();
			}
		},Cursor.Type.Zoom);
	}

	/// <summary>
	/// Waits a random number of seconds from Randomizer.Int(from, to), plays the sound and the
	/// animation, and sets onFinish to call itself again, so the loop never ends. Each pass
	/// replaces onFinish rather than adding to it.
	/// </summary>
	void PlayAnimationRollingStone(CompositionSequence anim,int from,int to,string sound = null) {
		AddTimer(Randomizer.Int(from,to),delegate {
			if(sound != null)
				PlaySound(sound,false);
			anim.Play();
			anim.onFinish = delegate(CompositionSequence a) {
				PlayAnimationRollingStone(anim,from,to,sound);
			};
		});
	}

	/// <summary>
	/// Zoom scenes set flags while open, so the layers are checked again when one closes.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	/// <summary>
	/// Loads the next chapter if level 37 is done
	/// </summary>
	void LoadNextChapterIfNeeded() {
		// Only called once part 9 is taken. With part 10 from level 37 also held, it marks 37
		// finished and leaves for the dreamworld.
		if(GameState.Has("37_take_dreamcatcher_part_10")) {
			GameState.Set("37_finished", true);
			App.LoadLevel("24_dreamworld_4");
		}
	}

	/// <summary>
	/// The order of checks matters: the rope block runs after the lightning-stick block and hides
	/// the rope zone that block just showed.
	/// </summary>
	void ValidateLayers() {
		if(GameState.Has("36_lightning_stick_applied")) {
			m_zoneZoomRope.Show();
		}
		if(GameState.Has("36_rope_applied")) {
			m_zoneZoomRope.Hide();
			m_zoneTipHandle.Hide();

			// The help zone shows only while Tim has been helped from neither the well nor the
			// zoom.
			if(!GameState.Has("36_help_tim") && !GameState.Has("36_help_tim_from_well")) {
				m_zoneHelpTim.Show();
			}
			m_layerRope.Show();
		}
		if(GameState.Has("36_help_tim_from_well")) {
			// play movie & show tim
			m_zoneHelpTim.Hide();

			// 36_help_tim_movie makes this play once. The fade is set fully opaque at once because
			// the scene has just reloaded from the zoom.
			if(!GameState.Has("36_help_tim_movie")) {
				GameState.Set("36_help_tim_movie",true);

				m_movieFade.Show();
				m_movieFade.opacity = 1;
				PlaySound("36/well_tim_out",false);
				PlayMovie("36_help_tim",5.86f).onFinish = delegate() {
					StopSound("36/well_tim_out");
					m_movieFade.FadeOutAndHide();
					m_animationTim.ShowAndPlay();
					m_zoneTim.Show();
					m_zoneZoomWell.Hide();
					m_zoneZoomRollingStone.Hide();
				};
			} else {
				// After the movie Tim keeps standing here on each load until he has disappeared.
				if(!GameState.Has("36_tim_disappear")) {
					m_animationTim.ShowAndPlay();
					m_zoneTim.Show();
					m_zoneZoomWell.Hide();
					m_zoneZoomRollingStone.Hide();
				}
			}
		}
		if(GameState.Has("36_zoom_well_unused")) {
			m_zoneZoomWell.Hide();
		}
		if(GameState.Has("36_take_shovel")) {
			m_containerShovel.Hide();
		}
		if(GameState.Has("36_take_dreamcatcher_part_9")) {
			m_containerDreamcatcher.Hide();

			// Taking part 9 may end the chapter if level 37's part is already held.
			LoadNextChapterIfNeeded();
		}
	}
}

/*
 * A quest location whose hotspots, layers and cutscenes are driven by GameState flags, several of
 * them set by its zoom views and magnets minigame. Awake hides almost every zone and raises the
 * input blocker. Start registers three Beholder eyes, plays the intro and registers the scene's
 * tasks. The left-door task is what lifts the blocker and reveals zones, through ShowNeededZones.
 * ValidateLayers runs at Start and after every zoom closes; it turns flags into either a one-time
 * cutscene or its finished state. Applying the sign tool ends the level by loading 177_outro.
 */
using UnityEngine;


public class Scene_103_dreamworld : QuestScene {
	[SerializeField] private ActiveZone m_portalForwardSandglass;
	[SerializeField] private ActiveZone m_portalForwardShaft;
	[SerializeField] private ActiveZone m_zoneZoomLadder;
	[SerializeField] private ActiveZone m_zoneZoomLockGreen;
	[SerializeField] private ActiveZone m_zoneZoomLockRed;
	[SerializeField] private ActiveZone m_zoneZoomLockYellow;
	[SerializeField] private ActiveZone m_zoneTakeStep1;
	[SerializeField] private ActiveZone m_zoneTakeStep2;
	[SerializeField] private ActiveZone m_portalMgMagnets;
	[SerializeField] private ActiveZone m_zoneTakeDiaryPage;
	[SerializeField] private ActiveZone m_zoneDoorLeft;
	[SerializeField] private ActiveZone m_zoneLauraFirst;
	[SerializeField] private ActiveZone m_zoneLauraAfterProfessorSave;
	[SerializeField] private ActiveZone m_zoneApplySign;
	[SerializeField] private Sprite m_layerStep1;
	[SerializeField] private Sprite m_layerStep2;
	[SerializeField] private Sprite m_layerStairsShadow;
	[SerializeField] private Sprite m_layerStairsAll;
	[SerializeField] private Sprite m_layerProfessorOut;
	[SerializeField] private Sprite m_layerDiaryPage;
	[SerializeField] private Sprite m_layerDarkFocus;
	[SerializeField] private CompositionSequence m_animationBalconyOpen;
	[SerializeField] private CompositionSequence m_animationDoorRight;
	[SerializeField] private CompositionSequence m_animationIdle;
	[SerializeField] private CompositionSequence m_animationIdleBroken;
	[SerializeField] private CompositionSequence m_animationLauraAndBenny;

	// Беhold eyes first
	[SerializeField] private CompositionSequence m_eyeCome1;
	[SerializeField] private CompositionSequence m_eyeHide1;
	[SerializeField] private CompositionSequence m_eyeIdle1;
	[SerializeField] private ActiveZone m_zoneEyeHide1;
	[SerializeField] private ActiveZone m_zoneEyeIdle1;

	// Беhold eyes second
	[SerializeField] private Sprite m_eyeCome2;
	[SerializeField] private Sprite m_eyeHide2;
	[SerializeField] private Sprite m_eyeIdle2;
	[SerializeField] private ActiveZone m_zoneEyeHide2;
	[SerializeField] private ActiveZone m_zoneEyeIdle2;

	// Беhold eyes third
	[SerializeField] private CompositionSequence m_eyeCome3;
	[SerializeField] private CompositionSequence m_eyeHide3;
	[SerializeField] private CompositionSequence m_eyeIdle3;
	[SerializeField] private ActiveZone m_zoneEyeHide3;
	[SerializeField] private ActiveZone m_zoneEyeIdle3;
	
	public override void Awake() {
		base.Awake();
		
		// The ambient loop depends on whether the red-lock zoom has set 103_professor_released;
		// ValidateLayers switches to the second loop itself when it plays the sandglass cutscene.
		if (!GameState.Has("103_professor_released")) {
			AudioSystem.PlayInternoise("103/idle_first");
		} else {
			AudioSystem.PlayInternoise("103/idle_second");
		}
		
		CreateLevelLink(m_portalForwardSandglass, "104_sandglass", Cursor.Type.MoveUp);
		CreateLevelLink(m_portalForwardShaft, "105_shaft", Cursor.Type.MoveRightUp);

		CreateZoomLink(m_zoneZoomLadder, "103_zoom_ladder");
		CreateZoomLink(m_zoneZoomLockGreen, "103_zoom_lock_green");
		CreateZoomLink(m_zoneZoomLockRed, "103_zoom_lock_red");
		CreateZoomLink(m_zoneZoomLockYellow, "103_zoom_lock_yellow");
		CreateMGLink(m_portalMgMagnets, "103_mg_magnets", Cursor.Type.Zoom);
		
		// Every interactive zone starts hidden and the input blocker shown. Nothing here reveals
		// them again: that waits for the left-door trigger, which calls ShowNeededZones.
		m_portalForwardShaft.Hide();
		m_portalMgMagnets.Hide();
		
		m_zoneLauraFirst.Hide();
		m_zoneLauraAfterProfessorSave.Hide();
		m_zoneApplySign.Hide();
		
		m_inputBlocker.Show();
		m_portalForwardSandglass.Hide();
		m_zoneZoomLadder.Hide();
		m_zoneZoomLockGreen.Hide();
		m_zoneZoomLockRed.Hide();
		m_zoneZoomLockYellow.Hide();
		m_zoneTakeStep1.Hide();
		m_zoneTakeStep2.Hide();
		m_zoneTakeDiaryPage.Hide();

		m_zoneApplySign.onMouseClick += OnZoneApplySignClick;

		m_zoneLauraFirst.cursor = Cursor.Type.Zoom;
		// Plain assignment rather than += replaces any click handler already on this zone, so this
		// method is its only click response.
		m_zoneLauraFirst.onMouseClick = OnZoneLauraFirstClick;

		m_layerStairsShadow.Hide();
		m_layerStairsAll.Hide();
		m_layerProfessorOut.Hide();
		
		m_animationBalconyOpen.Stop();
		m_animationDoorRight.Stop();
		m_animationIdleBroken.StopAndHide();
		m_animationLauraAndBenny.StopAndHide();
	}

	public override void Start() {
		base.Start();

		// The second eye is passed Sprites where the other two get CompositionSequences. The count
		// of 3 set below matches the three eyes registered here.
		Beholder.AddBeholderEye(this.name, 111, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
		Beholder.AddBeholderEye(this.name, 112, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
		Beholder.AddBeholderEye(this.name, 113, m_zoneEyeHide3, m_eyeHide3, m_eyeCome3, m_zoneEyeIdle3, m_eyeIdle3);

		Beholder.SetLevelBeholdersCount(this.name, 3);
		
		PlayIntro();
		// First completion zooms out and fades in over 0.3 s, then plays the 46.54 s movie with
		// voice and sound. When it finishes, Laura and Benny loop and the zones appear. When the
		// task is already complete, that end state is applied at once with no movie.
		AddTriggerTask(m_zoneDoorLeft, task => {
			m_zoneDoorLeft.Hide();
			if (!task.complete) {
				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				AddTimer(0.3f, t => {
					m_layerDarkFocus.Hide();
					PlayVoice("103/103_laura_door_left_voice");
					PlaySound("103/103_laura_door_left_sound", false);
					Movie movie = PlayMovie("103_laura_door_left", 46.54f);
					movie.onFinish = () => {
						StopVoice("103/103_laura_door_left_voice");
						StopSound("103/103_laura_door_left_sound");
						m_movieFade.FadeOutAndHide();
						m_animationLauraAndBenny.ShowAndPlay();
						ShowNeededZones();
					};
					movie.LoadSubtitles("103_laura_door_left.srt");
				});
			} else {
				m_animationLauraAndBenny.ShowAndPlay();
				m_layerDarkFocus.Hide();
				ShowNeededZones();
			}
		}, Cursor.Type.Zoom);
		// The red lock zoom appears only here, not in ShowNeededZones, so it stays unreachable
		// until the diary page is taken, and never once its disabled flag is set.
		AddTriggerTask(m_zoneTakeDiaryPage, task => {
			m_zoneTakeDiaryPage.Hide();
			
			if (!GameState.Has("103_zoom_lock_red_disabled")) {
				m_zoneZoomLockRed.Show();
			}

			if (!task.complete) {
				// On first pickup the postcard is shown and its callback flies the page layer into
				// the diary. The restore branch just hides the layer and adds the same page
				// directly.
				ShowPostCard("CE_chapter_02", () => {
					FlyToDiary(m_layerDiaryPage, "CE_chapter_02");
				});
			} else {
				m_layerDiaryPage.Hide();
				Profiles.current.journal.AddPage("CE_chapter_02");
			}
		}, Cursor.Type.HandAnimated);
		// Applies flag-driven state at load; OnZoomClose repeats this so flags set inside a zoom
		// show up on return.
		ValidateLayers();
		// After the professor is freed, this trigger plays Laura's 19.03 s dialog and then reveals
		// the sign zone. On restore it reveals the zone directly.
		AddTriggerTask(m_zoneLauraAfterProfessorSave, task => {
			m_zoneLauraAfterProfessorSave.Hide();
			if (!task.complete) {
				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				AddTimer(0.3f, t => {
					PlayVoice("103/103_laura_after_professor_save_voice");
					Movie movie = PlayMovie("103_laura_after_professor_save", 19.03f);
					movie.onFinish = () => {
						StopVoice("103/103_laura_after_professor_save_voice");
						m_movieFade.FadeOutAndHide();
						m_zoneApplySign.Show();
					};
					movie.LoadSubtitles("103_laura_after_professor_save.srt");
				});
			} else {
				m_zoneApplySign.Show();
			}
		}, Cursor.Type.Zoom);
		// Each step piece sets its own flag on first pickup, so ShowNeededZones will not reveal
		// that zone on a later visit.
		AddFindToolTask("103_steps#1", m_layerStep1.gameObject, m_zoneTakeStep1, task => {
			if (!task.complete) {
				GameState.Set("103_take_step_1");
			}
		});
		AddFindToolTask("103_steps#2", m_layerStep2.gameObject, m_zoneTakeStep2, task => {
			if (!task.complete) {
				GameState.Set("103_take_step_2");
			}
		});
		// Applying the sign ends the level. The first time, it fades the movie layer in over 1 s
		// before loading the outro; the restore branch loads it immediately.
		AddApplyToolTask("106_sign", m_zoneApplySign, task => {
			m_zoneApplySign.Hide();
			if (!task.complete) {
				// Complete this level
				ZoomOut(1.0f);
				m_movieFade.RunAction(
					Actions.Sequence.Create(
						Actions.FadeIn.Create(1.0f),
						Actions.CallFunc.Create(() => {
							App.LoadLevel("177_outro");
						})
					)
				);
			} else {
				App.LoadLevel("177_outro");
			}
		}, false);
	}

	/// <summary>
	/// Flags set inside a zoom, such as stairs set or professor released, take effect here when the
	/// player returns.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	/// <summary>
	/// Checks four flags in order. The shaft and sandglass branches each guard a cutscene with a
	/// second flag that is set before the cutscene starts, so any later call takes the instant
	/// branch instead.
	/// </summary>
	private void ValidateLayers() {
		if (GameState.Has("103_stairs_set")) {
			m_zoneZoomLadder.Hide();
			m_portalMgMagnets.Show();
			m_layerStairsShadow.Show();
			m_layerStairsAll.Show();
		}
		if (GameState.Has("103_mg_magnets_complete")) {
			m_portalMgMagnets.Hide();
			// The flag is set before the 1 s timer runs, so calling again during the delay does
			// not schedule the door and balcony animations twice. The shaft portal appears only
			// after the balcony animation finishes.
			if (!GameState.Has("103_shaft_enable")) {
				GameState.Set("103_shaft_enable");
				AddTimer(1.0f, t => {
					m_animationDoorRight.Play();
					PlaySound("103/balcon_open");
					PlaySound("103/door_right");
					m_animationBalconyOpen.Play();
					m_animationBalconyOpen.onFinish = (finish) => {
						m_portalForwardShaft.Show();
					};
				});
			} else {
				// Once the shaft is enabled, both animations are rewound instead of played and the
				// portal is shown at once.
				m_animationBalconyOpen.Rewind(false);
				m_animationBalconyOpen.Rewind(true);
				m_animationDoorRight.Rewind(false);
				m_animationDoorRight.Rewind(true);
				m_portalForwardShaft.Show();
			}
		}
		if (GameState.Has("103_professor_released")) {
			m_zoneLauraFirst.Hide();
			// Besides its own guard flag, this sets 104_professor_saved for the next location. The
			// crash sound, idle swap and Laura zone follow the 9.37 s movie.
			if (!GameState.Has("103_crushing_sandglass")) {
				GameState.Set("103_crushing_sandglass");
				GameState.Set("104_professor_saved");

				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				AddTimer(0.3f, t => {
					AudioSystem.PlayInternoise("103/idle_second");

					PlaySound("103/103_crash_sand_glass");
					PlayMovie("103_crush_sandglass", 9.37f).onFinish = () => {
						StopSound("103/103_crash_sand_glass");
						m_movieFade.FadeOutAndHide();
						m_animationIdle.StopAndHide();
						m_animationIdleBroken.ShowAndPlay();
						m_layerProfessorOut.Show();
						m_zoneLauraAfterProfessorSave.Show();
					};
				});
			} else {
				m_animationIdle.StopAndHide();
				m_animationIdleBroken.ShowAndPlay();
				m_layerProfessorOut.Show();
				m_zoneLauraAfterProfessorSave.Show();
			}
		}
		// This is checked last, so it hides the professor layer even when the branch above has
		// just shown it.
		if (GameState.Has("104_professor_dialog_second")) {
			m_layerProfessorOut.Hide();
		}
	}

	/// <summary>
	/// Lifts the input blocker and shows the always-available zones. Each optional zone is shown
	/// only while its completion or disabled flag is unset.
	/// </summary>
	private void ShowNeededZones() {
		m_inputBlocker.Hide();
		m_zoneLauraFirst.Show();
		m_portalForwardSandglass.Show();
		m_zoneTakeDiaryPage.Show();
		if (!GameState.Has("103_stairs_set")) {
			m_zoneZoomLadder.Show();
		}
		if (!GameState.Has("103_zoom_lock_green_disabled")) {
			m_zoneZoomLockGreen.Show();
		}
		if (!GameState.Has("103_zoom_lock_yellow_disabled")) {
			m_zoneZoomLockYellow.Show();
		}
		if (!GameState.Has("103_take_step_1")) {
			m_zoneTakeStep1.Show();
		}
		if (!GameState.Has("103_take_step_2")) {
			m_zoneTakeStep2.Show();
		}
	}

	/// <summary>
	/// On the first visit, the flag is set and the screen is covered by the fade at full opacity.
	/// The 11.76 s intro then plays, after which the dark focus fades in over 1 s. Later visits set
	/// that layer's opacity to 1 straight away.
	/// </summary>
	private void PlayIntro() {
		m_layerDarkFocus.Show();
		if (!GameState.Has("103_first_in")) {
			GameState.Set("103_first_in");
			m_movieFade.Show();
			m_movieFade.opacity = 1.0f;
			PlaySound("103/103_intro_sound", false);
			PlayMovie("103_intro", 11.76f).onFinish = () => {
				StopSound("103/103_intro_sound");
				m_movieFade.FadeOutAndHide();
				m_layerDarkFocus.RunAction(Actions.FadeIn.Create(1.0f));
			};
		} else {
			m_layerDarkFocus.opacity = 1.0f;
		}
	}
	
	/// <summary>
	/// Medal parts on the sign zone are dropped from the cursor and get a spoken Laura reply
	/// instead of the generic wrong-tool response. Every other case goes to the base class.
	/// </summary>
	public override void OnWrongTool(ApplyToolTask task) {
		string toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;
		if (task.trigger == m_zoneApplySign && toolName == "104_medal_parts") {
			GenericPanel<InventoryPanel>.instance.DropActiveTool(false, true);
			PlayLauraDialog(m_zoneApplySign, "103/103_wrong_sign_voice", "103_wrong_sign.srt");
		} else {
			base.OnWrongTool(task);
		}
	}

	/// <summary>
	/// The spoken hint plays only when the cursor holds no tool.
	/// </summary>
	private void OnZoneApplySignClick(MouseResponder m) {
		if (GenericPanel<InventoryPanel>.instance.activeTool == null) {
			PlayLauraDialog(m_zoneApplySign, "103/103_apply_sign_voice", "103_apply_sign.srt");
		}
	}

	private void OnZoneLauraFirstClick(MouseResponder m) {
		// One random bool picks the movie, duration, voice and subtitles together. For example,
		// true gives 103_laura_dialog_short at 7.87 s with voice 1 and subtitles 1.
		bool longVoice = Randomizer.Bool();
		string movie = longVoice ? "103_laura_dialog_short" : "103_laura_dialog_long";
		float duration = longVoice ? 7.87f : 9.29f;
		string voice = longVoice ? "103/103_laura_first_voice_1" : "103/103_laura_first_voice_2";
		string subtitles = longVoice ? "103_laura_first_1.srt" : "103_laura_first_2.srt";
		m_zoneLauraFirst.Hide();
		ZoomOut(0.3f);
		m_movieFade.ShowAndFadeIn();
		AddTimer(0.3f, t => {
			PlayVoice(voice);
			Movie lauraMovie = PlayMovie(movie, duration);
			lauraMovie.onFinish = () => {
				StopVoice(voice);
				m_movieFade.FadeOutAndHide();
				m_zoneLauraFirst.Show();
			};
			lauraMovie.LoadSubtitles(subtitles);
		});
	}

	/// <summary>
	/// The trigger stays hidden while the dialog plays and comes back in onFinish. The movie is
	/// 103_laura_dialog_short at 7.87 s whatever voice is passed in.
	/// </summary>
	private void PlayLauraDialog(ActiveZone trigger, string voice, string subtitles) {
		trigger.Hide();
		ZoomOut(0.3f);
		m_movieFade.ShowAndFadeIn();
		AddTimer(0.3f, t => {
			PlayVoice(voice);
			Movie movie = PlayMovie("103_laura_dialog_short", 7.87f);
			movie.onFinish = () => {
				StopVoice(voice);
				m_movieFade.FadeOutAndHide();
				trigger.Show();
			};
			movie.LoadSubtitles(subtitles);
		});
	}
}

/*
 * Runs the laboratory scene. Awake registers tool uses, tips, zoom and level links, and hides the
 * layers that depend on progress. Start then rebuilds the scene from GameState flags: the first
 * professor dialog, the chapter-final helmet scene and the cover and fuse layers. Each professor
 * dialog follows the same order: fade in the movie overlay, wait 0.5 s, centre the "dialogs"
 * child, play a CharacterDialog with a set first-frame time, and restore the scene on finish.
 * While "tutorial_closed" is false, tutorial steps 0–5 run here and advance through clicks, scroll
 * distance and zoom-scale callbacks. The lifecycle overrides fade the tutorial out and back in as
 * the scene loses or regains the top.
 */
using System;
using UnityEngine;

public class Scene_01_laboratory : QuestScene
{
	[SerializeField] private ActiveZone m_zoneMachine;
	[SerializeField] private ActiveZone m_zonePoster;
	[SerializeField] private ActiveZone m_zoneGirl;
	[SerializeField] private ActiveZone m_zoneTable;
	[SerializeField] private ActiveZone m_portalForward;
	[SerializeField] private ActiveZone m_zoneTipHelm;
	
	[SerializeField] private Sprite m_layerCoverClosed;
	[SerializeField] private Sprite m_layerCoverEmpty;
	[SerializeField] private Sprite m_layerCoverOpened;
	
	[SerializeField] private Sprite m_professorDialogStart;
	[SerializeField] private Sprite m_professorDialogSecondLong;
	[SerializeField] private Sprite m_professorDialogSecondShort;
	[SerializeField] private Sprite m_professorDialogFinish;
	[SerializeField] private ActiveZone m_zoneProfessorFirst;
	[SerializeField] private ActiveZone m_zoneProfessorSecond;
	
	[SerializeField] private CompositionSequence m_animationDrop1;
	[SerializeField] private CompositionSequence m_animationDrop2;
	[SerializeField] private CompositionSequence m_animationDrop3;
	[SerializeField] private CompositionSequence m_animationSmallCrack;
	[SerializeField] private CompositionSequence m_animationGlowLamp;
	[SerializeField] private CompositionSequence m_animationSmallSmoke;
	[SerializeField] private CompositionSequence m_animationSmokeStream;
	[SerializeField] private CompositionSequence m_animationProfessorFirst;
	[SerializeField] private CompositionSequence m_animationProfessorSecond;
	[SerializeField] private Sprite m_animationProfessorLook;
	
	[SerializeField] private Sprite m_layerFinalBg;
	[SerializeField] private ActiveZone m_zoneFinalTakeHelmet;
	[SerializeField] private CompositionSequence m_animationFinalEyesBlink;
	[SerializeField] private CompositionSequence m_animationFinalGiveHelmet;
	[SerializeField] private CompositionSequence m_animationFinalIdle;
	
	private ScrolledView scrolledView;
	/// <summary>
	/// Horizontal scroll travel summed by OnPosChange during tutorial step 1; it is never reset, so
	/// once past 100 it stays past.
	/// </summary>
	private float distance;
	/// <summary>
	/// Last seen scene position, the baseline for each distance delta.
	/// </summary>
	private Vector2 oldpos;
	/// <summary>
	/// Cached by CheckZoomIn or CheckZoomOut and reused by the scale callbacks that unsubscribe
	/// themselves.
	/// </summary>
	private ZoomedScreen zoomedScreen;


	public override void Awake()
	{
		base.Awake();
		m_zoneTipHelm.Hide();

		AudioSystem.PlayInternoise("01/01_idle");

		// screwdriver apply
		RegisterClosesApplyTool("02_screwdriver", m_zoneMachine);
		// The yellow fuse is usable only once the burnt fuses are out; OnZoomClose repeats this
		// check so the registration follows the flag after a zoom closes.
		if (GameState.Has("01_burn_fuses_removed"))
		{
			RegisterClosesApplyTool("01_fuse_yellow", m_zoneMachine);
		}

		// Before the first dialog the view starts at the left scroll limit. This reads
		// m_scrollLeftDistance before Start sets it to 208, and Start then overrides x to 100.
		if (!GameState.Has("01_professor_first_dialog"))
		{
			// start
			x = m_scrollLeftDistance;
		}

		ShowTipOnClick("tip_tube", "01_tube_1", "01_tube_2", "01_tube_3");
		ShowTipOnClick("tip_cardiagram", "01_cardiagram");
		ShowTipOnClick("tip_lamp", "01_lamp");
		ShowTipOnClick(m_zoneTipHelm, "01_click_helm", "01_click_helm1", "01_click_helm2");
		
		CreateFSZoomLink(m_zoneMachine, "01_zoom_machine", Cursor.Type.Zoom);
		CreateFSZoomLink(m_zoneGirl, "01_zoom_girl", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneTable, "01_zoom_table");
		CreateZoomLink(m_zonePoster, "01_zoom_poster");
		
		CreateLevelLink(m_portalForward, "02_storage_room", Cursor.Type.MoveLeftUp);
		
		// step 5
		m_animationDrop1.Stop();
		m_animationDrop2.Stop();
		m_animationDrop3.Stop();
		
		// step 7
		m_animationSmallCrack.Stop();
		m_animationSmallCrack.Hide();
		
		// step 8
		m_animationGlowLamp.Stop();
		m_animationGlowLamp.Hide();
		
		// professor second
		m_animationProfessorSecond.Stop();
		m_animationProfessorSecond.Hide();
		m_animationProfessorLook.Hide();
		// The second professor zone opens the random dialog, but stays hidden until the first
		// professor trigger shows it.
		m_zoneProfessorSecond.onMouseClick = OnZoneProfessorSecondClick;
		m_zoneProfessorSecond.Hide();
		
		m_professorDialogStart.Hide();
		m_professorDialogFinish.Hide();
		m_professorDialogSecondLong.Hide();
		m_professorDialogSecondShort.Hide();
		
		// last step
		m_layerCoverOpened.Hide();
		m_layerCoverEmpty.Hide();
		
		m_layerFinalBg.Hide();
		m_zoneFinalTakeHelmet.Hide();
		m_zoneFinalTakeHelmet.cursor = Cursor.Type.HandAnimated;
		m_animationFinalEyesBlink.StopAndHide();
		m_animationFinalGiveHelmet.StopAndHide();
		m_animationFinalIdle.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		
		// The fade is 1440 wide with its hot spot at the centre (720, 384), then placed at the
		// screen centre so it covers the whole view.
		m_fade.width = 1440f;
		m_fade.hotSpot = new Vector2(720f, 384f);
		m_fade.Resize();
		m_fade.pos = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
		
		RandomAnimationDrop(m_animationDrop1);
		RandomAnimationDrop(m_animationDrop2);
		RandomAnimationDrop(m_animationDrop3);

		// The blocker collider spans the full 1440×768 scene.
		m_inputBlocker.GetComponent<BoxCollider>().size = new Vector2(1440, 768);

		// On the first visit, input stays blocked and the transition button ignores the mouse
		// until the professor trigger hides the blocker.
		if (!GameState.Has("01_professor_first_dialog"))
		{
			// start
			x = 100f;

			m_inputBlocker.Show();
			IngamePanel.SetTransitionButtonIgnoreMouse(true);
		}
		else
		{
			scrolled = true;
			BlinkScrollArrowsIfCan();
		}

		AddTutorial();

		// When task.complete is already true, the else branch restores the state after the dialog
		// without playing it again.
		AddTriggerTask(m_zoneProfessorFirst, task =>
		{
			Profiles.current.journal.GoalsAdd("goals_001_repair_power_unit");
			m_zoneProfessorFirst.Hide();
			m_zoneProfessorSecond.Show();
			m_inputBlocker.Hide();

			if (!task.complete)
			{
				// The flag is set before the dialog plays, so later loads take the else branch in
				// Start and skip the intro.
				GameState.Set("01_professor_first_dialog", true);
			
				ZoomOut(0.5f);
				m_movieFade.ShowAndFadeIn();
			
				// The 0.5 s delay matches the 0.5 s zoom-out and fade-in, so the dialog starts on
				// a settled view.
				AddTimer(0.5f, tt =>
				{
					m_animationProfessorFirst.Stop();
					m_animationProfessorFirst.Hide();
					
					// Centres the dialogs container horizontally on screen; each dialog path
					// repeats this.
					GameObject dialogs = this.GetChild("dialogs", false);
					Vector3 dPos = dialogs.transform.position;
					dPos.x = App.ScreenWidth / 2;
					dialogs.transform.position = dPos;
					
					m_professorDialogStart.StopVideo();
					CharacterDialog startDialog = CreateDialog(m_professorDialogStart, "01_professor_start");
					startDialog.onFinish += () =>
					{
						m_animationProfessorSecond.Show();
						m_animationProfessorSecond.Play();
						
						m_movieFade.FadeOutAndHide();
						m_zoneTipHelm.Show();
						
                        // Hands control to the tutorial if it is open; otherwise it enables
                        // scrolling.
                        DialogFirstOnFinish();
					};
					// The start dialog's first frame stays up for 16 s.
					startDialog.frames[0].displayTime = 16;
					startDialog.Play();
				});
			}
			else
			{
				m_animationProfessorFirst.Stop();
				m_animationProfessorFirst.Hide();
				m_animationProfessorSecond.Show();
				m_animationProfessorSecond.Play();
				m_zoneTipHelm.Show();
			}
		});

		// PlayChapterFinal may set x = 0 and lock zoom before the layers are validated.
		PlayChapterFinal();
		ValidateLayers();
		
		// scroll distance
		m_scrollLeftDistance = 208f;
		m_scrollRightDistance = 208f;
	}

	/// <summary>
	/// When "01_zoom_machine_disable" is set, this locks zoom, zooms out, centres at x = 0, blocks
	/// input and lights the lamp. The first time, it plays the finish dialog and the helmet
	/// handover; later visits go straight to the idle pose. The helmet trigger is registered either
	/// way, but its zone is only shown from these branches.
	/// </summary>
	private void PlayChapterFinal()
	{
		if (GameState.Has("01_zoom_machine_disable"))
		{
			scrolled = false;
			var z = GetComponent<ZoomedScreen>();
			if (z != null)
			{
				z.Lock();
				// A scale above 1 means the view is still zoomed in.
				if (scale.x > 1f)
				{
					ZoomOut();
				}
			}
			x = 0;
			
			m_inputBlocker.Show();
			
			m_zoneMachine.Hide();
			m_animationGlowLamp.Show();
			m_animationGlowLamp.Play();

			if (!GameState.Has("01_show_final_scene"))
			{
				GameState.Set("01_show_final_scene", true);
			
				ZoomOut(0.5f);
				m_movieFade.ShowAndFadeIn();
				
				AddTimer(0.5f, t =>
				{
					GameObject dialogs = this.GetChild("dialogs", false);
					Vector3 dPos = dialogs.transform.position;
					dPos.x = App.ScreenWidth / 2;
					dialogs.transform.position = dPos;
					
					m_professorDialogFinish.StopVideo();
					CharacterDialog finishDialog = CreateDialog(m_professorDialogFinish, "01_professor_finish");
					finishDialog.onFinish += () =>
					{
						m_movieFade.FadeOutAndHide();
						
						m_layerFinalBg.Show();
						m_animationFinalEyesBlink.Show();
						// Using += keeps the blink looping: each finish calls RandomAnimationEyes
						// again.
						m_animationFinalEyesBlink.onFinish += RandomAnimationEyes;
						RandomAnimationEyes(m_animationFinalEyesBlink);
						m_animationFinalGiveHelmet.ShowAndPlay();
						// Assigned with =, so the handover runs once and then hands over to the
						// idle loop.
						m_animationFinalGiveHelmet.onFinish = _ =>
						{
							m_animationFinalGiveHelmet.Hide();
							m_animationFinalIdle.ShowAndPlay();
						};
						
						// The helmet only becomes clickable 1 s after the dialog ends, while the
						// handover animation plays.
						AddTimer(1f, tt => 
						{
							m_zoneFinalTakeHelmet.Show();
						});
					};
					finishDialog.frames[0].displayTime = 7;
					finishDialog.Play();
				});
			}
			else
			{
				m_layerFinalBg.Show();
				m_animationFinalEyesBlink.Show();
				m_animationFinalEyesBlink.onFinish += RandomAnimationEyes;
				RandomAnimationEyes(m_animationFinalEyesBlink);
				m_animationFinalIdle.ShowAndPlay();
				
				m_zoneFinalTakeHelmet.Show();
			}
		}
		
		AddTriggerTask(m_zoneFinalTakeHelmet, task =>
		{
			m_zoneFinalTakeHelmet.Hide();
			// The first take fades out, hides the panel and loads the dreamworld after 0.5 s; a
			// completed task loads it at once.
			if (!task.complete)
			{
				m_layerFinalBg.Hide();
				m_animationFinalGiveHelmet.StopAndHide();
				m_animationFinalIdle.StopAndHide();
				m_fade.ShowAndFadeIn();
				IngamePanel.HideDynamically();
				AddTimer(0.5f, ttt => App.LoadLevel("03_dreamworld"));
			}
			else
			{
				App.LoadLevel("03_dreamworld");
			}
		}, Cursor.Type.HandAnimated);
	}

	/// <summary>
	/// Blocks input and scrolling, plays the professor's look animation, then one of two random
	/// dialogs. When it finishes, the idle animation, zone, scrolling and input come back.
	/// </summary>
	private void OnZoneProfessorSecondClick(MouseResponder m)
	{
		m_zoneProfessorSecond.Hide();
		
		m_inputBlocker.Show();
		
		scrolled = false;
		m_animationProfessorSecond.Stop();
		m_animationProfessorSecond.Hide();
		
		// The zoom-out lasts as long as the look animation plus 0.5 s. For example, 24 frames at
		// 12 FPS gives 2 + 0.5 = 2.5 s.
		ZoomOut(m_animationProfessorLook.framesCount / m_animationProfessorLook.FPS + 0.5f);
		
		m_animationProfessorLook.frame = 0;
		m_animationProfessorLook.Show();
		m_animationProfessorLook.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
		{
			m_movieFade.ShowAndFadeIn();
			
			AddTimer(0.5f, tt =>
			{
				m_animationProfessorLook.Hide();
				
				GameObject dialogs = this.GetChild("dialogs", false);
				Vector3 dPos = dialogs.transform.position;
				dPos.x = App.ScreenWidth / 2;
				dialogs.transform.position = dPos;
				
				// A coin flip picks either the long line (9 s first frame) or the short line (4
				// s).
				bool rndDialog = Randomizer.Bool();
				
				Sprite dialogSprite;
				string dialogTID;
				float dialogTime;
				
				if (rndDialog)
				{
					dialogSprite = m_professorDialogSecondLong;
					dialogTID = "01_professor_1";
					dialogTime = 9;
				}
				else
				{
					dialogSprite = m_professorDialogSecondShort;
					dialogTID = "01_professor_2";
					dialogTime = 4;
				}

				dialogSprite.StopVideo();
				CharacterDialog secondDialog = CreateDialog(dialogSprite, dialogTID);
				secondDialog.onFinish += () =>
				{
					m_movieFade.FadeOutAndHide();
										
					scrolled = true;
					m_animationProfessorSecond.Show();
					m_animationProfessorSecond.Play();
					
					m_zoneProfessorSecond.Show();
					
					m_inputBlocker.Hide();
				};
				secondDialog.frames[0].displayTime = dialogTime;
				secondDialog.Play();
			});
		};
	}
	
	/// <summary>
	/// Called again from the blink's onFinish, so each repeat passes a new random value from 5 to
	/// 10 to PlayAt.
	/// </summary>
	private void RandomAnimationEyes(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(5, 10));
	}

	/// <summary>
	/// Waits a random whole number of seconds from Randomizer.Int(2, 10), plays the drip, and
	/// re-arms itself on finish, so each drip loops for the life of the scene.
	/// </summary>
	private void RandomAnimationDrop(CompositionSequence animDrop)
	{
		AddTimer(Randomizer.Int(2, 10), t =>
		{
			animDrop.Play();
			animDrop.onFinish = a => RandomAnimationDrop(animDrop);
		});
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		if (GameState.Has("01_burn_fuses_removed"))
		{
			RegisterClosesApplyTool("01_fuse_yellow", m_zoneMachine);
		}

		ValidateLayers();
	}

	/// <summary>
	/// The checks run in order, and later flags override earlier ones. With all three flags set,
	/// the opened cover is hidden by the fuse check and shown again by the new-fuse check, so the
	/// result is an opened cover with no crack or smoke.
	/// </summary>
	private void ValidateLayers()
	{
		// cover is opened
		if (GameState.Has("01_cover_removed"))
		{
			m_layerCoverClosed.Hide();
			m_layerCoverOpened.Show();

			m_animationSmallCrack.Show();
			m_animationSmallCrack.Play();
		}
		
		// burn fuses
		if (GameState.Has("01_burn_fuses_removed"))
		{
			m_layerCoverOpened.Hide();
			m_layerCoverEmpty.Show();

			m_animationSmallCrack.Stop();
			m_animationSmallCrack.Hide();

			m_animationSmallSmoke.Stop();
			m_animationSmallSmoke.Hide();
			m_animationSmokeStream.Stop();
			m_animationSmokeStream.Hide();
		}
		
		// put new fuses
		if (GameState.Has("01_new_fuses_inserted"))
		{
			m_layerCoverOpened.Show();
			m_layerCoverEmpty.Hide();
		}
	}
	
	/// <summary>
	/// On the first visit, a yes/no dialog appears after 1 s and records "show_yesno_dialog" and
	/// "tutorial_closed". Later visits resume the stored step and restore the locks, highlights and
	/// scroll position that step needs.
	/// </summary>
	private void AddTutorial()
    {
        if (!GameState.Has("show_yesno_dialog"))
        {
            ZoomedScreenLock();
            m_zoneProfessorFirst.Hide();
            IngamePanel.SetHintButtonIgnoreMouse(true);

            AddTimer(1f, t => {
                // Phones get a separate dialog scene.
                string sceneID = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
                RequestDialog<bool>.DoShow(sceneID, (dialog) => {
                    GameState.Set("show_yesno_dialog", true);
                    m_zoneProfessorFirst.Show();
                    if (dialog.result) {
                        GameState.Set("tutorial_closed", false);
                        Tutorial.CreateTutorial(this);
                        PrepareInfoForTutorial();
                        Tutorial.ShowCurrentStep();
                    } else {
                        GameState.Set("tutorial_closed", true);
                        ZoomedScreenUnlock();
                        IngamePanel.SetHintButtonIgnoreMouse(false);
                    }
                }, Localization.GetString("want_tutorial", "tutorial"));
            });
        }
        else
        {
            // The default is true, so a missing flag counts as a closed tutorial.
            if (!(bool)GameState.Get("tutorial_closed", true)) {
                Tutorial.CreateTutorial(this);
                PrepareInfoForTutorial();
                // Steps 0–5 take place in this scene; later steps only adjust the hint button or
                // reopen the table zoom.
                if (Tutorial.GetCurrentStep() < 6) {
                    ZoomedScreenLock();
                    IngamePanel.SetHintButtonIgnoreMouse(true);
                    IngamePanel.SetTransitionButtonIgnoreMouse(true);
                    // Only step 1 allows scrolling; every other step before 6 disables it.
                    if(Tutorial.GetCurrentStep() == 1) CheckScrolling(); else scrolled = false;
                    if(Tutorial.GetCurrentStep() == 2) CheckZoomIn();
                    if (Tutorial.GetCurrentStep() == 3)
                    {
                        // Step 3 resumes at scale 1.5, just above the 1.49 zoom-in threshold, so
                        // only the zoom-out remains.
                        transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                        CheckZoomOut();
                    }

                    if (Tutorial.GetCurrentStep() == 4) {
                        IngamePanel.SetTransitionButtonIgnoreMouse(false);
                        IngamePanel.BacklightTransitionButton();
                    }

                    Tutorial.ShowCurrentStep();

                    // For step 5, a copy of the portal cursor is placed 110 units nearer in z and
                    // named so that OnBecameTop and OnResignTop can find it. Setting x to 208
                    // scrolls the view to the left limit, where the portal is.
                    if (Tutorial.GetCurrentStep() == 5) {
                        IngamePanel.SetTransitionButtonIgnoreMouse(false);
                        m_portalForward.userInfo["cursorShowed"] = true;
                        Sprite tutorialHelpCursor = TouchScreenHint.CopyCursor(
                            App.cursors[m_portalForward.cursor],
                            new Vector3(m_portalForward.transform.position.x, m_portalForward.transform.position.y, m_portalForward.transform.position.z - 110),
                            m_portalForward.transform);
                        tutorialHelpCursor.ignoreMouse = true;
                        tutorialHelpCursor.opacity = 1f;
                        tutorialHelpCursor.name = "tutorial_help_cursor";
                        IngamePanel.BacklightObject(tutorialHelpCursor);
                        x = 208;
                    }
                }
                if (Tutorial.GetCurrentStep() == 7) IngamePanel.SetHintButtonIgnoreMouse(false);

                if (GameState.Has("01_take_diary"))
                {
                    // When the diary is taken at step 12 or 13, the table zoom reopens after 0.05
                    // s.
                    if (Tutorial.GetCurrentStep() == 12 || Tutorial.GetCurrentStep() == 13)
                    {
                        AddTimer(0.05f, t => { App.LoadScreen("01_zoom_table"); });
                    }
                }
            }
        }
    }

    private void ZoomedScreenLock()
    {
    }

    private void ZoomedScreenUnlock()
    {
    }

    private void PrepareInfoForTutorial()
    {
        // Each step has its text IDs, two screen points, a number and an optional target zone.
        // Only step 4 differs between phone and desktop.
        Tutorial.AddTutorialStep(0, "01_dialog", "01_dialog_click", new Vector2(569, 607), new Vector2(385, 410), 225, m_zoneProfessorFirst);
        Tutorial.AddTutorialStep(1, "01_scroll", "01_scroll_click", new Vector2(785, 560), new Vector2(930, 350), 315, null);
        Tutorial.AddTutorialStep(2, "01_zoom_in", null, new Vector2(800, 550), new Vector2(677, 362), 230, null);
        Tutorial.AddTutorialStep(3, "01_zoom_out", null, new Vector2(800, 550), new Vector2(677, 362), 230, null);
        if (App.isPhone) {
            Tutorial.AddTutorialStep(4, "01_transition", "01_transition_click", new Vector2(612, 302), new Vector2(870, 149), 330, null);
        } else {
            Tutorial.AddTutorialStep(4, "01_transition", "01_transition_click", new Vector2(627, 274), new Vector2(886, 121), 330, null);
        }
        Tutorial.AddTutorialStep(5, "01_portal", "01_portal_click", new Vector2(468,  612), new Vector2(205, 640), 220, m_portalForward);

        // Clicking the professor completes step 0 and removes the overlay and blocker, but only
        // while the tutorial is open.
        m_zoneProfessorFirst.onMouseClick += _ => {
            if (!(bool)GameState.Get("tutorial_closed", true)) {
                Tutorial.CurrentStepDone(0);
                Tutorial.FadeOutTutorial();
                Tutorial.IsVisible = false;
                Tutorial.HideInputBlocker();
            }
        };
    }

    /// <summary>
    /// With the tutorial open, steps 1–3 are marked done one after another and the
    /// transition-button step is shown with the input blocker. Otherwise the transition button is
    /// enabled and scrolling is allowed.
    /// </summary>
    private void DialogFirstOnFinish()
    {
        if(!(bool)GameState.Get("tutorial_closed", true)) {
            Tutorial.CurrentStepDone(1);
            Tutorial.CurrentStepDone(2);
            Tutorial.CurrentStepDone(3);
            Tutorial.ShowCurrentStep();
            IngamePanel.SetTransitionButtonIgnoreMouse(false);
            IngamePanel.BacklightTransitionButton();
            Tutorial.FadeInTutorial();
            Tutorial.ShowInputBlocker();
        } else {
            IngamePanel.SetTransitionButtonIgnoreMouse(false);
            BlinkScrollArrowsIfNeeded();
            scrolled = true;
        }
    }

    private void BlinkScrollArrowsIfCan()
    {
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            // The arrows blink only after the in-scene steps (above 5) and not during steps 12 and
            // 13.
            if (Tutorial.GetCurrentStep() > 5 && Tutorial.GetCurrentStep() != 12 && Tutorial.GetCurrentStep() != 13)
            {
                BlinkScrollArrowsIfNeeded();
            }
        } else {
            BlinkScrollArrowsIfNeeded();
        }
    }

    /// <summary>
    /// Turns on scrolling for step 1 and starts counting travel from the current position. It
    /// highlights both indicators, and after 5 s shows each one that still has room to scroll.
    /// </summary>
    private void CheckScrolling()
    {
        scrolled = true;
        oldpos = pos;
        scrolledView = GetComponent<ScrolledView>();
        scrolledView.onPositionDidChange += OnPosChange;
        Sprite left = GameObject.Find("indicator_left").GetComponent<Sprite>();
        Sprite right = GameObject.Find("indicator_right").GetComponent<Sprite>();
        IngamePanel.BacklightObject(left);
        IngamePanel.BacklightObject(right);

        AddTimer(5.0f, t =>
        {
            GameState.Set(this.name + "_hide_scrolls", false);
            // x below the left limit means the view can still scroll left; the right check mirrors
            // this with a negative limit.
            if(left != null && x < m_scrollLeftDistance) left.Show();
            if(right != null && x > -m_scrollRightDistance) right.Show();
        });
    }

    /// <summary>
    /// Adds up the absolute horizontal movement. For example, moving from x = 0 to 60 and back to
    /// 10 gives 60 + 50 = 110, which is over 100, so the tutorial fades and the handler
    /// unsubscribes. DoUpdate completes the step once scrolling stops.
    /// </summary>
    private void OnPosChange(GameElement target)
    {   
        if (target == this && target.pos != oldpos)
        {
            float delta = Math.Abs((oldpos - target.pos).x);
            distance += delta;
            oldpos = target.pos;
        }
        if (distance > 100)
        {
            Tutorial.FadeOutTutorial();
            scrolledView.onPositionDidChange -= OnPosChange;
        }
    }

    /// <summary>
    /// Unlocks zoom but blocks zooming out, then waits for the scale to reach 1.5.
    /// </summary>
    private void CheckZoomIn()
    {
        if (zoomedScreen == null)
        {
            zoomedScreen = GetComponent<ZoomedScreen>();
        }

        if (zoomedScreen != null)
        {
            zoomedScreen.Unlock();
            zoomedScreen.LockZoomOut();
            zoomedScreen.scaleDidChange += OnScaleInc;
        }
        else
        {
            Debug.Log("ERROR - ZOOM IN!");
        }
    }

    private void OnScaleInc(Vector2 scale)
    {

        // Using 1.49 tolerates float scale values just short of 1.5.
        if (scale.x >= 1.49f)
        {
            zoomedScreen.scaleDidChange -= OnScaleInc;
            zoomedScreen.UnlockZoomOut();

            Tutorial.CurrentStepDone(2);
            Tutorial.ShowCurrentStep();
            CheckZoomOut();
        }
    }

    private void CheckZoomOut()
    {
        if (zoomedScreen == null)
        {
            zoomedScreen = GetComponent<ZoomedScreen>();
        }

        if (zoomedScreen != null)
        {
            zoomedScreen.Unlock();
            zoomedScreen.LockZoomIn();
            zoomedScreen.scaleDidChange += OnScaleDec;
        }
        else
        {
            Debug.Log("ERROR - ZOOM OUT!");
        }
    }

    private void OnScaleDec(Vector2 scale)
    {
        // 1.01 accepts a scale back at about 1. Zoom is then fully locked again, and the tutorial
        // moves on to the transition-button step.
        if (scale.x <= 1.01f)
        {
            zoomedScreen.scaleDidChange -= OnScaleDec;
            zoomedScreen.UnlockZoomIn();
            zoomedScreen.Lock();

            Tutorial.CurrentStepDone(3);
            Tutorial.ShowCurrentStep();
            IngamePanel.SetTransitionButtonIgnoreMouse(false);
            IngamePanel.BacklightTransitionButton();
        }
    }

    /// <summary>
    /// Step 1 completes only when scrolling has stopped, scrolling is enabled and the travel is
    /// over 100. Clearing scrolled prevents the step from completing twice and freezes the view for
    /// the zoom steps.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            if(Tutorial.GetCurrentStep() == 1 && scrolledView != null)
            {
                bool scrolledNow = scrolledView.isScrolledNow;
                if (!scrolledNow && scrolled && distance > 100)
                {
                    scrolled = false;
                    Tutorial.CurrentStepDone(1);
                    Tutorial.ShowCurrentStep();
                    CheckZoomIn();
                }
            }
        }
    }

    /// <summary>
    /// Recreates the tutorial when the scene returns to the top, and fades back in the overlay for
    /// in-scene steps and the step-5 cursor.
    /// </summary>
    public override void OnBecameTop()
    {
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            Tutorial.CreateTutorial(this);
            if (Tutorial.GetCurrentStep() < 6) {
                Tutorial.FadeInTutorial();
            }

            if (Tutorial.GetCurrentStep() == 5)
            {
                m_portalForward.GetObject<Sprite>("tutorial_help_cursor", true).FadeIn();
            }
        }
        base.OnBecameTop();
    }

    public override void OnResignTop()
    {
        // Mirrors OnBecameTop: fades the overlay and the step-5 cursor out while another screen
        // covers this one.
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            Tutorial.FadeOutTutorial();
            if (Tutorial.GetCurrentStep() == 5)
            {
                m_portalForward.GetObject<Sprite>("tutorial_help_cursor", true).FadeOut();
            }
        }
        base.OnResignTop();
    }

    public override void OnLeave()
    {
        if (!(bool)GameState.Get("tutorial_closed", true)) {
            Tutorial.HideTutorial();
        }
        base.OnLeave();
    }
}

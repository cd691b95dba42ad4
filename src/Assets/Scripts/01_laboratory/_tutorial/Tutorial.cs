/*
 * Runs a single step-by-step tutorial overlay held entirely in static state, so only one can exist
 * at a time. CreateTutorial builds a root "tutorial" object with a window, two text meshes, two
 * arrows, a skip button and two full-screen zones, and allocates the per-step arrays.
 * AddTutorialStep then fills those arrays, so it must run after CreateTutorial. ShowCurrentStep
 * reads the persisted step index from GameState and lays out the overlay, and
 * HideTutorialByMouseClick or CurrentStepDone advance that index. Reaching the last step, or
 * pressing skip, goes through Destroy, which restores input on other panels and removes the root
 * after a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Tutorial {
	
	// CURRENT STATE //
	private const int c_capacity = 20;
	
	/// <summary>
	/// The same value is passed to every AlignWords call for both the main text and the click text.
	/// </summary>
	private const int c_textAlignment = 340;
	
	/// <summary>
	/// Gates FadeOutTutorial, HideTutorial and FadeInTutorial; ShowCurrentStep sets it and the
	/// click handler clears it.
	/// </summary>
	private static bool m_isVisible = false;
	/// <summary>
	/// These three flags record which optional elements are currently shown, so the fade and hide
	/// methods touch only those and FadeInTutorial brings back exactly the same set.
	/// </summary>
	private static bool m_secondArrowCheck = false;
	private static bool m_zoneBlockerCheck = false;
	private static bool m_zoneClickCheck = false;
	/// <summary>
	/// Holds the local z of the current step's trigger, saved by ShowCurrentStep and put back by
	/// CurrentStepDone; with a single slot, only one step's trigger can be displaced at a time.
	/// </summary>
	private static float m_trigger_temp_z = 0;
	
	// UI STATE //
	private static GameObject m_tutorial = null;
	private static TextMesh m_text = null;
	private static TextMesh m_clicktext = null;
	private static Sprite m_window = null;
	private static Sprite m_arrow = null;
	private static Sprite m_second_arrow = null;
	private static ActiveZone m_zone_click = null;
	private static ActiveZone m_zone_blocker = null;
	private static TextButton m_skipbutton = null;
	
	// TEXT //
	private static string[] m_array_text = null;
	private static string[] m_array_clicktext = null;
	private static Vector2[] m_array_window_pos = null;
	private static Vector2[] m_array_arrow_pos = null;
	private static float[] m_array_arrow_angle = null;
	private static ActiveZone[] m_array_trigger = null;
	
	/// <summary>
	/// Steps are numbered 0 to 18; CurrentStepDone closes the tutorial when the incremented index
	/// equals 19.
	/// </summary>
	private static int StepsCount {
		get {
			return 19;
		}
	}
	
	#region SKIP TUTORIAL
	/// <summary>
	/// Also called with null from CurrentStepDone after the last step, since the argument is not
	/// read; the persisted flag is set before the 0.25 s teardown starts.
	/// </summary>
	private static void OnSkipTutorialClick(MouseResponder m) {
		Debug.Log("CLOSE TUTORIAL");
		GameState.Set("tutorial_closed", true);
		Destroy(0.25f);
	}
	
	/// <summary>
	/// Full-screen zone used for "click anywhere to continue"; it matches the input blocker except
	/// for its z (-30 here, -20 for the blocker) and stays hidden until armed.
	/// </summary>
	private static void CreateZoneForClick() {
		GameObject go = new GameObject("tutorial_zone_click");
		go.transform.parent = m_tutorial.transform;
		go.transform.localPosition = new Vector3(512, 384, -30);
		m_zone_click = go.AddComponent<ActiveZone>();
		BoxCollider boxCollider = go.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1440, 768);
		m_zone_click.Hide();
	}
	
	// Hide tutorial by anywhere click
	public static void HideTutorialByMouseClick(int curStep, Action afterClick = null) {
		// Each call replaces onMouseClick, so only the most recently armed step's handler fires.
		m_zone_click.Show();
		m_zoneClickCheck = true;
		m_zone_click.onMouseClick = (MouseResponder a) => {
			// FadeOutTutorial runs before IsVisible is cleared because it does nothing once
			// IsVisible is false.
			FadeOutTutorial();
			m_zone_click.Hide();
			m_zoneClickCheck = false;
			IsVisible = false;
			// SET NEXT TUTORIAL STEP
			CurrentStepDone(curStep);
			if (afterClick != null) {
				afterClick();
			}
		};
	}
	
	public static void HideZoneForClick() {
		m_zone_click.Hide();
		m_zoneClickCheck = false;
	}
	

	public static void Destroy(float time) {
		// Does nothing once the root is gone, but m_tutorial is cleared only when the timer below
		// fires, so a second call within the delay runs this body again.
		if (m_tutorial != null) {
			IngamePanel.SetHintButtonIgnoreMouse(false);
			
			// The return and transition buttons stay ignoring the mouse for another 0.65 s, while
			// the hint button is released at once.
			IngamePanel.SetReturnButtonIgnoreMouse(true);
			App.instance.AddTimer(0.65f,
				new System.Action<Timer>((Timer t) => {
					IngamePanel.SetReturnButtonIgnoreMouse(false);
				}));
			
			IngamePanel.SetTransitionButtonIgnoreMouse(true);
			App.instance.AddTimer(0.65f,
				new System.Action<Timer>((Timer t) => {
					IngamePanel.SetTransitionButtonIgnoreMouse(false);
				}));
			
			if (GenericPanel<InventoryPanel>.instance != null) {
				GenericPanel<InventoryPanel>.instance.IgnoreMouse = false;
			}
			
			Screen currentScreen = App.screenStack.Top();
			if (currentScreen is Scene) {
				// Tutorial create on scene //
				Scene sc = currentScreen as Scene;
				
				// Laboratory //
				if (sc.name == "01_laboratory") {
					// Only the scene named "01_laboratory" has scrolling turned back on.
					sc.scrolled = true;
				}
				
				// Zoom //
				ZoomedScreen zoomScreen = sc.GetComponent<ZoomedScreen>();
				if (zoomScreen != null) {
					if (zoomScreen.IsLock) {
						zoomScreen.Unlock();
					}
				}
				
				// Destroy tutorial help cursor //
				List<Sprite> listOfSprites = sc.GetObjects<Sprite>(true);
				foreach (Sprite sp in listOfSprites) {
					if (sp.name == "tutorial_help_cursor") {
						UnityEngine.Object.Destroy(sp.gameObject);
					}
				}
				
				// Destroy arrows //
				UnityEngine.Object.Destroy(GameObject.Find("indicator_left"));
				UnityEngine.Object.Destroy(GameObject.Find("indicator_right"));
			} else if (currentScreen is AchievementsScreen) {
				(currentScreen as AchievementsScreen).SetPanelIgnoreMause(false);
			}
			
			// These three calls run before the root is destroyed because they act on children of
			// m_tutorial.
			FadeOutTutorial();
			HideInputBlocker();
			HideSecondArrow();
						
			// The timer is a component on the tutorial object itself, so it is destroyed along
			// with the object it removes; the skip path passes 0.25 s.
			Timer temp = m_tutorial.AddComponent<Timer>();
			temp.Init(time, (Timer tmr) => {
				UnityEngine.Object.Destroy(m_tutorial.gameObject);
				m_tutorial = null;
			}, false);
		}
	}
	#endregion
	
	#region VISIBLE TUTORIAL
	// set true if tutorial step was begined
	public static bool IsVisible {
		get { return m_isVisible; }
		set { m_isVisible = value; }
	}
	
	/// <summary>
	/// Animates the overlay out but leaves IsVisible and the three flags untouched, so a later
	/// FadeInTutorial restores the same elements.
	/// </summary>
	public static void FadeOutTutorial() {
		if (IsVisible && m_tutorial != null) {
			m_window.FadeOut();
			m_arrow.FadeOut();
			m_skipbutton.Hide();
			m_text.renderer.enabled = false;
			m_clicktext.renderer.enabled = false;
			if (m_secondArrowCheck == true) {
				m_second_arrow.FadeOut();
			}
			if (m_zoneBlockerCheck == true) {
				m_zone_blocker.Hide();
			}
			if (m_zoneClickCheck == true) {
				m_zone_click.Hide();
			}
		}
	}	
	
	/// <summary>
	/// Same effect as FadeOutTutorial but immediate: opacities drop straight to 0 instead of
	/// fading.
	/// </summary>
	public static void HideTutorial() {
		if (IsVisible && m_tutorial != null) {
			m_window.opacity = 0;
			m_arrow.opacity = 0;
			m_skipbutton.Hide();
			m_text.renderer.enabled = false;
			m_clicktext.renderer.enabled = false;
			if (m_secondArrowCheck == true) {
				m_second_arrow.opacity = 0;
			}
			if (m_zoneBlockerCheck == true) {
				m_zone_blocker.Hide();
			}
			if (m_zoneClickCheck == true) {
				m_zone_click.Hide();
			}
		}
	}	
	
	public static void FadeInTutorial() {
		if (IsVisible && m_tutorial != null) {
			m_window.FadeIn();
			m_arrow.FadeIn();
			// Re-applied on every fade-in so the arrow never captures clicks meant for the
			// highlighted target.
			m_arrow.ignoreMouse = true;
			m_skipbutton.Show();
			m_text.renderer.enabled = true;
			m_clicktext.renderer.enabled = true;
			if (m_secondArrowCheck == true) {
				m_second_arrow.FadeIn();
			}
			if (m_zoneBlockerCheck == true) {
				m_zone_blocker.Show();
			}
			if (m_zoneClickCheck == true) {
				m_zone_click.Show();
			}
		}
	}
	#endregion
	
	#region SHOW TUTORIAL STEP
	// Пошаговый туториал //
	// Событие высылается в начале каждого шага //
	public static void ShowCurrentStep() {
		if (m_tutorial != null) {
			// The blocker is raised before layout so input stays blocked for the whole step,
			// unless a trigger is lifted out of it below.
			ShowInputBlocker();
			
			// The index must be below c_capacity; step data read here comes from an earlier
			// AddTutorialStep with that index, and empty slots give null text and zero positions.
			int currentStep = GetCurrentStep();
			
			if (m_array_trigger[currentStep] != null) {
				// Saves the local z but then overwrites the world z with -9100, leaving x and y as
				// they were.
				m_trigger_temp_z = m_array_trigger[currentStep].transform.localPosition.z;
				m_array_trigger[currentStep].transform.position = new Vector3(
					m_array_trigger[currentStep].transform.position.x, 
					m_array_trigger[currentStep].transform.position.y,
					-9100); // moving trigger away
			}
			
			// Text is aligned only after it is set, because AlignWords works on the current
			// content.
			m_text.text = m_array_text[currentStep];
			TextMeshExtensions.AlignWords(m_text, c_textAlignment);
			m_clicktext.text = m_array_clicktext[currentStep];
			TextMeshExtensions.AlignWords(m_clicktext, c_textAlignment);
			// Window and arrow take x and y from the step arrays but keep their own z, so their
			// layering set in CreateTutorial is preserved.
			m_window.transform.localPosition = new Vector3(
				m_array_window_pos[currentStep].x, m_array_window_pos[currentStep].y, 
				m_window.transform.localPosition.z);
			m_arrow.transform.localPosition = new Vector3(
				m_array_arrow_pos[currentStep].x, m_array_arrow_pos[currentStep].y, 
				m_arrow.transform.localPosition.z);
			// The arrow is rotated about z only; for example, an angle of 90 stored for a step
			// turns it a quarter turn.
			m_arrow.transform.eulerAngles = new Vector3(0, 0, m_array_arrow_angle[currentStep]);
				
			IsVisible = true;
			
			FadeInTutorial();			
		}
	}
	#endregion
	
	#region NEXT TUTORIAL STEP
	// Событие отправляется, когда в начале выполнение шага, чтобы просигналить что шаг выполнен.
	public static void CurrentStepDone(int currentStep) {
		// getting back z coordinate of trigger
		if (m_array_trigger[currentStep] != null) {
			// Puts x and y back from the trigger's pos and z from the saved value; the argument
			// should be the same index that ShowCurrentStep displaced.
			m_array_trigger[currentStep].transform.localPosition = new Vector3(
				m_array_trigger[currentStep].pos.x, 
				m_array_trigger[currentStep].pos.y,
				m_trigger_temp_z);
		}
		++currentStep;
		// Stored as a float because GetCurrentStep reads the key back as a float; for example,
		// finishing step 18 stores 19.0, which equals StepsCount and closes the tutorial.
		GameState.Set("tutorial_current_step", (float)currentStep);
		if (currentStep == StepsCount) {
			OnSkipTutorialClick(null);
		}
	}
	#endregion
	
	#region ADD TUTORIAL STEP
	/// <summary>
	/// Requires CreateTutorial first, since the arrays are null until then; stepNumber must be in 0
	/// to 19. A null trigger means no object is moved for that step.
	/// </summary>
	public static void AddTutorialStep(int stepNumber, string textKey, string clicktextKey, 
	                                   Vector2 windowPos, Vector2 arrowPos, float arrowAngle, 
	                                   ActiveZone trigger = null) {
		m_array_text[stepNumber] = Localization.GetString(textKey, "tutorial");
		// A null key gives an empty click text, so that step shows no "click to continue" line.
		if (clicktextKey == null) {
			m_array_clicktext[stepNumber] = string.Empty;
		} else {
			m_array_clicktext[stepNumber] = Localization.GetString(clicktextKey, "tutorial");
		}
		m_array_window_pos[stepNumber] = windowPos;
		m_array_arrow_pos[stepNumber] = arrowPos;
		m_array_arrow_angle[stepNumber] = arrowAngle;
		m_array_trigger[stepNumber] = trigger;
	}
	#endregion
	
	#region CURRENT TUTORIAL STEP
	public static int GetCurrentStep() {
		// Returns 0 when the key has never been set; the float-to-int cast truncates.
		return (int)((float)GameState.Get("tutorial_current_step", 0f));
	}
	#endregion
	
	#region INPUT BLOCKER
	/// <summary>
	/// Covers the same 1440x768 area centred at (512, 384) as the click zone and starts hidden.
	/// </summary>
	private static void CreateZoneInputBlocker() {
		GameObject go = new GameObject("tutorial_blocker");
		go.transform.parent = m_tutorial.transform;
		go.transform.localPosition = new Vector3(512, 384, -20);
		m_zone_blocker = go.AddComponent<ActiveZone>();
		BoxCollider boxCollider = go.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1440, 768);
		m_zone_blocker.Hide();
	}
	
	public static void ShowInputBlocker() {
		// Null-checked so these calls do nothing before CreateTutorial has built the blocker.
		if (m_zone_blocker != null) {
			m_zone_blocker.Show();
			m_zoneBlockerCheck = true;
		}
	}
	
	public static void HideInputBlocker() {
		if (m_zone_blocker != null) {
			m_zone_blocker.Hide();
			m_zoneBlockerCheck = false;
		}
	}
	#endregion
	
	#region SECOND ARROW
	private static void CreateSecondArrow() {
		// Uses the same texture and 154x110 size as the main arrow; it starts transparent and is
		// placed on the main arrow's -5010 layer.
		m_second_arrow = Sprite.Create("tutorial_second_arrow",
		                               Shader.Find("vexillum/Sprites/Normal"),
		                               Resources.Load("tutorial/texture/tutorial_arrow") as Texture,
		                               new Vector2(154, 110));
		m_second_arrow.transform.parent = m_tutorial.transform;
		m_second_arrow.opacity = 0;
		m_second_arrow.HotSpotToCenter();
		m_second_arrow.transform.localPosition = new Vector3(512, 384, -5010);
		m_second_arrow.transform.eulerAngles = new Vector3(0, 0, 0);
		m_second_arrow.ignoreMouse = true;
		m_second_arrow.collider.enabled = false;
		m_second_arrow.collider.enabled = true;
	}
	
	public static void ShowSecondArrow(Vector2 arrowPos, float arrowAngle, Vector3? arrowScale = null) {
		if (m_second_arrow != null) {
			m_second_arrow.pos = arrowPos;
			m_second_arrow.transform.eulerAngles = new Vector3(0, 0, arrowAngle);
			// A null scale resets to Vector3.one, so a scale passed in an earlier call does not
			// carry over.
			m_second_arrow.transform.localScale = (arrowScale != null)? (Vector3)arrowScale : Vector3.one;
			m_second_arrow.FadeIn();
			// Setting the flag lets FadeOutTutorial, HideTutorial and FadeInTutorial include this
			// arrow.
			m_secondArrowCheck = true;
			m_second_arrow.ignoreMouse = true;
		}
	}
	
	public static void HideSecondArrow() {
		if (m_second_arrow != null) {
			// Hides instantly through opacity rather than fading.
			m_second_arrow.opacity = 0;
			m_secondArrowCheck = false;
			m_second_arrow.ignoreMouse = true;
		}
	}
	#endregion
	
	#region GUI TUTORIAL
	// Создание туториала и инициализация данных и GUI
	public static void CreateTutorial(Screen currentScreen) {
		// The first branch runs only when no root exists; it builds everything from slot 0, which
		// is still empty because the arrays were just allocated, so ShowCurrentStep is what fills
		// in real content.
		int currentStep = 0;
		if (m_tutorial == null) {
			m_array_text = new string[c_capacity];
			m_array_clicktext = new string[c_capacity];
			m_array_window_pos = new Vector2[c_capacity];
			m_array_arrow_pos = new Vector2[c_capacity];
			m_array_arrow_angle = new float[c_capacity];
			m_array_trigger = new ActiveZone[c_capacity];
			
			// The root is created before the zones and second arrow because those are parented to
			// it.
			m_tutorial = new GameObject("tutorial");
			// The overlay root is placed 1000 units below the current screen's z.
			m_tutorial.transform.position = new Vector3(0, 0, currentScreen.transform.position.z - 1000);
			
			CreateZoneInputBlocker();
			CreateZoneForClick();
			CreateSecondArrow();
			
			// window area //
			m_window = Sprite.Create("window",
			                         Shader.Find("vexillum/Sprites/Normal"),
			                         Resources.Load("tutorial/texture/tutorial_window") as Texture,
			                         new Vector2(428, 304));
			m_window.opacity = 0;
			m_window.transform.parent = m_tutorial.transform;
			m_window.HotSpotToCenter();
			m_window.ignoreMouse = true;
			m_window.transform.localPosition = new Vector3(
				m_array_window_pos[currentStep].x, m_array_window_pos[currentStep].y, -5); 
			
			// (in window area) main text area //
			GameObject go = new GameObject("text_area");
			go.transform.parent = m_window.transform;
			go.transform.localPosition = new Vector3(0, 0, -2);
			m_text = go.AddComponent<TextMesh>();
			m_text.font = Resources.Load("gui/font/nrkis") as Font;
			m_text.anchor = TextAnchor.MiddleCenter;
			m_text.alignment = TextAlignment.Center;
			m_text.characterSize = 8;
			MeshRenderer mr = go.AddComponent<MeshRenderer>();
			mr.castShadows = true;
			mr.receiveShadows = true;
			mr.material = m_text.font.material;
			mr.material.color = new Color32(0xf1, 0xee, 0xc3, 0xff);
			// The text stays hidden until FadeInTutorial enables its renderer.
			mr.enabled = false;
			m_text.text = m_array_text[currentStep];
			if(App.isPhone)
			{
				// On phones the main text moves 20 units up and grows from 8 to 10.
				go.transform.localPosition = new Vector3(0, 20, -2);
				m_text.characterSize = 10;
			}
			TextMeshExtensions.AlignWords(m_text, c_textAlignment);
			
			// (in window area) second text area (click to continue) //
			GameObject go_clicktext = new GameObject("click_text_area");
			go_clicktext.transform.parent = m_window.transform;
			// The click text is anchored lower-right at (160, -115) inside the window, away from
			// the centred main text.
			go_clicktext.transform.localPosition = new Vector3(160, -115, -2);
			m_clicktext = go_clicktext.AddComponent<TextMesh>();
			m_clicktext.font = Resources.Load("gui/font/nrkis") as Font;
			m_clicktext.anchor = TextAnchor.LowerRight;
			m_clicktext.alignment = TextAlignment.Right;
			m_clicktext.characterSize = 7;
			MeshRenderer mr_clicktext = go_clicktext.AddComponent<MeshRenderer>();
			mr_clicktext.castShadows = true;
			mr_clicktext.receiveShadows = true;
			mr_clicktext.material = m_clicktext.font.material;
			mr_clicktext.material.color = new Color32(0xff, 0xff, 0xff, 0xff);
			mr_clicktext.enabled = false;
			m_clicktext.text = m_array_clicktext[currentStep];
			if(App.isPhone)
			{
				m_clicktext.characterSize = 8;
			}
			TextMeshExtensions.AlignWords(m_clicktext, c_textAlignment);
			
			// arrow area //
			m_arrow = Sprite.Create("arrow",
			                        Shader.Find("vexillum/Sprites/Normal"),
			                        Resources.Load("tutorial/texture/tutorial_arrow") as Texture,
			                        new Vector2(154, 110));
			m_arrow.opacity = 0;
			m_arrow.transform.parent = m_tutorial.transform;
			m_arrow.HotSpotToCenter();
			m_arrow.collider.enabled = false;
			m_arrow.collider.enabled = true;
			m_arrow.ignoreMouse = true;
			m_arrow.transform.localPosition = new Vector3(
				m_array_arrow_pos[currentStep].x, m_array_arrow_pos[currentStep].y, -5010);
			m_arrow.transform.eulerAngles = new Vector3(0, 0, m_array_arrow_angle[currentStep]);
			
			// skip button
			m_skipbutton = TextButton.Create("skip_button",
			                                 Shader.Find("vexillum/Sprites/Normal"),
			                                 Resources.Load("tutorial/texture/tutorial_btn_skip") as Texture,
			                                 new Vector2(208, 52.5f));
			m_skipbutton.transform.parent = m_tutorial.transform;
			m_skipbutton.transform.localPosition = new Vector3(920, 742, -50);
			m_skipbutton.MouseEnterSound = "common/button_enter";
			m_skipbutton.MouseClickSound = "common/button_click";
			
			m_skipbutton.m_text.font = Resources.Load("gui/font/psicopatologia") as Font;
			m_skipbutton.m_text.text = Localization.GetString("tutorial_skip_button");						
			m_skipbutton.m_text.characterSize = 7;
			m_skipbutton.m_defaultColor = new Color32(0xbf, 0xc2, 0x9c, 0xff);
			m_skipbutton.m_overColor = new Color32(0xe2, 0xe4, 0xc9, 0xff);
			m_skipbutton.m_pressedColor =  new Color32(0x73, 0x75, 0x5f, 0xff);
			m_skipbutton.m_disableColor = new Color32(0x73, 0x75, 0x5f, 0xff);
			// The label starts in the default colour, and Autoalign fits it within the button with
			// 10 units less width.
			m_skipbutton.m_text.renderer.sharedMaterial.color = m_skipbutton.m_defaultColor;
			m_skipbutton.alignHeight = m_skipbutton.height;
	       	m_skipbutton.alignWidth = m_skipbutton.width - 10;
			m_skipbutton.Autoalign();
			
			m_skipbutton.onMouseClick = OnSkipTutorialClick;
			// The skip button is wired to the skip handler but stays hidden until FadeInTutorial
			// shows it.
			m_skipbutton.Hide();
		} else {
			// Reuse path: the arrays are not reallocated, so steps added earlier persist, and the
			// existing objects are moved to the persisted step on the new screen.
			currentStep = GetCurrentStep();
			// This time the root sits 1200 units below the screen's z, not the 1000 used on first
			// creation.
			m_tutorial.transform.position = new Vector3(0, 0, currentScreen.transform.position.z - 1200);
			m_window.transform.localPosition = new Vector3(
				m_array_window_pos[currentStep].x, m_array_window_pos[currentStep].y, -5); 
			m_window.opacity = 0;
			m_text.text = m_array_text[currentStep];
			TextMeshExtensions.AlignWords(m_text, c_textAlignment);
			m_text.renderer.enabled = false;
			m_clicktext.text = m_array_clicktext[currentStep];
			TextMeshExtensions.AlignWords(m_clicktext, c_textAlignment);
			m_clicktext.renderer.enabled = false;
			m_arrow.transform.localPosition = new Vector3(
				m_array_arrow_pos[currentStep].x, m_array_arrow_pos[currentStep].y, -5010);
			m_arrow.transform.eulerAngles = new Vector3(0, 0, m_array_arrow_angle[currentStep]);
			// After the local placement, the arrow's world z is forced to -9010 and it is made
			// transparent until the next fade-in.
			m_arrow.transform.position = new Vector3(
				m_arrow.transform.position.x, m_arrow.transform.position.y, -9010);
			m_arrow.opacity = 0;
		}
	}
	#endregion
}

/*
 * Builds the game's main menu: in Awake it picks which buttons and hourglass art to show based on
 * publisher and edition, wires click handlers and starts the menu music, and in Start it sets up
 * the animated logo, profile checks, finish messages and an optional clickable partner logo.
 * Several settings come from an ini file and image files beside the build, reached through the
 * same editor-or-player folder rule in each place. The Play handler routes on the current
 * profile's game type and GameState flags before starting a level. Door hover zones trigger short
 * animations that restore themselves when they finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MainMenuScreen : Screen
{
	/// <summary>
	/// Ini file name read by both Start (logo position) and SolvelixMoreGamesVisible (button flag).
	/// </summary>
	private string SOLVELIX_INI_FILE_NAME = "mpx.ini";
	
	// ==========================================================================================
	public static Texture2D LoadTexture(string texturePath, int width, int height, bool isAbsolute = false)
	{
		Texture2D tex = null;

		// Relative paths resolve against the build folder: in the editor that is "build" or
		// "build_CE" under the working directory, in a player it is the folder above
		// Application.dataPath.
		if(isAbsolute == false)
		{
			string exeFolder = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty)) : Application.dataPath + "/..";
			texturePath = Path.Combine(exeFolder, texturePath);
		}

		// A missing file leaves tex null, so callers get null rather than an exception.
		if (File.Exists(texturePath))
		{
			tex = new Texture2D(width, height, TextureFormat.RGBA32, false);
            FileStream fs = File.Open(texturePath, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);
            // The whole file is read into memory and LoadImage decodes those bytes into the
            // texture.
            tex.LoadImage(br.ReadBytes((int)fs.Length));
            br.Close();
            fs.Close();
		}

		return tex;
	}
	// ==========================================================================================
	public override void Awake()
	{
		base.Awake();

		// The no-chain layer starts hidden; only publishers other than G5 show it. For G5 without
		// the collector's edition only the unlock layer is hidden, so the lock layer keeps
		// whatever visibility it already had.
		m_layerSandglassNoChain.Hide();
		switch(App.PUBLISHER)
		{
		case App.Publisher.G5:
			{
				if(App.COLLECTORS_EDITION)
				{
					m_layerSandglassLock.Hide();
					m_layerSandglassUnlock.Show();
				}
				else
				{
					m_layerSandglassUnlock.Hide();
				}
			}
			break;
			
		default:
			{
				m_layerSandglassLock.Hide();
				m_layerSandglassUnlock.Hide();
				m_layerSandglassNoChain.Show();
			}
			break;
		}
		
		// Both more-games buttons start hidden so at most the one matching the publisher is shown;
		// other publishers get neither.
		m_solvelixGamesButton.Hide();
		m_g5GamesButton.Hide();
		switch(App.PUBLISHER)
		{
		case App.Publisher.G5:
            m_g5GamesButton.Show();
            m_g5GamesButton.onMouseClick = OnG5MoreGamesClick;
			break;
		case App.Publisher.SOLVELIX:
			if(SolvelixMoreGamesVisible())
			{
				m_solvelixGamesButton.onMouseClick = OnSolvelixMoreGamesClick;
				m_solvelixGamesButton.Show();
				// Korean text is moved to a fixed local position on the button.
				if(Localization.currentLanguage == Localization.Language.KO)
				{
					m_solvelixGamesButton.m_text.transform.localPosition = new Vector3(-62f, 5f, -1.0f);
				}
			}
			break;
		}
		
		m_tellAFriendButton.Hide();
		m_btnFacebook.Hide();
		m_unlockGameButton.Hide();
		// The tell-a-friend, Facebook and unlock buttons are hidden, and these three x positions
		// lay out the remaining bottom buttons.
		m_achievementsButton.x = 171.9f;
		m_creditsButton.x = -0.6f;		
		m_optionsButton.x = -172.4f;
		
		// The plain extras button stays hidden even though it is still given a click handler
		// below; the collector's-edition build shows its own extras button instead.
		m_extrasButton.Hide();
		if(App.COLLECTORS_EDITION)
		{
			m_solvelixExtrasButton.Show();
			m_solvelixExtrasButton.onMouseClick = OnExtrasButtonClick;
		}
		else
		{
			m_solvelixExtrasButton.Hide();
		}	
		
		// These use += and add to any existing handlers, while the assignments with = below
		// replace whatever handler the button already had.
		m_playButton.onMouseClick += OnPlayButton;
		m_exitButton.onMouseClick += OnExitButton;
		m_optionsButton.onMouseClick += OnOptionsButton;
		m_creditsButton.onMouseClick += OnCreditsButton;
		
		m_btnProfile.onMouseClick += delegate(MouseResponder btnProfile) {
			App.LoadScreen("profiles");
        };

		m_extrasButton.onMouseClick = OnExtrasButtonClick;

        m_achievementsButton.onMouseClick = delegate(MouseResponder a) {
			App.LoadLevel("achievements_screen");
        };

		// Without a current profile the name stays empty here; ShowNewProfileDialog in Start fills
		// it once a profile exists.
		if(Profiles.current != null)
		{
			m_playerName.text = Profiles.current.name.ToUpper();
			AlignPlayerName();
		}

		AudioSystem.UnlockMusic("sand_man_12");
		AudioSystem.PlayMusic("sand_man_12");
		AudioSystem.StopInternoise();
		
		// Door animations are stopped and their hover zones wired here, before Start runs.
		DoorsInteractiveLogic();
	}	

	// ==========================================================================================
	public override void Start()
	{
		base.Start();

		Tutorial.Destroy(0f);
		
		m_logo = AnimatedLogo.Create();
		m_logo.AttachTo(gameObject);
		m_logo.transform.position = new Vector3(705f, 670f, -260f);
		m_logo.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
		
		ScreenCameraFlipper.Reset();	// Reset camera from flipper to base state.

		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();
		// When the in-game panel does not hide dynamically it is faded out as a movie instead.
		if (!IngamePanel.HideDynamically())
			IngamePanel.MovieFadeOut();

		// Corrupt profiles are reported first; ReportCorruptedProfiles itself calls
		// ShowNewProfileDialog after the last message, so the two paths never both show the
		// new-profile dialog here.
		if (Profiles.corruptProfiles.Count > 0)
		{
			ReportCorruptedProfiles();
		}
		else
		{
			ShowNewProfileDialog();
		}
		
		Profiles.ApplyCurrent();

		ShowGameFinishMessage();

		// Clears the shown name when the last profile is deleted; OnDestroy removes this observer
		// by name.
		NotificationCenter.AddObserver("LastProfileDelete", delegate(Notification notify) {
			m_playerName.text = string.Empty;
        });

		Resources.UnloadUnusedAssets();

		m_btnFacebook.m_text.text = "Share";
		// With a valid session the button shares, otherwise it logs in first; the button itself is
		// hidden in Awake.
		m_btnFacebook.onMouseClick += delegate(MouseResponder a) {
			if(Facebook.IsValidSession())
			{
				Facebook.Share(); 
			}
			else
			{
				Facebook.Login();
			}
		};

		string exeFolder;
		
		exeFolder = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty) + "/fsdata") : Application.dataPath + "/../fsdata";
		// The partner logo appears only when both the normal and the hover images exist in the
		// fsdata folder.
		if(File.Exists(Path.Combine(exeFolder, "logo_na.png")) &&
			File.Exists(Path.Combine(exeFolder, "logo_a.png")))
		{
			string iniPath = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty)) : Application.dataPath + "/../";
			iniPath = Path.Combine(iniPath, SOLVELIX_INI_FILE_NAME);
			int logoX = 785;
			int logoY = 445;
			if(File.Exists(iniPath)) 
			{
				StringTable data = new StringTable();
				data.Load(iniPath);
				// Missing or non-numeric LogoX or LogoY drops back to the default 785, 445 for
				// both coordinates, even if one of them parsed.
				try
				{
					logoX = int.Parse(data.GetString("LogoX"));
					logoY = int.Parse(data.GetString("LogoY"));
				}
				catch(Exception)
				{
					logoX = 785;
					logoY = 445;
				}
			}
			// mpLogo tells OnPlayButton that these two sprites exist and must be hidden before
			// play starts.
			mpLogo = true;
			spritena = Sprite.Create("elsavik_na",null,LoadTexture(Path.Combine(exeFolder, "logo_na.png"),200,82));
			spritena.pos = new Vector2(logoX, logoY);
			spritena.z = -500;
			// The hover image sits at the same position as the normal one and starts hidden;
			// entering the normal sprite shows it and leaving the hover sprite hides it again.
			spritea = Sprite.Create("elsavik_a",null,LoadTexture(Path.Combine(exeFolder, "logo_a.png"),200,82));
			spritea.pos = new Vector2(logoX, logoY);
			spritea.z = -550;
			spritea.Hide();
			spritena.onMouseEnter += delegate(MouseResponder mrsp) {
				spritea.Show();
			};
			spritea.onMouseLeave += delegate(MouseResponder mrsp) {
				spritea.Hide();
			};
			// Clicking reads the "URL" key from website.url next to the build and opens it only
			// when the value is non-empty.
			spritea.onMouseClick += delegate (MouseResponder mrps) {
				string urlPath = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty)) : Application.dataPath + "/../";
				urlPath = Path.Combine(urlPath, "website.url");
				if(File.Exists(urlPath))
				{
					StringTable data = new StringTable();
					data.Load(urlPath);
					string url = data.GetString("URL");
					if(url.Length > 0)
					{
                        Application.OpenURL(url);
					}
				}
			};
		}

	}	

	// ==========================================================================================
	public virtual void OnDestroy()
	{
		// Removes observers registered by name so the delegate from Start does not outlive this
		// screen.
		NotificationCenter.RemoveAllObserversByNotifiName("LastProfileDelete");
		NotificationCenter.RemoveAllObserversByNotifiName("ProfileChoosed");
	}	

	// ==========================================================================================
	public override void OnResignTop()
	{
		base.OnResignTop();
	}

	// ==========================================================================================
	public override void OnBecameTop()
	{
		// Refreshes the name each time the menu returns to the top, since another screen may have
		// changed or deleted the current profile.
		m_playerName.text = (Profiles.current != null)?Profiles.current.name.ToUpper():string.Empty;
		AlignPlayerName();
		base.OnBecameTop();
	}	

	// ==========================================================================================
	public override void FadeIn(float to)
	{
		base.FadeIn(to);		
		if(m_playerName != null) m_playerName.FadeInOldWay(to, 0.25f);		
	}

	// ==========================================================================================
	public override void FadeOut()
	{
		base.FadeOut();		
		if(m_playerName != null) m_playerName.FadeOutOldWay(0.25f);
	}

	// ==========================================================================================
	private void AlignPlayerName()
	{
		// The name is measured at size 9 with rotation cleared, because renderer bounds are
		// axis-aligned and a rotated label would report a wider box. Example: a width of 240 gives
		// 9 * 180 / 240 = 6.75, so the name fits in 180 units; the saved rotation is then put
		// back.
		m_playerName.characterSize = 9;
		Quaternion savedRotation = m_playerName.transform.rotation;
		
		m_playerName.transform.rotation = Quaternion.identity;
		
		if(m_playerName.renderer.bounds.size.x > 180f)
		{
			m_playerName.characterSize *= 180f / m_playerName.renderer.bounds.size.x;
		}
		
		m_playerName.transform.rotation = savedRotation;
	}

	// --------------------------------------------------------
	private void ShowGameFinishMessage()
	{
		if(Profiles.current != null)
		{
			if(App.COLLECTORS_EDITION)
			{
				// Each completion message is shown once per profile: the SHOW_*_FINISHED_MESSAGE
				// flag is set when the delayed dialog appears, so later visits skip it.
				if(GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE"))
				{
					AddTimer(1f, delegate(Timer a) {
						MessageDialog.DoShow("message_dialog", Localization.GetString("standart_game_finished", "common"), null, 7f, 1f);
						GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
					});
				}
				if(GameState.Has("COLLECTORS_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_CE_FINISHED_MESSAGE"))
				{
					AddTimer(1f, delegate(Timer a) {
						MessageDialog.DoShow("message_dialog", Localization.GetString("ce_is_complete", "common"), null, 7f, 1f);
						GameState.Set("SHOW_CE_FINISHED_MESSAGE", true);
					});
				}
			}
			else
			{
				if(GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE"))
				{
					AddTimer(1f, delegate(Timer a) {
						MessageDialog.DoShow("message_dialog", Localization.GetString("ce_is_complete", "common"), null, 7f, 1f);
						GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
					});
				}
			}
		}
	}	
	
	// ------------------------------- 
	private void OnG5MoreGamesClick(MouseResponder m)
	{
	}

	private void OnSolvelixMoreGamesClick(MouseResponder m)
	{
		App.LoadScreen("more_solvelix_games");
	}

	private void OnTellAFriendClick(MouseResponder m)
	{
	}
	
	// ------------------------------- 
	private void OnPlayButton(MouseResponder button)
	{
		// A game type of -1 means no mode has been chosen yet, so the player picks one before the
		// intro starts.
		if(Profiles.current.options.gameType == -1)
		{
			RequestDialog<int>.DoShow("mode_select", delegate(RequestDialog<int> d) {
				Profiles.current.options.gameType = d.result;
				if(mpLogo)
				{
					spritena.Hide();
					spritea.Hide();
				}
				PlayGame();
			});
		}
		else
		{
			if(GameState.Has("STANDART_GAME_HAS_COMPLETE"))
			{
				// After the standard story, a collector's-edition build continues into the bonus
				// chapter. The first entry clears the last level and the Diary_found state and
				// saves, so later entries resume without repeating that reset.
				if(App.COLLECTORS_EDITION && !GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"))
				{
					if(!GameState.Has("COLLECTORS_GAME_FIRST_IN"))
					{
						GameState.Set("COLLECTORS_GAME_FIRST_IN", true);
						Profiles.current.lastLevel = string.Empty;
						GameState.Remove("Diary_found");
						Profiles.current.Save();
					}
					App.StartPlaying("101_laboratory");
				}
				else
				{
					// Replaying after completion resets GameState but keeps the achievement
					// states: they are captured before the reset and written back after it, then
					// game type and last level are cleared so the mode dialog appears again.
					string dialogID = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
					RequestDialog<bool>.DoShow(dialogID, delegate(RequestDialog<bool> dialog)
					{
						if(dialog.result)
						{
							List<string> states = AchievementsScreen.GetStateNames();
							int mindex = AchievementsScreen.GetMainIndex();
							GameState.Reset();
							AchievementsScreen.ResaveStates(mindex, states);
							Profiles.current.options.gameType = -1;
							Profiles.current.lastLevel = string.Empty;
							Profiles.current.Save();
							RequestDialog<int>.DoShow("mode_select", delegate(RequestDialog<int> d) {
								Profiles.current.options.gameType = d.result;
								if(mpLogo)
								{
									spritena.Hide();
									spritea.Hide();
								}
								PlayGame();
							});
						} 
					}, Localization.GetString("want_play_again", "common"));
				}
			}
			else
			{
				if(mpLogo)
				{
					spritena.Hide();
					spritea.Hide();
				}
				PlayGame();
			}
		}
	}

	// ------------------------------- 
	private void OnExitButton(MouseResponder button)
	{
		string dialogID = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
		RequestDialog<bool>.DoShow(dialogID, delegate(RequestDialog<bool> dialog)
		{
			if(dialog.result)
			{
				// Mouse input on the exit button is turned off before quitting so a second click
				// cannot open another dialog.
				m_exitButton.ignoreMouse = true;
				Application.Quit();
			}
		}, Localization.GetString("want_to_exit"));		
	}

	// ------------------------------- 
	private void OnOptionsButton(MouseResponder button)
	{
		App.LoadScreen("options");
	}

	// ------------------------------- 
	private void OnCreditsButton(MouseResponder m)
	{
		App.LoadScreen("credits");
	}

	// ------------------------------- 
	private void OnExtrasButtonClick(MouseResponder m)
	{
		if(App.COLLECTORS_EDITION)
		{
			// Collector's edition opens bonus gameplay once the standard story is done and the
			// wallpaper screen before that; other builds only show a buy-the-game message.
			if(GameState.Has("STANDART_GAME_HAS_COMPLETE"))
			{
				App.LoadLevel("bonus_gameplay_screen");
			}
			else
			{
				App.LoadLevel("wallpaper_screen");
			}
		}
		else
		{
			MessageDialog.DoShow("message_dialog", Localization.GetString("extra_buy_the_game", "common"), null, 7f, 1f);
		}
	}

	// --------------------------------------------------------
	private void PlayGame()
	{
		App.StartPlaying("00_intro");
	}	

	// --------------------------------------------------------
	private void ReportCorruptedProfiles()
	{
		int cnt = Profiles.corruptProfiles.Count;
		int i = 0;
		// The delegate is declared as null first so it can refer to itself as the close callback
		// of the next dialog.
		Action<MessageDialog> showNextCorruptProfile = null;
		showNextCorruptProfile = delegate
		{
			// i is read here and when the callback is chosen, then increased only after the dialog
			// is shown. With two profiles: the first call shows profile 0 with this same delegate
			// as callback, and closing it shows profile 1 with the final callback, which unblocks
			// input, shows the new-profile dialog and clears the list.
			string profile = Profiles.corruptProfiles[i];
			// Show message...
			MessageDialog.DoShow("message_dialog", "\"" + profile + "\" " + Localization.GetString("PROFILE_CORRUPT", "common"), 
				(i == cnt - 1) ? delegate(MessageDialog m) {
					m_inputBlocker.Hide();
					ShowNewProfileDialog();
					Profiles.corruptProfiles.Clear();
				} : showNextCorruptProfile);
			++i;
		};
		// The input blocker stays up through every message until the final callback hides it.
		m_inputBlocker.Show();
		AddTimer(0.5f, delegate(Timer timer) {
			showNextCorruptProfile(null);
		});
	}

	// --------------------------------------------------------
	private void ShowNewProfileDialog()
	{
		if(Profiles.current == null)
		{
			// Activate background defender from mouse clicks...
			m_inputBlocker.Show();
	
			// Wait a little and show new profile creation dialog...
			AddTimer(0.5f, delegate(Timer timer) {
				RequestDialog<string>.DoShow("newProfile", delegate(RequestDialog<string> dialog) {
					m_inputBlocker.Hide();
					// An empty name adds no profile, so the menu stays without a current profile.
					if(dialog.result != string.Empty)
					{
						Profiles.AddProfile(dialog.result, true);
						Profiles.Save();
					}
				}, null, true);
			});
		}
		else
		{
			m_playerName.text = Profiles.current.name.ToUpper();
			AlignPlayerName();
			// With an existing profile, the current full-screen state is copied into its options.
			Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
		}
	}	

	private void DoorsInteractiveLogic()
	{
		// m_zonePushDoor, m_animationDoor and m_animationDoorInteractive are matched by index, so
		// all three must list the doors in the same order.
		foreach(CompositionSequence a_oAminInteractive in m_animationDoorInteractive)
		{
			a_oAminInteractive.StopAndHide();
		}
		
		foreach(ActiveZone a_oZonePush in m_zonePushDoor)
		{
			a_oZonePush.onMouseEnter = OnZonePushDoorEnter;
		}
	}

	private void OnZonePushDoorEnter(MouseResponder m)
	{
		// The zone's position in m_zonePushDoor selects its idle and interactive animations from
		// the two arrays.
		int ind = m_zonePushDoor.IndexOf(m as ActiveZone);
		PlayInteractiveAnimation(m as ActiveZone, m_animationDoor[ind], m_animationDoorInteractive[ind]);
	}	
	
	private void PlayInteractiveAnimation(ActiveZone zoneEnter, CompositionSequence first, CompositionSequence interactive)
	{
		// The zone is hidden while the interactive animation plays, so hovering again cannot
		// restart it; onFinish shows the idle animation and the zone again. Assigning onFinish
		// replaces any earlier handler.
		zoneEnter.Hide();
		first.Stop();
		first.Hide();
		
		PlayRandomDoorSound();
		
		interactive.Show();
		interactive.Play();
		interactive.onFinish = delegate(CompositionSequence a_oComposition)
		{
			interactive.Hide();
			first.Show();
			first.Play();
			zoneEnter.Show();
		};
	}	
	
	private void PlayRandomDoorSound()
	{
		// The value returned picks one of three door sounds; any value outside 1 to 3 plays
		// nothing.
		int count = Randomizer.Int(1,3);
		switch(count)
		{
			case 1:
			{
				PlaySound("common/main_menu_door_enter1");
			}
			break;
			case 2:
			{
				PlaySound("common/main_menu_door_enter2");
			}
			break;
			case 3:
			{
				PlaySound("common/main_menu_door_enter3");
			}
			break;
		}
	}	
	
	private bool SolvelixMoreGamesVisible()
	{
		string iniPath = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty)) : Application.dataPath + "/../";
		iniPath = Path.Combine(iniPath, SOLVELIX_INI_FILE_NAME);
		if(File.Exists(iniPath)) 
		{
			StringTable data = new StringTable();
			data.Load(iniPath);
			try
			{
				// Accepts "true" or "false" first, then falls back to an integer where any value
				// above zero means visible: "1" fails bool.Parse but gives 1 > 0, so true, and "0"
				// gives false. Any other text, or a missing ini file, hides the button.
				return bool.Parse(data.GetString("MoreSolvelixGamesButton"));
			}
			catch(Exception)
			{
				try
				{
					return int.Parse(data.GetString("MoreSolvelixGamesButton")) > 0;
				}
				catch(Exception)
				{
					return false;
				}
			}
		}
		return false;
	}

	private CompositionSequence m_logo;

	/// <summary>
	/// Normal and hover images of the partner logo; they exist only when mpLogo is true.
	/// </summary>
	private Sprite spritena;
	private Sprite spritea;
	private bool mpLogo = false;

	[SerializeField] Button m_playButton;
	[SerializeField] Button m_optionsButton;
	[SerializeField] Button m_exitButton;
	[SerializeField] Button m_creditsButton;
	[SerializeField] Button m_extrasButton;
	[SerializeField] Button m_btnProfile;
	[SerializeField] TextButton m_btnFacebook;
	[SerializeField] TextButton m_g5GamesButton;
	[SerializeField] TextButton m_solvelixGamesButton;
	[SerializeField] TextButton m_solvelixExtrasButton;
	[SerializeField] TextButton m_achievementsButton;
	[SerializeField] TextButton m_tellAFriendButton;
	[SerializeField] TextButton m_unlockGameButton;
	[SerializeField] TextMesh m_playerName;


	/// <summary>
	/// Hourglass art layers, chosen in Awake by publisher and edition.
	/// </summary>
	[SerializeField] Sprite m_layerSandglassLock;
	[SerializeField] Sprite m_layerSandglassUnlock;
	[SerializeField] Sprite m_layerSandglassNoChain;
	
	// for doors interactive logic
	[SerializeField] List<ActiveZone> m_zonePushDoor;
	/// <summary>
	/// Idle door animations, one per hover zone in m_zonePushDoor and in the same order.
	/// </summary>
	[SerializeField] CompositionSequence[] m_animationDoor;
	[SerializeField] CompositionSequence[] m_animationDoorInteractive;
}

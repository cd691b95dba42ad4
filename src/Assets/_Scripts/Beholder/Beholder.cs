/// <summary>
/// Tracks hidden "beholder" eyes placed in game levels and the on-screen table that reports
/// progress on them. Each eye goes through two clicks, one to reveal it and one to collect it, and
/// every step is stored as a GameState key so progress survives reloads. AddBeholderEye wires up
/// one eye, SetLevelBeholdersCount stores a level's total and refreshes the table text, and each
/// collection updates the per-level and global counts, then slides the table in. The table later
/// slides out and checks achievements. All table objects are built lazily into static fields by
/// CreateBeholderTable. Counts are stored as floats and cast back to int when read.
/// </summary>
public static class Beholder
{
	/// <summary>
	/// Total number of eyes in the normal game; the next constant is used instead once the
	/// "STANDART_GAME_HAS_COMPLETE" flag is set.
	/// </summary>
	private const int c_beholders_quantity = 110;
	private const int c_beholders_quantity_CE = 24;

	private static UnityEngine.GameObject m_beholderTable = null;
	private static Sprite m_tableWindow = null;
	private static Sprite m_tableEye = null;
	private static Button m_showButton = null;
	private static UnityEngine.TextMesh m_textTitle = null;
	private static UnityEngine.TextMesh m_textMessage = null;
	private static UnityEngine.TextMesh m_textScore = null;
	private static ActiveZone m_zoneClose = null;

	/// <summary>
	/// True while the current level should offer the show button, so that HideButtonIfNeeded and
	/// ShowButtonIfNeeded only hide and restore it then.
	/// </summary>
	private static bool m_buttonAvailable = false;
	//Отмечает, что мы нашли нужный квест на ЭТОМ уровне. Дело в том, что после того, как кол-во найденных глаз на уровне совпало 
	//с их начальным кол-вом, мы не можем сразу выдавать достижение, т.к. нам надо доиграть какую-то анимацию до конца
	private static bool m_checkComplete = false;

	/// <summary>
	/// These field initializers run once, when the class is first used, so each string is read a
	/// single time.
	/// </summary>
	private static string m_titleText= Localization.GetString("beholder_title");
	private static string m_neutralizedText= Localization.GetString("beholder_neutralized");
	private static string m_leftText= Localization.GetString("beholder_left");

	/// <summary>
	/// Both properties switch on the same flag, so the total and the score key always come from the
	/// same mode.
	/// </summary>
	private static int BeholdersQuantity {get { return !GameState.Has("STANDART_GAME_HAS_COMPLETE")? c_beholders_quantity: c_beholders_quantity_CE;}}
	private static string ScoreStateName { get { return !GameState.Has("STANDART_GAME_HAS_COMPLETE") ? "beholder_score" : "beholder_score_CE"; } }

	/// <summary>
	/// Sets up one eye driven by CompositionSequence animations, restoring its saved stage and
	/// installing the reveal and collect click handlers.
	/// </summary>
	public static void AddBeholderEye(string levelId, int number, ActiveZone zoneEyeHide, CompositionSequence animHide, CompositionSequence animCome, ActiveZone zoneEyeIdle, CompositionSequence animIdle)
	{
		string levelNumber;
		// The level key is the part before the first underscore, so "12_room" gives "12", unless
		// "<levelId>_is_fs_zoom" is set, in which case the whole id is the key.
		if (GameState.Has(levelId + "_is_fs_zoom"))
			levelNumber = levelId;
		else
			levelNumber = levelId.Split('_')[0];

		CreateBeholderTable();
		// Eyes that were already collected skip to the else branch, which hides every part of
		// them.
		if(!GameState.Has("find_beholder_" + number))
		{
			zoneEyeIdle.cursor = Cursor.Type.HandAnimated;
			animCome.StopAndHide();
			// The eye was revealed but not collected, for example before a reload, so the idle
			// stage is kept and the hidden stage is removed.
			if(GameState.Has("show_big_beholder_" + number))
			{
				zoneEyeHide.Hide();
				animHide.StopAndHide();
			}
			else
			{
				zoneEyeIdle.Hide();
				animIdle.StopAndHide();
			}
			
			// First click: marks the eye as revealed and zooms the scene out for as long as the
			// come animation lasts, then switches to the idle zone when that animation ends.
			zoneEyeHide.onMouseClick = (a) =>
			{
				zoneEyeHide.Hide();
				GameState.Set("show_big_beholder_" + number, true);
				ZoomOutScene(animCome.duration);
				animHide.StopAndHide();
				AudioSystem.PlaySound("beholder/" + Randomizer.Int(1, 8));
				animCome.ShowAndPlay();
				animCome.onFinish = (b) =>
				{
					animCome.Hide();
					animIdle.ShowAndPlay();
					zoneEyeIdle.Show();
				};
			};
			// Second click: collects the eye. SetNewBeholderScore has to run before
			// ShowBeholderTable, because it sets m_checkComplete, which ShowBeholderTable reads.
			zoneEyeIdle.onMouseClick = (a) =>
			{
				GameState.Set("find_beholder_" + number, true);
				zoneEyeIdle.Hide();
				animIdle.Stop();
				// The count is stored as a float, so 2f is read as 2, incremented to 3 and saved
				// as 3f.
				var count = (int)(float)GameState.Get("found_level_" + levelNumber + "_beholders", 0f );
				count++;
				GameState.Set("found_level_" + levelNumber + "_beholders", (float)count);
				SetNewBeholderScore(levelNumber);
				ShowBeholderTable(0.75f);
				AudioSystem.PlaySound("common/take_eye");
				ToolFoundScreen.FlyToPanel(animIdle, 1f, new UnityEngine.Vector3(105, 562, -6505), null);
			};
		}
		else
		{
			zoneEyeHide.Hide();
			animHide.StopAndHide();
			zoneEyeIdle.Hide();
			animCome.StopAndHide();
			// Unity's implicit bool conversion, so an idle animation that is absent or destroyed
			// is skipped.
			if(animIdle)
				animIdle.StopAndHide();
		}
	}

	/// <summary>
	/// Same flow as the overload above, for frame-based Sprite animations that are started with
	/// PlayAnimation instead of ShowAndPlay.
	/// </summary>
	public static void AddBeholderEye(string levelId, int number, ActiveZone zoneEyeHide, Sprite animHide, Sprite animCome, ActiveZone zoneEyeIdle, Sprite animIdle)
	{
		string levelNumber;
		if (GameState.Has(levelId + "_is_fs_zoom"))
			levelNumber = levelId;
		else
			levelNumber = levelId.Split('_')[0];

		CreateBeholderTable();
		if(!GameState.Has("find_beholder_" + number))
		{
			zoneEyeIdle.cursor = Cursor.Type.HandAnimated;
			animCome.Hide();
			if(GameState.Has("show_big_beholder_" + number))
			{
				zoneEyeHide.Hide();
				animHide.Hide();
				animIdle.PlayAnimation(ChangeType.StartToEndCycled);
			}
			else
			{
				zoneEyeIdle.Hide();
				animIdle.Hide();
				animHide.PlayAnimation(ChangeType.StartToEndCycled);
			}
			
			zoneEyeHide.onMouseClick = (a) =>
			{
				zoneEyeHide.Hide();
				GameState.Set("show_big_beholder_" + number, true);
				// The zoom wait is the animation length in seconds, framesCount / FPS; for
				// example, 48 frames at 24 FPS gives 2.
				ZoomOutScene(animCome.framesCount / animCome.FPS);
				animHide.StopAnimation();
				animHide.Hide();
				AudioSystem.PlaySound("beholder/" + Randomizer.Int(1, 8));
				animCome.Show();
				animCome.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
				{
					animCome.Hide();
					animIdle.Show();
					animIdle.PlayAnimation(ChangeType.StartToEndCycled);
					zoneEyeIdle.Show();
				};
			};
			zoneEyeIdle.onMouseClick = (a) =>
			{
				GameState.Set("find_beholder_" + number, true);
				zoneEyeIdle.Hide();
				animIdle.StopAnimation();
				var count = (int)(float)GameState.Get("found_level_" + levelNumber + "_beholders", 0f );
				count++;
				GameState.Set("found_level_" + levelNumber + "_beholders", (float)count);
				
				SetNewBeholderScore(levelNumber);
				ShowBeholderTable(0.75f);
				AudioSystem.PlaySound("common/take_eye");
				ToolFoundScreen.FlyToPanel(animIdle, 1f, new UnityEngine.Vector3(105, 562, -6505), null);
			};
		}
		else
		{
			zoneEyeHide.Hide();
			animHide.Hide();
			zoneEyeIdle.Hide();
			animCome.Hide();
			if(animIdle)
				animIdle.Hide();
		}
	}

	/// <summary>
	/// Zooms out only when the top of the screen stack is a Scene; in any other case the call does
	/// nothing.
	/// </summary>
	private static void ZoomOutScene(float waitToUnlock)
	{
		if (App.screenStack.Top() != null && App.screenStack.Top() is Scene)
		{
			(App.screenStack.Top() as Scene).ZoomOut(waitToUnlock);
		}
	}

	/// <summary>
	/// Stores how many eyes a level holds and refreshes all three table texts, building the table
	/// first if needed.
	/// </summary>
	public static void SetLevelBeholdersCount(string levelId, int beholdersCount)
	{
		string levelNumber;
		if (GameState.Has(levelId + "_is_fs_zoom"))
			levelNumber = levelId;
		else
			levelNumber = levelId.Split('_')[0];
		
		CreateBeholderTable();
		// This reads the total saved before the next Set, so on a level's first visit the total is
		// 0 and the level counts as incomplete.
		if(!CheckLevelCompleted(levelNumber))
		{
			ShowButton();
			m_buttonAvailable = true;
		}
		else
		{
			HideButton();
			m_buttonAvailable = false;
		}
		GameState.Set("level_" + levelNumber + "_beholders", (float)beholdersCount);
		
		m_textTitle.text = m_titleText;
		m_textTitle.AlignWords(220f, 50f);
		var foundBeholdersCount = (int)(float)GameState.Get("found_level_" + levelNumber + "_beholders", 0f);
		m_textMessage.text = "" + foundBeholdersCount + " / " + beholdersCount + " " + m_neutralizedText;
		m_textMessage.AlignWords(220f, 50f);

		var score = (int)(float)GameState.Get(ScoreStateName, 0f);
		
		// Remaining eyes are the mode total minus the global score; for example, 110 − 37 shows
		// 73.
		m_textScore.text = "" + (BeholdersQuantity - score) + " " + m_leftText;
		m_textScore.AlignWords(220f, 50f);
	}

	/// <summary>
	/// Slides the table and button on screen over the given time and schedules the eye animation
	/// and the automatic hide.
	/// </summary>
	private static void ShowBeholderTable(float time)
	{
		if(m_beholderTable != null)
		{
			m_zoneClose.Show();

			if(App.isPhone)
			{
				m_showButton.MoveTo(new UnityEngine.Vector3(-40f, 560), time);
				m_tableWindow.MoveTo(new UnityEngine.Vector3(320, 560), time);
			}
			else
			{
				m_showButton.MoveTo(new UnityEngine.Vector3(-20f, 560), time);
				m_tableWindow.MoveTo(new UnityEngine.Vector3(200, 560), time);
			}
			
			// Each call adds new Timer components to the table object, so calling it twice quickly
			// schedules two hides.
			var timerShowInfo = m_beholderTable.AddComponent<Timer>();
			
			// The level has just been finished: the flag is consumed and the button removed, and
			// the completion animation replaces the usual eye blink.
			if (m_checkComplete)
			{
				m_checkComplete = false;
				HideButton(); 
				m_buttonAvailable = false;
				PlayCompletedAnimation(time);
			}
			else
			{
				// The eye animation starts 0.25 s after the slide ends. On the very first find, a
				// one-off 35-frame load animation plays and then destroys itself; on later finds
				// the table eye blinks once.
				timerShowInfo.Init(time + 0.25f, (tmr) =>
				            {
					if(!GameState.Has("beholder_first_find"))
					{
						GameState.Set("beholder_first_find", true);
						var tempEye = Sprite.Create("temp_eye", UnityEngine.Shader.Find("evnodor/Sprites/Normal"), UnityEngine.Resources.Load("beholder/texture/load_eye_[01-35]") as UnityEngine.Texture);
						tempEye.framesCount = 35;
						tempEye.FPS = 24;
						tempEye.transform.parent = m_tableWindow.transform;
						tempEye.autoPlayType = ChangeType.None;
						tempEye.colsCount = 5;
						tempEye.rowsCount = 7;
						tempEye.width = 127f;
						tempEye.height = 110f;
						tempEye.HotSpotToCenter();
						tempEye.Resize();
						tempEye.transform.localPosition = new UnityEngine.Vector3(-100, 2, -2);
						tempEye.transform.localScale = UnityEngine.Vector3.one;
						tempEye.PlayAnimation(ChangeType.StartToEnd).onFinish = () => { tempEye.Destroy(); };
					}
					else
						m_tableEye.PlayAnimation(ChangeType.StartToEnd);
				 });
			}

			// The table hides itself after 3 s unless the close zone already did so.
			var timerHideInfo = m_beholderTable.AddComponent<Timer>();
			timerHideInfo.Init(3f, (tmr) => { HideBeholderTable(); });
		}
	}

	/// <summary>
	/// Slides the table and button back to their off-screen positions in 0.5 s, then checks
	/// achievements, so achievements appear only after the table closes.
	/// </summary>
	private static void HideBeholderTable()
	{
		if(m_beholderTable != null)
		{
			m_zoneClose.Hide();
			if(App.isPhone)
			{
				m_showButton.MoveTo(new UnityEngine.Vector3(26f, 560), 0.5f);
				m_tableWindow.MoveTo(new UnityEngine.Vector3(-320, 560), 0.5f);
			}
			else
			{
				m_showButton.MoveTo(new UnityEngine.Vector3(15f, 560), 0.5f);
				m_tableWindow.MoveTo(new UnityEngine.Vector3(-200, 560), 0.5f);
			}

			// Both the 3 s timer and a click on the close zone lead here.
			ShowAchievementsIfNeeded();
		}
	}
	
	/// <summary>
	/// Grants achievement parts when the score reaches exactly 25 or 50, when every eye with an id
	/// from 1 to 110 is found, and when every id from 111 to 134 is found.
	/// </summary>
	private static void ShowAchievementsIfNeeded()
	{
		var score = (int)(float)GameState.Get(ScoreStateName, 0f);
		if(score == 25)
		{
			AchievementsScreen.FindNewAchievementPart(3);
		}
		if(score == 50)
		{
			AchievementsScreen.FindNewAchievementPart(4);
		}
		if(!GameState.Has("find_achievements_part_" + 5) && IsAllFindInRange(1, c_beholders_quantity))
		{
			AchievementsScreen.FindNewAchievementPart(5);
		}
        
        // The range 111..134 holds 24 ids, which matches c_beholders_quantity_CE.
        if(!GameState.Has("find_achievements_part_" + 8) && IsAllFindInRange(111, 134))
        {
            AchievementsScreen.FindNewAchievementPart(8);
        }
	}
	
	/// <summary>
	/// Both ends are inclusive. It counts the found flags in the range and returns true only when
	/// all of them are set. An empty range, such as from 5 to 4, gives 0 == 0 and returns true.
	/// </summary>
	private static bool IsAllFindInRange(int from, int to)
	{
		var count = 0;
		for (var i = from; i <= to; i++) 
		{
			if(GameState.Has("find_beholder_" + i))
				count++;
		}
		
		if(count == to - from + 1)
			return true;
		
		return false;
	}

	#region statics methods for outside calls
	/// <summary>
	/// Hides the button when the level has no stored total, when its name's second segment is "mg",
	/// or when all its eyes are found. If a total is stored, levelName must contain an underscore
	/// for the [1] index.
	/// </summary>
	public static void HideButtonIfUnused(string levelName)
	{
		string id;
		if (GameState.Has(levelName + "_is_fs_zoom"))
			id = levelName;
		else
			id = levelName.Split('_')[0];
		
		// Does nothing until CreateBeholderTable has built the button.
		if(m_showButton != null)
		{
			if(!GameState.Has("level_" + id + "_beholders") || levelName.Split('_')[1] == "mg" || CheckLevelCompleted(id))
			{
				HideButton();
				m_buttonAvailable = false;
			}
		}
	}

	public static void HideButtonIfNeeded()
	{
		// m_buttonAvailable is left unchanged, so a later ShowButtonIfNeeded can bring the button
		// back.
		if(m_showButton != null && m_buttonAvailable)
			HideButton();
	}

	public static void ShowButtonIfNeeded()
	{
		if(m_showButton != null && m_buttonAvailable)
			ShowButton();
	}

	private static void HideButton()
	{
		// Moves the button to its parked x (−20, or −40 on phone) before hiding it, the same spot
		// the table uses for it while the table is open.
		m_showButton.x = App.isPhone? -40: -20;
		m_showButton.Hide();
	}

	/// <summary>
	/// Puts the button at its visible x (15, or 26 on phone). Before the first find it is shown but
	/// kept at the parked x.
	/// </summary>
	private static void ShowButton()
	{
		m_showButton.x = App.isPhone? 26: 15;
		m_showButton.Show();
		if(!GameState.Has("beholder_first_find"))
		{
			m_showButton.x = -20;
			if(App.isPhone)
				m_showButton.x = -40;
		}
	}

	#endregion
	
	/// <summary>
	/// Called after the caller has already raised the level's found count. It refreshes the texts
	/// and adds one to the global score.
	/// </summary>
	private static void SetNewBeholderScore(string levelNumber)
	{
		var levelsCount = (int)(float)GameState.Get("level_" + levelNumber + "_beholders", 0f);
		var foundBeholdersCount = (int)(float)GameState.Get("found_level_" + levelNumber + "_beholders", 0f);
		m_textMessage.text = "" + foundBeholdersCount + " / " + levelsCount + " " + m_neutralizedText;
		m_textMessage.AlignWords(220f, 50f);

		var score = (int)(float)GameState.Get(ScoreStateName, 0f);
		// Pre-increment: score holds the new value, which both gets saved and is used for the text
		// below; a stored 9 becomes 10 and shows 110 − 10 = 100 left.
		GameState.Set(ScoreStateName, (float)++score);
		
		// The level's last eye has been found: m_checkComplete is set for the next
		// ShowBeholderTable.
		if( levelsCount == foundBeholdersCount)
		{
			
			m_checkComplete = true;
			m_textTitle.text = Localization.GetString("beholder_done");
		}
		else
			m_textTitle.text = m_titleText;
		m_textTitle.AlignWords(220f, 50f);

		m_textScore.text = "" + (BeholdersQuantity - score) + " " + m_leftText;
		m_textScore.AlignWords(220f, 50f);
	}
	
	/// <summary>
	/// Builds the table once and reuses it. If the "beholder_table_created" flag is missing from
	/// GameState, any existing table is destroyed and rebuilt.
	/// </summary>
	private static void CreateBeholderTable()
	{
		if (!GameState.Has("beholder_table_created"))
		{
			GameState.Set("beholder_table_created", true);
			if (m_beholderTable != null)
			{
				UnityEngine.Object.Destroy(m_beholderTable);
				m_beholderTable = null;
			}	
		}
		if (m_beholderTable == null)
		{
			m_beholderTable = new UnityEngine.GameObject("beholder_table");
			// All table parts are children of this object, so their local positions are relative
			// to z −6500.
			m_beholderTable.transform.position = new UnityEngine.Vector3(0, 0, -6500);
			
			m_tableWindow = Sprite.Create("window", UnityEngine.Shader.Find("evnodor/Sprites/Normal"), UnityEngine.Resources.Load("beholder/texture/window") as UnityEngine.Texture, new UnityEngine.Vector2(372, 132));
			m_tableWindow.transform.parent = m_beholderTable.transform;
			m_tableWindow.HotSpotToCenter();
			// The window starts at its hidden x (−200, or −320 on phone), the same value
			// HideBeholderTable moves it to.
			m_tableWindow.transform.localPosition = new UnityEngine.Vector3(-200, 560, -5);
			m_tableWindow.ignoreMouse = true;

			// The eye blink sheet holds 20 frames in a 4 × 5 grid; at 30 FPS one blink lasts about
			// 0.67 s.
			m_tableEye = Sprite.Create("eye", UnityEngine.Shader.Find("evnodor/Sprites/Normal"), UnityEngine.Resources.Load("beholder/texture/eye_blink_[16-35]") as UnityEngine.Texture);
			m_tableEye.framesCount = 20;
			m_tableEye.FPS = 30;
			m_tableEye.transform.parent = m_tableWindow.transform;
			m_tableEye.autoPlayType = ChangeType.None;
			m_tableEye.colsCount = 4;
			m_tableEye.rowsCount = 5;
			m_tableEye.width = 127f;
			m_tableEye.height = 110f;
			m_tableEye.HotSpotToCenter();
			m_tableEye.Resize();
			m_tableEye.transform.localPosition = new UnityEngine.Vector3(-100, 2, -1);
			m_tableEye.transform.localScale = UnityEngine.Vector3.one;
			m_tableEye.ignoreMouse = true;
			
			// The three text meshes share one font. All are wrapped with AlignWords(220, 50), and
			// each gets a z a little further in front.
			var textTitle = new UnityEngine.GameObject("text_title");
			textTitle.transform.parent = m_tableWindow.transform;
			textTitle.transform.localPosition = new UnityEngine.Vector3(60f, 25f, -2);
			textTitle.transform.localScale = UnityEngine.Vector3.one;
			m_textTitle = textTitle.AddComponent<UnityEngine.TextMesh>();
			m_textTitle.font = (UnityEngine.Font)UnityEngine.Resources.Load("gui/font/nrkis");
			m_textTitle.anchor = UnityEngine.TextAnchor.MiddleCenter;
			m_textTitle.alignment = UnityEngine.TextAlignment.Center;
			m_textTitle.characterSize = 10f;
			var meshRenderer0 = textTitle.AddComponent<UnityEngine.MeshRenderer> ();
			meshRenderer0.castShadows = true;
			meshRenderer0.receiveShadows = true;
			meshRenderer0.material = m_textTitle.font.material;
			meshRenderer0.material.color = new UnityEngine.Color32(255, 255, 255, 255);
			m_textTitle.AlignWords(220f, 50f);
			
			var textMessage = new UnityEngine.GameObject("text_message");
			textMessage.transform.parent = m_tableWindow.transform;
			textMessage.transform.localPosition = new UnityEngine.Vector3(60f, -5f, -3);
			textMessage.transform.localScale = UnityEngine.Vector3.one;
			m_textMessage = textMessage.AddComponent<UnityEngine.TextMesh>();
			m_textMessage.font = (UnityEngine.Font)UnityEngine.Resources.Load("gui/font/nrkis");
			m_textMessage.anchor = UnityEngine.TextAnchor.MiddleCenter;
			m_textMessage.alignment = UnityEngine.TextAlignment.Center;
			m_textMessage.characterSize = 6f;
			m_textMessage.lineSpacing = 0.75f;
			var meshRenderer1 = textMessage.AddComponent<UnityEngine.MeshRenderer> ();
			meshRenderer1.castShadows = true;
			meshRenderer1.receiveShadows = true;
			meshRenderer1.material = m_textMessage.font.material;
			meshRenderer1.material.color = new UnityEngine.Color32(200, 200, 200, 255);
			m_textMessage.AlignWords(220f, 50f);
				
			var textScore = new UnityEngine.GameObject("text_score");
			textScore.transform.parent = m_tableWindow.transform;
			textScore.transform.localPosition = new UnityEngine.Vector3(60f, -40f, -4);
			textScore.transform.localScale = UnityEngine.Vector3.one;
			m_textScore = textScore.AddComponent<UnityEngine.TextMesh>();
			m_textScore.font = (UnityEngine.Font)UnityEngine.Resources.Load("gui/font/nrkis");
			m_textScore.anchor = UnityEngine.TextAnchor.MiddleCenter;
			m_textScore.alignment = UnityEngine.TextAlignment.Center;
			m_textScore.characterSize = 6f;
			var meshRenderer2 = textScore.AddComponent<UnityEngine.MeshRenderer> ();
			meshRenderer2.castShadows = true;
			meshRenderer2.receiveShadows = true;
			meshRenderer2.material = m_textScore.font.material;
			meshRenderer2.material.color = new UnityEngine.Color32(200, 200, 200, 255);
			m_textScore.AlignWords(220f, 50f);

			// On phone the window is scaled by 1.7 and parked further left, so that it stays
			// off-screen.
			if(App.isPhone)
			{
				m_tableWindow.transform.localScale = new UnityEngine.Vector3(1.7f, 1.7f, 1f);
				m_tableWindow.transform.localPosition = new UnityEngine.Vector3(-320, 560, -5);
			}

			// A collider 1024 × 768 centred at (512, 384) covers the whole screen. While the table
			// is shown, any click there closes it.
			var tempGo = new UnityEngine.GameObject("zone_close");
			tempGo.transform.parent = m_beholderTable.transform;
			tempGo.transform.localPosition = new UnityEngine.Vector3(512, 384, -1);
			m_zoneClose = tempGo.AddComponent<ActiveZone>();
			var collider = tempGo.AddComponent<UnityEngine.BoxCollider>();
			collider.size = new UnityEngine.Vector3(1024, 768);
			m_zoneClose.onMouseClick = (a) => { HideBeholderTable(); };
			m_zoneClose.Hide();

			m_showButton = Button.Create("show_button", UnityEngine.Shader.Find("evnodor/Sprites/Normal"), UnityEngine.Resources.Load("beholder/texture/show_button") as UnityEngine.Texture, new UnityEngine.Vector2(40, 66));
			m_showButton.transform.parent = m_beholderTable.transform;
			m_showButton.HotSpotToCenter();
			m_showButton.Resize();
			m_showButton.transform.localPosition = new UnityEngine.Vector3(15, 560, -4);
			m_showButton.MouseEnterSound = "common/button_enter";
			m_showButton.MouseClickSound = "common/button_click";
			m_showButton.collider.enabled = false;
			m_showButton.collider.enabled = true;
			// Clicking the button reopens the table with a 0.5 s slide.
			m_showButton.onMouseClick = (a) => { ShowBeholderTable(0.5f); };

			if(App.isPhone)
			{
				m_showButton.transform.localScale = new UnityEngine.Vector3(1.7f, 1.7f, 1f);
				m_showButton.transform.localPosition = new UnityEngine.Vector3(26, 560, -4);
			}

			// Until the first find, the button starts parked off-screen, as in ShowButton.
			if(!GameState.Has("beholder_first_find"))
			{
				m_showButton.x = -20;
				if(App.isPhone)
					m_showButton.x = -40;
			}
		}
	}
	
	/// <summary>
	/// A total of 0, meaning no count was stored, never counts as completed, even with 0 found.
	/// </summary>
	private static bool CheckLevelCompleted(string levelNumber)
	{
		var levelsCount = (int)(float)GameState.Get("level_" + levelNumber + "_beholders", 0f);
		var foundBeholdersCount = (int)(float)GameState.Get("found_level_" + levelNumber + "_beholders", 0f);
		if(levelsCount != 0 && levelsCount == foundBeholdersCount)
			return true;
		
		return false;
	}

	/// <summary>
	/// Places the completion sequence where the table eye sits. At `time`, the end of the slide, it
	/// hides the eye and plays the sound; when the sequence finishes, the eye comes back and the
	/// sequence object is destroyed.
	/// </summary>
	private static void PlayCompletedAnimation(float time)
	{
		var sequence = CreateCompositionCheck();
		sequence.name = "animation_completed";
		sequence.transform.parent = m_tableWindow.transform;
		sequence.hotSpot = new UnityEngine.Vector2(sequence.width / 2f, sequence.height / 2f);
		sequence.pos = new UnityEngine.Vector2(-100, 2);
		sequence.transform.localScale = UnityEngine.Vector3.one;
		sequence.z = -2;
		sequence.manualUpdate = false;
		
		var timerShowInfo = m_beholderTable.AddComponent<Timer>();
		timerShowInfo.Init(time, (tmr) =>
		            {
			m_tableEye.Hide();
			
			AudioSystem.PlaySound("beholder/beholder_done");
		});
		
		sequence.PlayAt(time);
		sequence.onFinish = (a) =>
		{
			m_tableEye.Show();
			UnityEngine.Object.Destroy((sequence as UnityEngine.Component).gameObject);
		};
	}
	
	/// <summary>
	/// Builds a 2.333 s timeline: a static load frame from 0 to 0.2 s, a 50-frame loop from 0.2 to
	/// 1.867 s, the final frame from 1.867 to 2.333 s, and an additive green glow from 1.133 to
	/// 1.867 s.
	/// </summary>
	public static CompositionSequence CreateCompositionCheck()
	{
		var composition = CompositionSequence.Create();
		float time = 2.333f;
		composition.duration = time;
		composition.width = 1024;
		composition.height = 768;
		composition.cyclic = false;
		
		CompositionElement compositionObject = null;
		Animator animator = null;
		float z = -1;
		
		compositionObject = CompositionElement.Create("beholder/texture/eye_complite_[00-49]");
		compositionObject.name = "eye_complite_00_49_4";
		compositionObject.transform.parent = composition.transform;
		compositionObject.z = z;
		// z drops by this element's nested element count plus one, so each following element gets
		// a lower z than the one before.
		z -= (compositionObject.GetObjects<CompositionElement>(true).Count + 1);
		compositionObject.framesCount =50;
		compositionObject.autoPlayType =  ChangeType.StartToEndCycled;
		compositionObject.FPS =  30;
		compositionObject.colsCount =  7;
		compositionObject.rowsCount =  8;
		compositionObject.width =  128;
		compositionObject.height =  110;
		compositionObject.hotSpot =  new UnityEngine.Vector2(64.00000f, 55.00000f);
		compositionObject.Resize();
		compositionObject.pos =  new UnityEngine.Vector2(-0.00000f, 0);
		animator = (compositionObject as UnityEngine.Component).gameObject.GetComponent<Animator>();
		// 50 frames at 30 FPS last 1.667 s, which is exactly the 0.2 to 1.867 s window, so the
		// cyclic loop plays once.
		animator.SetLifeTime(0.20000f, 1.867f);
		animator.Play();
		
		compositionObject = CompositionElement.Create("beholder/texture/eye_complite_49", new UnityEngine.Vector2(128, 110));
		compositionObject.name = "eye_complite_49_3";
		compositionObject.transform.parent = composition.transform;
		compositionObject.z = z;
		z -= (compositionObject.GetObjects<CompositionElement>(true).Count + 1);
		compositionObject.hotSpot =  new UnityEngine.Vector2(64.00000f, 55.00000f);
		compositionObject.Resize();
		compositionObject.pos =  new UnityEngine.Vector2(-0.00000f, 0);
		animator = (compositionObject as UnityEngine.Component).gameObject.GetComponent<Animator>();
		animator.SetLifeTime(1.867f, 2.333f);
		animator.Play();
		
		compositionObject = CompositionElement.Create("beholder/texture/load_eye_35", new UnityEngine.Vector2(127, 110));
		compositionObject.name = "load_eye_35_2";
		compositionObject.transform.parent = composition.transform;
		compositionObject.z = z;
		z -= (compositionObject.GetObjects<CompositionElement>(true).Count + 1);
		compositionObject.hotSpot =  new UnityEngine.Vector2(63.50000f, 55.00000f);
		compositionObject.Resize();
		compositionObject.pos =  new UnityEngine.Vector2(-0.50000f, 0);
		animator = (compositionObject as UnityEngine.Component).gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0.00000f, 0.20000f);
		animator.Play();
		
		compositionObject = CompositionElement.Create("beholder/texture/ligth_glow_green", new UnityEngine.Vector2(40, 40));
		compositionObject.name = "ligth_glow_green_1";
		compositionObject.transform.parent = composition.transform;
		compositionObject.z = z;
		z -= (compositionObject.GetObjects<CompositionElement>(true).Count + 1);
		compositionObject.renderer.sharedMaterial.shader = UnityEngine.Shader.Find("evnodor/Sprites/Additive");
		compositionObject.hotSpot =  new UnityEngine.Vector2(20.00000f, 20.00000f);
		compositionObject.Resize();
		compositionObject.pos =  new UnityEngine.Vector2(-4.25000f, 0.75000f);
		compositionObject.scale = new UnityEngine.Vector2(2.925f, 2.925f);
		compositionObject.opacity =  0.00000f;
		animator = (compositionObject as UnityEngine.Component).gameObject.GetComponent<Animator>();
		animator.SetLifeTime(1.133f, 1.867f);
		// The glow's opacity goes from 0 at 1.133 s to 1 at 1.533 s and back to 0 at 1.867 s.
		animator.SetKey(Animator.Trace.Opacity, 1.133f, 0.00000f);
		animator.SetKey(Animator.Trace.Opacity, 1.533f, 1.00000f);
		animator.SetKey(Animator.Trace.Opacity, 1.867f, 0.00000f);
		animator.Play();
		
		return composition;
	}
}

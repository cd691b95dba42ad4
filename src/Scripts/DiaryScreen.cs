/*
 * Drives the diary screen. It builds a fixed, ordered list of page resource names for the standard
 * or collector's mode, keeps the indices of the pages the player's journal has unlocked, and shows
 * one page prefab at a time, loaded from Resources. Left and right navigation turn pages with a
 * composition animation, and the displayed instance passes from m_newPrefab to m_oldPrefab when
 * each turn finishes. The home and history buttons switch between the page and a contents list:
 * they snapshot the sheet into render textures and play a paper animation forward or backward. The
 * current position is kept in GameState under "diary_active_page_index", so it survives reopening
 * the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Actions;

public class DiaryScreen : Screen 
{
	/// <summary>
	/// Seconds that a left or right page turn keeps navigation hidden and the outgoing page alive;
	/// DestroyOldPageContent starts fading that page 0.5 s before this ends, and
	/// HideNavigationsForAWhile starts the fade-in 0.25 s before it.
	/// </summary>
	private const float ANIM_TIME = 1.0f;

	[SerializeField]
	CompositionSequence m_animationClickLeft;
	[SerializeField]
	CompositionSequence m_animationClickRight;
	[SerializeField]
	CompositionSequence m_animationStatic;
	
	[SerializeField]
	CompositionElement m_layerSheetStatic;
	[SerializeField]
	CompositionElement m_layerSheetForLeft;
	[SerializeField]
	CompositionElement m_layerSheetForRight;
	[SerializeField]
	CompositionElement m_layerSheetCenterLeft;
	[SerializeField]
	CompositionElement m_layerSheetCenterRight;

	[SerializeField]
	Button m_buttonClose;
	[SerializeField]
	Button m_buttonHome;
	[SerializeField]
	Button m_buttonHistory;
	[SerializeField]
	Button m_buttonLeft;
	[SerializeField]
	Button m_buttonRight;
	[SerializeField]
	Sprite m_buttonLeftBg;
	[SerializeField]
	Sprite m_buttonRightBg;
	[SerializeField]
	ActiveZone m_zoneLeftClick;
	[SerializeField]
	ActiveZone m_zoneRightClick;
	
	[SerializeField]
	Sprite m_layerSheetStaticLeft;
	[SerializeField]
	Sprite m_layerSheetStaticRight;
	[SerializeField]
	TextMesh m_numberCenter;
	[SerializeField]
	TextMesh m_numberLeft;
	[SerializeField]
	TextMesh m_numberRight;
	[SerializeField]
	Sprite m_numberCenterBg;
	[SerializeField]
	Sprite m_numberLeftBg;
	[SerializeField]
	Sprite m_numberRightBg;

	[SerializeField]
	Animation m_paperRoot;
	[SerializeField]
	SkinnedMeshRenderer m_listRoot;
	[SerializeField]
	GameObject m_contentsSE;
	[SerializeField]
	GameObject m_contentsCE;
	[SerializeField]
	Sprite m_layerCheck;
	[SerializeField]
	CompositionSequence m_animationGlow;

	/// <summary>
	/// Ordered page resource names for the current mode; an index plus one is the page number
	/// shown, e.g. "chapter_03_2" is index 7 in the standard list and shows as 8.
	/// </summary>
	private List<string> m_registeredDiaryPages;
	private Journal m_journal;
	/// <summary>
	/// Indices into m_registeredDiaryPages for the unlocked pages, in journal order;
	/// m_activePageIndex is a position in this list, not a registered index.
	/// </summary>
	private List<int> m_activePages;
	private int m_activePageIndex;

    /// <summary>
    /// Whether a previous or next active page exists, set by ValidateNavigations; the hide and fade
    /// helpers only touch a side whose flag is true.
    /// </summary>
    bool m_availableLeft = true;
    bool m_availableRight = true;

	/// <summary>
	/// Contents entries of the kept mode, filled by CreateContentsSwitch; an entry counts as
	/// unlocked when its name equals a journal page name.
	/// </summary>
	GameElement[] m_contents;

	/// <summary>
	/// m_newPrefab is the instance last created by ShowCurrentPage; m_oldPrefab is the one settled
	/// on the static sheet, set equal to it after Start, a contents click, or the end of a turn.
	/// </summary>
	GameObject m_newPrefab;
	GameObject m_oldPrefab;

	/// <summary>
	/// Length in seconds of the paper clip, read in Start; used as the start time for reverse play
	/// and as the delay of the timers that wait for it to end.
	/// </summary>
	private float m_animTime3D;
	
	/// <summary>
	/// True only in a collector's edition build, and then only if the standard game is recorded as
	/// complete or the Scene found has a name whose part before the first underscore is exactly
	/// three characters long, e.g. "abc_room" gives true and "01_room" false. The page list, the
	/// contents list and the resource folder all depend on it.
	/// </summary>
	public static bool IsCollectorsNow
	{
		get
		{
			if (App.COLLECTORS_EDITION)
			{
				if (GameState.Has("STANDART_GAME_HAS_COMPLETE"))
					return true;

				Scene scene = FindObjectOfType(typeof(Scene)) as Scene;
				if (scene != null) {
					if (scene.name.Split("_"[0])[0].Length == 3)
						return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Fixed order of the 40 standard page resources; RegisterDiaryPages maps journal entries onto
	/// positions in it, and those positions become the page numbers shown.
	/// </summary>
	private void RegisterStandartPages()
	{
		var pages = new List<string>();
		
		pages.Add("chapter_01_1");
		pages.Add("chapter_01_2");
		pages.Add("chapter_01_3");

		pages.Add("chapter_02_1");
		pages.Add("chapter_02_2");
		pages.Add("chapter_02_3");

		pages.Add("chapter_03_1");
		pages.Add("chapter_03_2");
		pages.Add("chapter_03_3");
		pages.Add("chapter_03_4");

		pages.Add("chapter_04_1");
		pages.Add("chapter_04_2");

		pages.Add("chapter_05_1");
		pages.Add("chapter_05_2");
		pages.Add("chapter_05_3");

		pages.Add("chapter_06_1");
		pages.Add("chapter_06_2");
		pages.Add("chapter_06_3");

		pages.Add("chapter_07_1");

		pages.Add("chapter_08_1");
		pages.Add("chapter_08_2");
		pages.Add("chapter_08_3");
		pages.Add("chapter_08_4");

		pages.Add("chapter_09_1");
		pages.Add("chapter_09_2");

		pages.Add("chapter_10_1");
		pages.Add("chapter_10_2");

		pages.Add("chapter_11_1");
		pages.Add("chapter_11_2");
		pages.Add("chapter_11_3");
		pages.Add("chapter_11_4");
		pages.Add("chapter_11_5");

		pages.Add("chapter_12_1");
		pages.Add("chapter_12_2");
		pages.Add("chapter_12_3");

		pages.Add("chapter_13_1");
		pages.Add("chapter_13_2");
		pages.Add("chapter_13_3");

		pages.Add("chapter_14_1");
		pages.Add("chapter_14_2");
		
		m_registeredDiaryPages = pages;
	}

	/// <summary>
	/// Fixed order of the 35 collector's page resources, used instead of the standard list when
	/// IsCollectorsNow is true; indices restart at zero, so page numbers count within this list
	/// only.
	/// </summary>
	private void RegisterCollectorsPages()
	{
		var pages = new List<string>();

		pages.Add("CE_chapter_01_1");
		
		pages.Add("CE_chapter_02_1");
		pages.Add("CE_chapter_02_2");
		pages.Add("CE_chapter_02_3");
		pages.Add("CE_chapter_02_4");
		pages.Add("CE_chapter_02_5");
		pages.Add("CE_chapter_02_6");
		
		pages.Add("CE_chapter_03_1");
		pages.Add("CE_chapter_03_2");
		pages.Add("CE_chapter_03_3");
		pages.Add("CE_chapter_03_4");
		pages.Add("CE_chapter_03_5");
		pages.Add("CE_chapter_03_6");

		pages.Add("CE_chapter_04_1");
		pages.Add("CE_chapter_04_2");
		pages.Add("CE_chapter_04_3");
		pages.Add("CE_chapter_04_4");

		pages.Add("CE_chapter_05_1");
		pages.Add("CE_chapter_05_2");
		pages.Add("CE_chapter_05_3");

		pages.Add("CE_chapter_06_1");
		pages.Add("CE_chapter_06_2");

		pages.Add("CE_chapter_07_1");
		pages.Add("CE_chapter_07_2");

		pages.Add("CE_chapter_08_1");
		pages.Add("CE_chapter_08_2");
		pages.Add("CE_chapter_08_3");

		pages.Add("CE_chapter_09_1");
		pages.Add("CE_chapter_09_2");
		pages.Add("CE_chapter_09_3");

		pages.Add("CE_chapter_10_1");
		pages.Add("CE_chapter_10_2");

		pages.Add("CE_chapter_11_1");

		pages.Add("CE_chapter_12_1");
		pages.Add("CE_chapter_12_2");

		m_registeredDiaryPages = pages;
	}

	/// <summary>
	/// Fills m_registeredDiaryPages and m_activePages and reports whether at least one page can be
	/// shown. Journal entries containing "CE" are kept only in collector's mode and dropped
	/// otherwise.
	/// </summary>
	private bool RegisterDiaryPages()
	{
		// An empty journal returns before either list is built, leaving both lists null; Start
		// then skips all page display.
		if (m_journal.pagesCount == 0)
			return false;

		var pages = new List<string>();

		if (IsCollectorsNow)
		{
			RegisterCollectorsPages();

			foreach (var page in m_journal.pages)
			{
				if (page.Contains("CE"))
					pages.Add(page);
			}
		}
		else 
		{
			RegisterStandartPages();

			foreach (var page in m_journal.pages)
			{
				if (!page.Contains("CE"))
					pages.Add(page);
			}
		}

		// Each kept entry is matched by substring against every registered name, so a single entry
		// such as "chapter_03" adds all four indices 6, 7, 8 and 9. The result follows journal
		// order, not registered order, and an entry that matches nothing adds no index.
		m_activePages = new List<int>();
		foreach (var page in pages)
		{
			foreach (var item in m_registeredDiaryPages)
			{
				if (item.Contains(page))
					m_activePages.Add(m_registeredDiaryPages.IndexOf(item));
			}
		}

		// An empty result, e.g. a journal holding only pages of the other mode, is treated the
		// same as an empty journal.
		if (m_activePages.Count == 0)
			return false;
		
		return true;
	}
	
	/// <summary>
	/// The close button is wired before the page check, so the screen can still be closed when
	/// nothing is unlocked.
	/// </summary>
	public override void Start()
	{
		base.Start();

		m_animationGlow.StopAndHide();

		// The clip length is cached before the paper object is deactivated; the paper stays hidden
		// until the home button shows the contents.
		m_animTime3D = m_paperRoot[m_paperRoot.clip.name].length;
		m_paperRoot.gameObject.SetActiveRecursively(false);

		z = -8000;

		// Inventory input is frozen while the diary is open and released in OnLeave.
		if (GenericPanel<InventoryPanel>.instance != null)
			GenericPanel<InventoryPanel>.instance.Freeze();

		m_animationClickRight.StopAndHide();
		m_animationClickLeft.StopAndHide();
		m_buttonHistory.Hide();
		
		m_journal = Profiles.current.journal;
		m_journal.currentTab = Journal.TabType.Story;

		m_buttonClose.onMouseClick = OnCloseButtonClick;

		// With no pages every navigation control is disabled and page display is skipped, so the
		// code below never indexes an empty or null m_activePages.
		if (!RegisterDiaryPages())
		{
			Debug.Log("no pages found in journal");
			m_buttonLeft.Disable();
			m_buttonRight.Disable();
			m_buttonHome.Disable();
			m_zoneLeftClick.Hide();
			m_zoneRightClick.Hide();
			AddTutorial();
			return;
		}

		if (App.isPhone)
		{
			m_buttonLeftBg.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			m_buttonLeft.transform.localScale = new Vector3(1.2f, 1.2f, 1);
			m_buttonRightBg.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			m_buttonRight.transform.localScale = new Vector3(1.2f, 1.2f, 1);
		}

		// The arrow buttons and the side click zones share the same handlers.
		m_buttonLeft.onMouseClick = OnLeftButtonClick;
		m_zoneLeftClick.onMouseClick = OnLeftButtonClick;
		m_buttonRight.onMouseClick = OnRightButtonClick;
		m_zoneRightClick.onMouseClick = OnRightButtonClick;
		m_buttonHome.onMouseClick = OnHomeButtonClick;
		m_buttonHistory.onMouseClick = OnHistoryButtonClick;
        m_zoneLeftClick.onMouseEnter = OnZoneLeftEnter;
        m_zoneRightClick.onMouseEnter = OnZoneRightEnter;
        m_zoneLeftClick.onMouseLeave = OnZoneLeftLeave;
        m_zoneRightClick.onMouseLeave = OnZoneRightLeave;

		// A newly added journal page opens at its first sub-page: the entry name plus "_1" is
		// looked up in the registered list, then that index in the active list. The entry name is
		// stored under "diary_add_page" for PlayAnimationGlowIfNeeded, and lastAddedPage is reset
		// to -1 so this happens only once.
		if (m_journal.lastAddedPage >= 0)
		{
			m_journal.GoToPage(m_journal.lastAddedPage);
			m_journal.lastAddedPage = -1;

			GameState.Set("diary_add_page", m_journal.pages[m_journal.currentPage] + "");
			var text = m_journal.pages[m_journal.currentPage] + "_1";
			m_activePageIndex = m_activePages.IndexOf(m_registeredDiaryPages.IndexOf(text));
			GameState.Set("diary_active_page_index", (float)m_activePageIndex);
		}
		else
			m_activePageIndex = (int)(float)GameState.Get("diary_active_page_index", (float)0);
		
		CreateContentsSwitch();
		
		ShowCurrentPage(m_layerSheetStatic);
		ValidateNavigations();
		
		// The shown page becomes the old one, so the first turn or contents jump moves or destroys
		// it.
		m_oldPrefab = m_newPrefab;
		
		AddTutorial();
	}

	/// <summary>
	/// Unfreezes the inventory frozen in Start, but only when an IngamePanel instance exists.
	/// </summary>
	public override void OnLeave()
	{
		base.OnLeave();
		if (IngamePanel.instance != null)
			GenericPanel<InventoryPanel>.instance.UnFreeze();
	}

	/// <summary>
	/// Keeps the contents list of the current mode and destroys the other. Unlocked entries get a
	/// collider, a brown hover colour, the click handler, and a copy of m_layerCheck placed 20
	/// units left of and 10 below them. Other entries are greyed to alpha 0.25. Unlocked entries
	/// start with ignoreMouse set, and EnableContents clears it once the contents are actually
	/// shown.
	/// </summary>
	private void CreateContentsSwitch()
	{
		if (IsCollectorsNow)
		{
			m_contents = m_contentsCE.GetComponentsInChildren<GameElement>();
			Destroy(m_contentsSE);
		}
		else
		{
			m_contents = m_contentsSE.GetComponentsInChildren<GameElement>();
			Destroy(m_contentsCE);
		}

		foreach (var content in m_contents)
		{
			if (m_journal.pages.Contains(content.name))
			{
				content.gameObject.AddComponent<BoxCollider>();
				content.onMouseEnter = (m => m.GetComponent<TextMesh>().renderer.material.color = new Color(0.3529412f, 0.22745098f, 0, 1));
				content.onMouseLeave = (m => m.GetComponent<TextMesh>().renderer.material.color = new Color(0, 0, 0, 1));
				content.onMouseClick = OnContentsClick;
				content.ignoreMouse = true;

				var check = m_layerCheck.Clone();
				check.name = "check_" + content.name;
				check.transform.localPosition = content.transform.localPosition - new Vector3(20, 10, 0);
			}
			else
				content.renderer.material.color = new Color(0.3529412f, 0.3529412f, 0.3529412f, 0.25f);
		}

		// The original check sprite serves only as the template for the copies.
		m_layerCheck.Hide();
	}

	/// <summary>
	/// Jumps from the contents to the first sub-page of the clicked chapter. The new page is built
	/// on the static sheet, then two snapshots are taken, a blank back and one with the page, for
	/// the paper mesh while its clip plays backward. The real page and composition stay hidden
	/// until the timer matching the clip length brings them back.
	/// </summary>
	private void OnContentsClick(MouseResponder m)
	{
		DisableContents();
		m_buttonHistory.Disable();
		m_buttonHistory.FadeOutAndHide();
		m_buttonHome.Disable();
		m_buttonHome.ShowAndFadeIn();
		
		// The page shown before the contents opened is discarded, because a different one replaces
		// it.
		Destroy(m_oldPrefab);

		var text = m.name + "_1";
		m_activePageIndex = m_activePages.IndexOf(m_registeredDiaryPages.IndexOf(text));
		GameState.Set("diary_active_page_index", (float)m_activePageIndex);
		ShowCurrentPage(m_layerSheetStatic);
		m_oldPrefab = m_newPrefab;

		// The composition is shown and moved to DiaryLayer only for the captures, because the
		// temporary camera renders only that layer.
		m_animationStatic.ShowAndPlay();
		SetLayer(m_animationStatic, "DiaryLayer");
		m_listRoot.material.SetTexture("_BackTex", GetRenderTexture(false));
		m_listRoot.material.mainTexture = GetRenderTexture(true);
		SetLayer(m_animationStatic, "Default");
		m_animationStatic.StopAndHide();

		m_oldPrefab.gameObject.SetActiveRecursively(false);
		// Speed -1 starting at the clip's end plays it in reverse; the timer restores speed 1 and
		// time 0 for the next home click.
		m_paperRoot[m_paperRoot.clip.name].speed = -1;
		m_paperRoot[m_paperRoot.clip.name].time = m_animTime3D;
		PlaySound("common/diary_move");
		m_paperRoot.Play();

		AddTimer(m_animTime3D, (Timer t) => {
			m_paperRoot[m_paperRoot.clip.name].speed = 1;
			m_paperRoot[m_paperRoot.clip.name].time = 0;
			m_paperRoot.gameObject.SetActiveRecursively(false);
			m_oldPrefab.gameObject.SetActiveRecursively(true);
			m_animationStatic.ShowAndPlay();
			ValidateNavigations();
			FadeInNavigations();
			m_buttonHome.Enable();
		});
	}

	private void DisableContents()
	{
		foreach (var content in m_contents)
		{
			content.ignoreMouse = true;
		}
	}

	private void EnableContents()
	{
		foreach (var content in m_contents)
		{
			content.ignoreMouse = false;
		}
	}

    /// <summary>
    /// Runs one IlluminateTo action on the number background and a clone of it on the sheet, so the
    /// two sprites do not share one action object.
    /// </summary>
    private void OnZoneLeftEnter(MouseResponder m)
    {
        var up = IlluminateTo.Create(0.25f, 0.25f);
        m_layerSheetStaticLeft.RunAction(up.Clone());
        m_numberLeftBg.RunAction(up);
    }

    private void OnZoneRightEnter(MouseResponder m)
    {
        var up = IlluminateTo.Create(0.25f, 0.25f);
        m_layerSheetStaticRight.RunAction(up.Clone());
        m_numberRightBg.RunAction(up);
    }

    /// <summary>
    /// Counterpart of the enter handlers, with the second value 0 instead of 0.25.
    /// </summary>
    private void OnZoneLeftLeave(MouseResponder m)
    {
        var down = IlluminateTo.Create(0.25f, 0.0f);
        m_layerSheetStaticLeft.RunAction(down.Clone());
        m_numberLeftBg.RunAction(down);
    }

    private void OnZoneRightLeave(MouseResponder m)
    {
        var down = IlluminateTo.Create(0.25f, 0.0f);
        m_layerSheetStaticRight.RunAction(down.Clone());
        m_numberRightBg.RunAction(down);
    }

	/// <summary>
	/// Destroys the page instance under the static sheet before popping the screen, then asks Unity
	/// to unload assets that are no longer referenced.
	/// </summary>
	private void OnCloseButtonClick(MouseResponder m)
	{
		PlaySound("common/book_close");
		if (m_layerSheetStatic.transform.GetChildCount() > 0)
			Destroy(m_layerSheetStatic.transform.GetChild(0).gameObject);
		screenStack.Pop(this);
		Resources.UnloadUnusedAssets();
	}

	private void OnLeftButtonClick(MouseResponder m)
	{
		RewindLeft();
	}

	private void OnRightButtonClick(MouseResponder m)
	{
		RewindRight();
	}

	/// <summary>
	/// Leaves the page for the contents. Navigation fades out, the current page is captured into
	/// the paper mesh textures, and the paper clip plays forward. Contents input and the history
	/// button return only when a timer of the clip length fires, which also plays the glow for a
	/// newly added page.
	/// </summary>
	private void OnHomeButtonClick(MouseResponder m)
	{
		m_buttonHome.Disable();
		m_buttonHome.FadeOutAndHide();
		m_buttonHistory.Disable();
		m_buttonHistory.ShowAndFadeIn();

		FadeOutNavigations();

		m_paperRoot.gameObject.SetActiveRecursively(true);
		SetLayer(m_animationStatic, "DiaryLayer");
		m_listRoot.material.mainTexture = GetRenderTexture(true);
		m_listRoot.material.SetTexture("_BackTex", GetRenderTexture(false));
		SetLayer(m_animationStatic, "Default");
		m_animationStatic.StopAndHide();

		m_oldPrefab.gameObject.SetActiveRecursively(false);
		PlaySound("common/diary_move");
		m_paperRoot.Play();

		AddTimer(m_animTime3D, (Timer t) => {
			m_buttonHistory.Enable();
			PlayAnimationGlowIfNeeded();
			EnableContents();
		});
	}

	/// <summary>
	/// Highlights the contents entry named in "diary_add_page" once; the key is cleared before the
	/// search, so a later home click plays nothing. The glow sits 50 units right of and 10 below
	/// the entry and hides itself when its sequence finishes.
	/// </summary>
	private void PlayAnimationGlowIfNeeded()
	{
		var name = (string)GameState.Get("diary_add_page", string.Empty);
		if (name != string.Empty)
		{
			GameState.Set("diary_add_page", string.Empty);
			foreach (var item in m_contents)
			{
				if (item.name == name)
				{
					m_animationGlow.transform.localPosition = new Vector3(item.x + 50, item.y - 10, -5);
					m_animationGlow.ShowAndPlay();
					m_animationGlow.onFinish = (a => { m_animationGlow.Hide(); });
					break;
				}
			}
		}
	}

	/// <summary>
	/// Reopens the page shown before the contents without rebuilding it; the paper textures still
	/// hold that page from the home click, and m_oldPrefab is reactivated when the reverse
	/// animation ends.
	/// </summary>
	private void OnHistoryButtonClick(MouseResponder m)
	{
		DisableContents();

		m_buttonHistory.Disable();
		m_buttonHistory.FadeOutAndHide();
		m_buttonHome.Disable();
		m_buttonHome.ShowAndFadeIn();

		m_paperRoot[m_paperRoot.clip.name].speed = -1;
		m_paperRoot[m_paperRoot.clip.name].time = m_animTime3D;
		PlaySound("common/diary_move");
		m_paperRoot.Play();

		AddTimer(m_animTime3D, (Timer t) => {
			m_paperRoot[m_paperRoot.clip.name].speed = 1;
			m_paperRoot[m_paperRoot.clip.name].time = 0;
			m_paperRoot.gameObject.SetActiveRecursively(false);
			m_oldPrefab.gameObject.SetActiveRecursively(true);
			m_animationStatic.ShowAndPlay();
			ValidateNavigations();
			FadeInNavigations();
			m_buttonHome.Enable();
		});
	}

	/// <summary>
	/// Renders DiaryLayer once into a new 1024x768 RenderTexture through a temporary orthographic
	/// camera. Its size 384 is half of 768, so 768 world units span the texture's height. When
	/// withContent is false, the current page is hidden during the render, which yields an empty
	/// sheet. The camera and its parent are destroyed afterwards, and the texture is returned to
	/// the caller.
	/// </summary>
	private Texture GetRenderTexture(bool withContent)
	{
		if (!withContent)
			m_oldPrefab.gameObject.SetActiveRecursively(false);
		GameObject tempRoot = new GameObject("temp");
		// The camera ends at world z -9500 facing +z at the screen centre, and its far plane of
		// 5000 reaches to about z -4500.
		tempRoot.transform.position = new Vector3(0, 0, -9000);
		GameObject tempCamObj = new GameObject("temp_camera");
		tempCamObj.transform.parent = tempRoot.transform;
		tempCamObj.transform.localPosition = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -500f);
		Camera camera3d = tempCamObj.AddComponent<Camera>();
		camera3d.orthographic = true;
		camera3d.orthographicSize = 768 / 2.0f;
		camera3d.far = 5000;
		camera3d.clearFlags = CameraClearFlags.SolidColor;
		camera3d.backgroundColor = new Color(0, 0, 0, 0);
		camera3d.cullingMask = 1 << LayerMask.NameToLayer("DiaryLayer");
		camera3d.depth = -10;
		
		RenderTexture texture = new RenderTexture(1024, 768, 32);
		camera3d.targetTexture = texture;
		camera3d.Render();

		var result = texture as Texture;
		Destroy(tempRoot);

		if (!withContent)
			m_oldPrefab.gameObject.SetActiveRecursively(true);
		return result;
	}

	/// <summary>
	/// Sets the layer on the object and on every descendant, inactive ones included, so the capture
	/// camera's culling mask catches the whole composition.
	/// </summary>
	void SetLayer(Component anim, string layerName)
	{
		anim.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Component obj in anim.GetComponentsInChildren<Component>(true))
			obj.gameObject.layer = LayerMask.NameToLayer(layerName);
	}

	/// <summary>
	/// Turns back one page, and must be reached only when m_availableLeft is true;
	/// ValidateNavigations ensures this by disabling the left button and hiding the zone at index
	/// 0. The old page moves to the centre-left sheet and the new one is built on the left-turn
	/// sheet. When the animation finishes, the new page moves to the static sheet and becomes
	/// m_oldPrefab.
	/// </summary>
	void RewindLeft()
	{
		m_activePageIndex--;
		GameState.Set("diary_active_page_index", (float)m_activePageIndex);
		// Validation comes first so the availability flags used by HideNavigationsForAWhile and
		// the later fade-in describe the new position.
		ValidateNavigations();
		HideNavigationsForAWhile(ANIM_TIME);

		m_oldPrefab.transform.parent = m_layerSheetCenterLeft.transform;
		m_oldPrefab.transform.localPosition = Vector3.zero;
		m_oldPrefab.transform.localEulerAngles = Vector3.zero;
		m_oldPrefab.transform.localScale = Vector3.one;

		ShowCurrentPage(m_layerSheetForLeft);
		// DestroyOldPageContent takes that sheet's first child, expected here to be the old page
		// just moved there, fading it from 0.5 s and destroying it at 1.0 s.
		DestroyOldPageContent(m_layerSheetCenterLeft, ANIM_TIME);

		PlaySound("common/diary_move");
		m_animationStatic.StopAndHide();
		m_animationClickLeft.ShowAndPlay();
		var list = m_animationClickLeft.GetComponentInChild<CompositionSequence>("main_list");
		var oldZ = list.transform.localPosition.z;
		// At 0.267 s into the turn the main_list sheet is moved to z -30; its original z is
		// restored when the animation finishes.
		AddTimer(0.267f, (Timer t) => {
			list.transform.localPosition = new Vector3(list.pos.x, list.pos.y, -30);
		});
		m_animationClickLeft.onFinish = a => {
			m_oldPrefab = m_newPrefab;

			m_oldPrefab.transform.parent = m_layerSheetStatic.transform;
			m_oldPrefab.transform.localPosition = Vector3.zero;
			m_oldPrefab.transform.localEulerAngles = Vector3.zero;
			m_oldPrefab.transform.localScale = Vector3.one;
			
			m_animationClickLeft.Hide();
			m_animationStatic.Show();
			list.transform.localPosition = new Vector3(list.pos.x, list.pos.y, oldZ);
		};
	}

	/// <summary>
	/// Mirror of RewindLeft for the next page, using the right-hand sheets and animation; reached
	/// only when m_availableRight is true.
	/// </summary>
	void RewindRight()
	{
		m_activePageIndex++;
		GameState.Set("diary_active_page_index", (float)m_activePageIndex);
		ValidateNavigations();
		HideNavigationsForAWhile(ANIM_TIME);

		m_oldPrefab.transform.parent = m_layerSheetCenterRight.transform;
		m_oldPrefab.transform.localPosition = Vector3.zero;
		m_oldPrefab.transform.localEulerAngles = Vector3.zero;
		m_oldPrefab.transform.localScale = Vector3.one;

		ShowCurrentPage(m_layerSheetForRight);
		DestroyOldPageContent(m_layerSheetCenterRight, ANIM_TIME);

		PlaySound("common/diary_move");
		m_animationStatic.StopAndHide();
		m_animationClickRight.ShowAndPlay();
		var list = m_animationClickRight.GetComponentInChild<CompositionSequence>("main_list");
		var oldZ = list.transform.localPosition.z;
		AddTimer(0.267f, (Timer t) => {
			list.transform.localPosition = new Vector3(list.pos.x, list.pos.y, -30);
		});
		m_animationClickRight.onFinish = a => {
			m_oldPrefab = m_newPrefab;
			
			m_oldPrefab.transform.parent = m_layerSheetStatic.transform;
			m_oldPrefab.transform.localPosition = Vector3.zero;
			m_oldPrefab.transform.localEulerAngles = Vector3.zero;
			m_oldPrefab.transform.localScale = Vector3.one;
			
			m_animationClickRight.Hide();
			m_animationStatic.Show();
			list.transform.localPosition = new Vector3(list.pos.x, list.pos.y, oldZ);
		};
	}
	
	/// <summary>
	/// Builds the page for m_activePageIndex under parentLayer and stores it in m_newPrefab. The
	/// path is "diary/", plus "CE/" in collector's mode, plus the registered name, e.g.
	/// "diary/chapter_03_2". If nothing loads, m_newPrefab keeps the previous instance.
	/// </summary>
	void ShowCurrentPage(Sprite parentLayer)
	{
		var str = m_registeredDiaryPages[m_activePages[m_activePageIndex]];
		var resource = Resources.Load("diary/" + (IsCollectorsNow ? "CE/" : "") + str);
		if(resource != null)
		{
			m_newPrefab = (GameObject)Instantiate(resource);
			var texts = m_newPrefab.GetComponentsInChildren<TextMesh>();
			foreach (var text in texts)
			{
				// Each text mesh gets its font's material and is then coloured opaque black;
				// afterwards localized texts are built and aligned, and sprites are set to z -1.
				text.renderer.sharedMaterial = text.font.material;
				text.renderer.material.color = (Color32)new Color32(0, 0, 0, 255);
			}
			var localTexts = m_newPrefab.GetComponentsInChildren<LocalizedText>();
			foreach (var locText in localTexts)
			{
				locText.Build();
				locText.Autoalign();
			}
			var sprites = m_newPrefab.GetComponentsInChildren<Sprite>();
			foreach (var item in sprites)
			{
				item.z = -1;
			}
			m_newPrefab.transform.parent = parentLayer.transform;
			m_newPrefab.transform.localPosition = new Vector3(0, 0, 0);
			m_newPrefab.transform.localEulerAngles = Vector3.zero;
			m_newPrefab.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Fades and then destroys the first child of parentLayer. Fading starts 0.5 s before time, or
	/// at once when time is under 0.5; time 1.0 gives the fade at 0.5 s and destruction at 1.0 s. A
	/// GameElement is added so the page object can use FadeOutAndHide.
	/// </summary>
	void DestroyOldPageContent(Sprite parentLayer, float time)
	{
		if (parentLayer != null && parentLayer.transform.GetChildCount() > 0)
		{
			var delay = time >= 0.5f ? time - 0.5f : 0;
			var old = parentLayer.transform.GetChild(0).gameObject;
			var ge = old.AddComponent<GameElement>();
			AddTimer(delay, (Timer tm) => { ge.FadeOutAndHide(); });
			AddTimer(time, (Timer t1) => { Destroy(old); });
		}
	}

	/// <summary>
	/// Updates page numbers and side controls for m_activePageIndex. Numbers are registered index
	/// plus one, so locked pages leave gaps. With active indices [0, 1, 2, 6] at position 3, the
	/// centre shows 7, the left shows 3, and the right is hidden. With a single active page, both
	/// sides are hidden.
	/// </summary>
	private void ValidateNavigations()
	{
		m_numberCenter.text = "" + (m_activePages[m_activePageIndex] + 1);

		if (m_activePageIndex == 0)
			m_availableLeft = false;
		else
		{
            m_availableLeft = true;
			m_numberLeft.text = "" + (m_activePages[m_activePageIndex - 1] + 1);
		}
		m_buttonLeft.enabled = m_availableLeft;
		m_buttonLeft.visible = m_availableLeft;
		m_buttonLeftBg.visible = m_availableLeft;
        m_zoneLeftClick.visible = m_availableLeft;
		m_numberLeft.renderer.enabled = m_availableLeft;
		m_numberLeftBg.visible = m_availableLeft;

		if (m_activePageIndex == (m_activePages.Count - 1))
			m_availableRight = false;
		else
		{
            m_availableRight = true;
			m_numberRight.text = "" + (m_activePages[m_activePageIndex + 1] + 1);
		}
		m_buttonRight.enabled = m_availableRight;
		m_buttonRight.visible = m_availableRight;
		m_buttonRightBg.visible = m_availableRight;
        m_zoneRightClick.visible = m_availableRight;
		m_numberRight.renderer.enabled = m_availableRight;
		m_numberRightBg.visible = m_availableRight;
	}

	/// <summary>
	/// Fades out only the available sides, plus the centre number and its background.
	/// </summary>
	private void FadeOutNavigations()
	{
		if (m_availableLeft)
		{
			m_buttonLeft.Disable();
			m_buttonLeft.FadeOutAndHide();
			m_buttonLeftBg.FadeOutAndHide();
			m_zoneLeftClick.Hide();
			m_numberLeftBg.FadeOutAndHide();
			if (m_numberLeft.renderer.enabled)
				m_numberLeft.FadeOutOldWay(0.25f);
		}

		if (m_availableRight)
		{
			m_buttonRight.Disable();
			m_buttonRight.FadeOutAndHide();
			m_buttonRightBg.FadeOutAndHide();
			m_zoneRightClick.Hide();
			m_numberRightBg.FadeOutAndHide();
			if (m_numberRight.renderer.enabled)
				m_numberRight.FadeOutOldWay(0.25f);
		}

		m_numberCenterBg.FadeOutAndHide();
		if (m_numberCenter.renderer.enabled)
			m_numberCenter.FadeOutOldWay(0.25f);
	}

	/// <summary>
	/// Fades the available sides back in. For 0.25 s the buttons ignore the mouse and the click
	/// zones stay hidden, until a timer enables both, so a turn cannot start mid-fade.
	/// </summary>
	private void FadeInNavigations()
	{
		if (m_availableLeft)
		{
			m_buttonLeft.ShowAndFadeIn();
			m_buttonLeft.ignoreMouse = true;
			m_buttonLeftBg.ShowAndFadeIn();
			m_zoneLeftClick.Hide();
			AddTimer(0.25f, (Timer t) => { m_buttonLeft.ignoreMouse = false; m_buttonLeft.Enable(); m_zoneLeftClick.Show();});
			m_numberLeftBg.ShowAndFadeIn();
			if (m_numberLeft.renderer.enabled)
				m_numberLeft.FadeInOldWay(1,0.25f);
		}

		if (m_availableRight)
		{
			m_buttonRight.ShowAndFadeIn();
			m_buttonRight.ignoreMouse = true;
			m_buttonRightBg.ShowAndFadeIn();
			m_zoneRightClick.Hide();
			AddTimer(0.25f, (Timer t) => { m_buttonRight.ignoreMouse = false; m_buttonRight.Enable(); m_zoneRightClick.Show();});
			m_numberRightBg.ShowAndFadeIn();
			if (m_numberRight.renderer.enabled)
				m_numberRight.FadeInOldWay(1,0.25f);
		}

		m_numberCenterBg.ShowAndFadeIn();
		if (m_numberCenter.renderer.enabled)
			m_numberCenter.FadeInOldWay(1,0.25f);
	}

	/// <summary>
	/// Hides navigation at once for a page turn and schedules its return. The home button is
	/// disabled for time seconds, number texts drop to alpha 0, and sprites are hidden.
	/// FadeInNavigations runs at time minus 0.25, which is 0.75 s for ANIM_TIME.
	/// </summary>
	private void HideNavigationsForAWhile(float time)
	{
		m_buttonHome.Disable();
		AddTimer(time, (Timer tt) => { m_buttonHome.Enable(); });

		if (m_availableLeft)
		{
			m_buttonLeft.Hide();
			m_buttonLeftBg.Hide();
			m_zoneLeftClick.Hide();
			m_numberLeftBg.Hide();
			if (m_numberLeft.renderer.enabled)
			{
				var c = m_numberLeft.renderer.material.color;
				c.a = 0;
				m_numberLeft.renderer.material.color = c;
			}
		}

		if (m_availableRight)
		{
			m_buttonRight.Hide();
			m_buttonRightBg.Hide();
			m_zoneRightClick.Hide();
			m_numberRightBg.Hide();
			if (m_numberRight.renderer.enabled)
			{
				var c = m_numberRight.renderer.material.color;
				c.a = 0;
				m_numberRight.renderer.material.color = c;
			}
		}
		
		m_numberCenterBg.Hide();
		if (m_numberCenter.renderer.enabled)
		{
			var c = m_numberCenter.renderer.material.color;
			c.a = 0;
			m_numberCenter.renderer.material.color = c;
		}

		AddTimer(time - 0.25f, (Timer t) => { FadeInNavigations(); });
	}

	/// <summary>
	/// Runs the diary tutorial only while "tutorial_closed" is false; when the key is missing, the
	/// default true skips it. Step 12 is marked done on entry, and step 13 is then shown with the
	/// input blocker hidden.
	/// </summary>
	void AddTutorial()
	{
		if (!(bool)GameState.Get("tutorial_closed", true))
		{
			Tutorial.CreateTutorial(this);
			PrepareInfoForTutorial();
			if (Tutorial.GetCurrentStep() == 12)
				Tutorial.CurrentStepDone(12);
			if (Tutorial.GetCurrentStep() == 13)
			{
				Tutorial.ShowCurrentStep();
				Tutorial.HideInputBlocker();
				// When step 13 is closed by a click, the in-game hint and return buttons take
				// mouse input again, and step 6 is marked done unless "02_take_hammer" is set.
				Tutorial.HideTutorialByMouseClick(13, delegate 
				{ 
						IngamePanel.SetHintButtonIgnoreMouse(false);
						IngamePanel.SetReturnButtonIgnoreMouse(false);	
					if (!GameState.Has("02_take_hammer"))
						Tutorial.CurrentStepDone(6); 
				});
			}
		}
	}

	void PrepareInfoForTutorial()
	{
		// Registers step 13 with the "01_about_diary" entry and fixed screen positions.
		Tutorial.AddTutorialStep(13, "01_about_diary", null, new Vector2(401, 605), new Vector2(153, 516), 234, null);
	}

	/// <summary>
	/// The tutorial fades back in only at step 13, while OnResignTop fades it out on any resign as
	/// long as it is open.
	/// </summary>
	public override void OnBecameTop()
	{
		if (!(bool)GameState.Get("tutorial_closed", true) && Tutorial.GetCurrentStep() == 13)
			Tutorial.FadeInTutorial();
		base.OnBecameTop();
	}

	public override void OnResignTop()
	{
		if (!(bool)GameState.Get("tutorial_closed", true))
			Tutorial.FadeOutTutorial();
		base.OnResignTop();
	}
}

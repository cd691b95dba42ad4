/*
 * Runs a paged strategy guide with a chapter menu. Page data comes from the localization XML when
 * it is present, or from an SGXmlParser otherwise. Only a small window of page views around the
 * current index is kept in memory. The arrow switcher changes pages with a cross-fade, the home
 * button goes back to the chapters, and the close button saves the current page in GameState
 * before loading the scene that Load recorded. Load must be called to open this screen, so that
 * the return scene is known.
 */
using UnityEngine;
using System.Collections.Generic;

public class StrategyGuideScreen : Scene {

	[SerializeField]
	private ArrowsSwitcher 	m_arrowsSwitcher;
	[SerializeField]
	private TextMesh 		m_pageIndexText;
	[SerializeField]
	private Button 			m_btnHome;
	[SerializeField]
	private Button 			m_btnClose;
	
	[SerializeField]
	private SGChapters		m_chapters;
	
	private SGXmlParser 	m_parser;
	
	public static int PAGE_COUNT;
	
	private List<SGPageInfo>	m_pagesInfo		= new List<SGPageInfo>();
	
	private Dictionary<string, int>		m_chaptersInfo	= new Dictionary<string, int>();
	
	private readonly Vector3 PAGE_POS = new Vector3(490, 400, -200);
	
	private Dictionary<int, SGPageView> m_pages = new Dictionary<int, SGPageView>();
	
	private static string s_returnLevelId = string.Empty;
	
	public override void Awake() {

		base.Awake ();

		if (Localization.extLocKit != null) {
			SGXmlParser.Parse(Localization.extLocKit.SelectNodes("Localization/strategy_guide/chapter"), m_chaptersInfo, m_pagesInfo);
		}
		else {
			m_parser = new SGXmlParser();
			m_parser.Parse(m_chaptersInfo, m_pagesInfo);
		}
		
		// Demo builds show only the first 11 pages; otherwise every parsed page counts.
		PAGE_COUNT = App.DEMO ? 11 : m_pagesInfo.Count;
	}
	
	public override void Start ()
	{	
		base.Start ();
		scrolled = false;
		
		// Static because Load sets it before this scene instance exists.
		m_returnLocationID = s_returnLevelId;
		
		IngamePanel.Hide();
		m_arrowsSwitcher.cycledScroll = true;
		
		m_chapters.Init(m_chaptersInfo);
			
		m_arrowsSwitcher.itemsCount = PAGE_COUNT;
		
		m_arrowsSwitcher.onToggle += delegate(int oldIndex, int newIndex) {
			
			// The window is rebuilt only when the new page isn't cached, and the old page is kept
			// so SwitchPages can fade it out.
			if (!m_pages.ContainsKey(newIndex)) {
				LoadPages(newIndex, oldIndex);
			}
			SwitchPages(m_pages[newIndex], m_pages[oldIndex]);
			
			m_pageIndexText.text = (newIndex + 1).ToString();
			
		
		};
		
		
		m_btnHome.onMouseClick += delegate {
			GameState.Remove("sg_page_index");
			m_chapters.Show();
			HideCurrentPage();
		};
		
		m_btnClose.onMouseClick += delegate {
			if (!m_chapters.isShowd) {
				GameState.Set("sg_page_index", (float)m_arrowsSwitcher.currIndex);
			}
			if (m_returnLocationID != string.Empty) {
				PlaySound("common/sg_close", false);
				App.LoadLevel(m_returnLocationID);
			}
			else {
				Debug.Log("no return location id");
			}
		};
		
		// Stored as a float; the default of -1 means no saved page, so the chapter list stays
		// visible.
		int pageIndex = (int)(float)GameState.Get("sg_page_index", -1f);
		
		if(pageIndex != -1) {
			LoadPages(pageIndex);
			ShowPage(pageIndex);
		    m_chapters.Hide();
		}
		else {
			HideCurrentPage();
		}
	}
	
	public void ShowPage(int index) {
	
		// An old index of -1 matches no cached page, so every cached view is destroyed before the
		// window around index is loaded.
		LoadPages(index, -1);
		
		SGPageView page = m_pages[index];
		
		page.opacity = 1;
		page.Show();
		// Paired with the z += 1 in HideCurrentPage.
		page.z -= 1;
		
		m_pageIndexText.renderer.enabled = true;
		m_pageIndexText.text = (index + 1).ToString();
		
		m_arrowsSwitcher.Show();
		
		PlaySound("common/sg_click_button", false);
	}
	
	private void HideCurrentPage() {
		SGPageView page;
		if (m_pages.TryGetValue(m_arrowsSwitcher.currIndex, out page)) {
			page.Hide();
			page.z += 1;
		}
	
		m_arrowsSwitcher.Hide();
		
		m_pageIndexText.renderer.enabled = false;
	}
	
	private SGPageView LoadPage(string text, string[] imageNames) {

		GameObject pageGO = new GameObject("page");
		SGPageView page = pageGO.AddComponent<SGPageView>();
		page.transform.parent = transform;
		page.transform.localPosition = PAGE_POS;	
		
		page.LoadResources(text, imageNames);
		
		page.Init();
		
		page.Hide();
		
		return page;
	}
	
	/// <summary>
	/// Destroys every cached view except the one at oldIndex, then loads the neighbours of index,
	/// so the cache holds the old page plus up to three others.
	/// </summary>
	private void LoadPages(int index, int oldIndex) {
		
		SGPageView oldPage;
		
		m_pages.TryGetValue(oldIndex, out oldPage);
		
		foreach(SGPageView page in m_pages.Values) {
			
			if (page != oldPage) {
				Destroy(page.gameObject);
			}
		}
		
		m_pages.Clear();
		
		if (oldPage != null) {
			m_pages.Add(oldIndex, oldPage);
		}
		
		
		LoadPages(index);
	}
	
	private void LoadPages(int index) {
		
		// For example, index 0 loads pages 0 and 1, and the last index loads the previous page and
		// itself because the loop breaks at Count.
		int last = index + 1;
		int first = index - 1;
		
		if (first < 0) {
			first = 0;
		}
		
		for(int i = first; i <= last; i++) {
			if (i < m_pagesInfo.Count) {
				
				if (!m_pages.ContainsKey(i)) {
					//prevent reload page
					m_pages.Add(i, LoadPage(m_pagesInfo[i].text, m_pagesInfo[i].imageNames.ToArray()));
				}	
			}
			else {
				break;
			}
		}
		
		// HideCurrentPage and the close button read this index.
		m_arrowsSwitcher.currIndex = index;
	}
	
	private void SwitchPages(SGPageView toShow, SGPageView toHide) {
		
		toShow.z -= 10;
		toHide.z += 10;
		
		toShow.Show();
		toShow.FadeIn();
		toHide.FadeOut();
		
		// The outgoing page is hidden only once its OpacityChanger is gone and it is no longer the
		// current page, because the user may have toggled back to it within 0.3 s.
		AddTimer(0.3f, t => {
			if (toHide != null && toHide.GetComponent<OpacityChanger>() == null && m_pages.ContainsKey(m_arrowsSwitcher.currIndex) && m_pages[m_arrowsSwitcher.currIndex] != toHide) {
				toHide.Hide();
			}
		});
	}
	
	public override void FadeIn(float to) {
		
		base.FadeIn(to);
		
		foreach(SGPageView page in m_pages.Values) {
			page.FadeIn(to);
		}
	}
	
	public override void FadeOut() {
		
		base.FadeOut();
		
		foreach(SGPageView page in m_pages.Values) {
			page.FadeOut();
		}
		
		// Also fades the page-number text found under the arrow switcher.
		TextMesh pageText = m_arrowsSwitcher.GetObject<TextMesh>(string.Empty, false);
		if (pageText != null) {
			pageText.FadeOutOldWay(0.25f);
		}
		
	}
	
	public static void Load() {
		s_returnLevelId = FindMainSceneName();
		App.LoadLevel("strategy_guide");
	}
	
	/// <summary>
	/// Pops zoom scenes and non-scene screens off the shared stack until a Scene is on top, and
	/// returns its name; it returns empty if Top gives null.
	/// </summary>
	private static string FindMainSceneName() {
		Screen screen = App.screenStack.Top();
		if (screen != null) {
			if ((screen is Scene) && !(screen is ZoomScene)) {
				return screen.name;
			}
			else {
				App.screenStack.Pop();
				return FindMainSceneName();
			}
		}
		return string.Empty;
	}

}

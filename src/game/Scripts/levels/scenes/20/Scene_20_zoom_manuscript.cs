/*
 * Pages through a manuscript whose pages are prefabs loaded from Resources. The current page is
 * kept in GameState under "manuscript_current_page", so it is restored on the next load. A left or
 * right click runs the old page's exit action, changes and saves the page, updates the buttons and
 * fades the content over. Page PageForTools also holds a note and a battery, offered until their
 * flags are set, and closing loads "20_corridor".
 */
using UnityEngine;

public class Scene_20_zoom_manuscript : QuestScene
{	
	int PageForTools = 5;

	[SerializeField] ActiveZone m_zoneTakeBattery;
	[SerializeField] ActiveZone m_zoneTakeNote;
	
	[SerializeField] Sprite m_layerBattery;
	[SerializeField] Sprite m_layerNote;
	LocalizedText[] m_noteText;	
	[SerializeField] Sprite m_layerBackground;
	
	[SerializeField] Button m_buttonClose;
	[SerializeField] Button m_buttonLeft;
	[SerializeField] Button m_buttonRight;
	[SerializeField] int m_pageCount = 5;
	float m_currentPage;
	GameObject m_prefab;
		
	
	public override void Awake()
	{
		base.Awake();
		
		// Taking the battery clears "20_something_in_safe", the key this hint is registered with.
		GlobalHint.RegisterMiniQuestInfo(name, m_buttonRight.name, "20_something_in_safe", true);
		
		PlaySound("20/pickide_journal");
		
		m_layerBattery.Hide();
		m_layerNote.Hide();
		m_noteText = m_layerNote.GetComponentsInChildren<LocalizedText>();
		foreach(LocalizedText t in m_noteText)
		{
			t.Hide();
		}
		m_zoneTakeBattery.Hide();
		m_zoneTakeNote.Hide();
				
		m_buttonClose.onMouseClick = OnCloseClick;
		m_buttonLeft.onMouseClick = OnLeftClick;
		m_buttonRight.onMouseClick = OnRightClick;
		
	}
	
	
	
	public override void Start()
	{
		base.Start();
		
		ShowCurrentPage();
		ValidateButtons();
		
		// A completed task only re-adds "chapter_11" to the journal instead of flying the note.
		AddTriggerTask(m_zoneTakeNote, delegate(Task task) {
			m_zoneTakeNote.Hide();			
			if (!task.complete)
			{
				GameState.Set("20_take_note", true);
				FlyToDiary(m_layerNote, "chapter_11");
			}
			else
				Profiles.current.journal.AddPage("chapter_11");
		}, Cursor.Type.HandAnimated);
		
		// A fresh take stores "20_take_battery", so the page enter and exit actions stop offering
		// the battery.
		AddFindToolTask("17_battery#4", m_layerBattery.gameObject, m_zoneTakeBattery, delegate(Task task) {
			if (!task.complete)
			{
				GameState.Set("20_take_battery", true);
				GameState.Set("20_something_in_safe", false);				
			}
		});
				
	}
	
	/// <summary>
	/// Only buttons still enabled after ValidateButtons are paused for 0.75. An edge-page button
	/// that ValidateButtons disabled is therefore not re-enabled by the timer.
	/// </summary>
	void DisableButtonsForAWhile()
	{
		if (m_buttonLeft.enabled)
		{
			m_buttonLeft.Disable();
			AddTimer(0.75f, delegate(Timer t) {
				m_buttonLeft.Enable();
			});
		}
		
		if (m_buttonRight.enabled)
		{
			m_buttonRight.Disable();
			AddTimer(0.75f, delegate(Timer t) {
				m_buttonRight.Enable();
			});
		}
	}
	
	/// <summary>
	/// The first call loads the page at once. Later calls fade out the old content, which is
	/// destroyed after 0.25, then load and fade in the new page after 0.5.
	/// </summary>
	void ShowCurrentPage()
	{
		m_currentPage = (float)GameState.Get("manuscript_current_page", 1f);
		
		if (m_prefab == null)
		{
			DoPageEnterAction();
			LoadNextPage();
		}
		else
		{	
			FadeOutContent();
			AddTimer(0.5f, delegate(Timer t) {
				DoPageEnterAction();
				LoadNextPage();
				FadeInContent();
			});
		}
		
		
	}
	
	void LoadNextPage()
	{	
		// The float page number is appended as text; for example, 3f gives "manuscript/page_3". A
		// missing resource loads nothing.
		var o = Resources.Load("manuscript/page_" + m_currentPage);
	
		if (o != null)
		{	
			m_prefab = (GameObject)Instantiate(o);
			m_prefab.transform.parent = m_layerBackground.transform;
			m_prefab.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_prefab.transform.localEulerAngles = Vector3.zero;
			TextMesh[] texts = m_prefab.GetComponentsInChildren<TextMesh>();
			foreach(TextMesh text in texts)
			{
				text.renderer.sharedMaterial = text.font.material;				
				text.renderer.material.color = new Color32((byte)0, (byte)0, (byte)0, (byte)255);				
				text.AlignWords(340f);
			}
		}
	}
	
	void FadeInContent()
	{
		if (m_prefab != null)
		{
			Sprite[] sprites = m_prefab.GetComponentsInChildren<Sprite>();
			foreach(Sprite sprite in sprites)
			{
				sprite.ShowAndFadeIn();
			}
			
			GameElement[] elements = m_prefab.GetComponentsInChildren<GameElement>();
			foreach(GameElement element in elements)
			{	
				element.ShowAndFadeIn();					
			}
		}
	}
	
	void FadeOutContent()
	{
		if (m_prefab != null)
		{
			Sprite[] sprites = m_prefab.GetComponentsInChildren<Sprite>();
			foreach(Sprite sprite in sprites)
			{
				sprite.FadeOutAndHide();
			}
			
			GameElement[] elements = m_prefab.GetComponentsInChildren<GameElement>();
			foreach(GameElement element in elements)
			{			
				element.FadeOutAndHide();				
			}
			
			AddTimer(0.25f, delegate(Timer t) {
				Destroy(m_prefab);
			});	
		}
	}
	
	/// <summary>
	/// For example, with m_pageCount 5, page 1 disables left and page 5 disables right.
	/// </summary>
	void ValidateButtons()
	{
		if(m_currentPage == 1)
		{
			m_buttonLeft.Disable();
		}else
		{
			m_buttonLeft.Enable();
		}
		
		if(m_currentPage == m_pageCount)
		{
			m_buttonRight.Disable();
		}else{
			m_buttonRight.Enable();		
		}
	}
	
	/// <summary>
	/// When zoomed in, the view zooms out first and the button ignores the mouse during the 0.25
	/// wait. The exit action runs before the decrement because it checks the page being left;
	/// OnRightClick does the same with an increment.
	/// </summary>
	void OnLeftClick(MouseResponder m)
	{		
		float timer = 0f;
		if (scale.x > 1f)
		{	
			ZoomOut();			
			timer = 0.25f;
			m.ignoreMouse = true;
		}
		
		AddTimer(timer, delegate(Timer tt) {
			m.ignoreMouse = false;
			DoPageExitAction();
			AudioSystem.PlaySound("20/journal_leaf_over");			
			m_currentPage--;		
			GameState.Set("manuscript_current_page", m_currentPage);
			ValidateButtons();
			ShowCurrentPage();
			DisableButtonsForAWhile();
		});		
	}
	
	void OnRightClick(MouseResponder m)
	{		
		float timer = 0f;
		if (scale.x > 1f)
		{	
			ZoomOut();			
			timer = 0.25f;
			m.ignoreMouse = true;
		}
		
		AddTimer(timer, delegate(Timer tt) {
			m.ignoreMouse = false;
			DoPageExitAction();
			AudioSystem.PlaySound("20/journal_leaf_over");			
			m_currentPage++;
			GameState.Set("manuscript_current_page", m_currentPage);
			ValidateButtons();
			ShowCurrentPage();
			DisableButtonsForAWhile();
		});
		
	}
	
	void OnCloseClick(MouseResponder m)
	{
		App.LoadLevel("20_corridor");
	}
	
	/// <summary>
	/// The note and battery appear only on the tools page, and only while their take flags are
	/// missing.
	/// </summary>
	void DoPageEnterAction()
	{
		if (m_currentPage == PageForTools)
		{
			if (!GameState.Has("20_take_note"))
			{
				m_zoneTakeNote.Show();
				m_layerNote.ShowAndFadeIn();
				foreach(LocalizedText t in m_noteText)
				{
					t.ShowAndFadeIn();
				}
			}
		
			if (!GameState.Has("20_take_battery"))
			{
				m_zoneTakeBattery.Show();			
				m_layerBattery.ShowAndFadeIn();
				m_layerBattery.gameObject.layer = LayerMask.NameToLayer("Default");
			}
		}
	}
	
	void DoPageExitAction()
	{
		if (m_currentPage == PageForTools)
		{
			if (!GameState.Has("20_take_note"))
			{
				m_zoneTakeNote.Hide();
				m_layerNote.FadeOutAndHide();
			
				foreach(LocalizedText t in m_noteText)
				{
					t.FadeOutAndHide();
				}
			}
		
			if (!GameState.Has("20_take_battery"))
			{
				m_zoneTakeBattery.Hide();
				m_layerBattery.FadeOutAndHide();
			}
		}
	}

}

/*
 * Shows xpromo UIs from Unity, each held as an integer handle where 0 means none. Start creates
 * the landing page. Each OnGUI posts one notification when that page first reports Maximized and
 * another when it is later Hidden, then destroys it. OnGUI and Update both route rendering and
 * pointer input to one active UI, picked by priority.
 */
using UnityEngine;

public class XpromoGUI : MonoBehaviour
{
	/// <summary>
	/// Render skips a UI that is disabled or has no handle.
	/// </summary>
	private class XPromoUI
	{
		public XPromoUI()
		{
		}
		
		private int m_ui = 0;
		public int ui
		{
			get { return m_ui; }
			set { m_ui = value; }
		}
		
		private bool m_enabled = true;
		
		public void Enable()
		{
			m_enabled = true;
		}
		
		public void Disable()
		{
			m_enabled = false;
		}
		
		public bool IsEnabled()
		{
			return m_enabled;
		}
		
		public void Render()
		{
			if((m_enabled) && (m_ui != 0))
			{
				xpromo.RenderUI(m_ui);
			}
		}
		
		protected void Destroy()
		{
			xpromo.DestroyUI(m_ui);
			// Resetting to 0 takes this UI out of GetActiveUI and lets ShowMoreGames create a
			// fresh one.
			m_ui = 0;
		}
		
		public static void Destroy(XPromoUI ui)
		{
			ui.Destroy();
		}
	}
		
	/// <summary>
	/// Static, so every XpromoGUI instance shares these wrappers.
	/// </summary>
	static private XPromoUI m_moreGamesUI = new XPromoUI();
	static private XPromoUI m_landingPage = new XPromoUI();
	static private XPromoUI m_upsellScreen = new XPromoUI();
		
	void Start()
	{
		Debug.Log("begin init");
		Debug.Log("prepare to create pageUI");
		m_landingPage.ui = xpromo.CreateLandingPageUI();
		Debug.Log("landing page was created");
	}
	
	static public void ShowMoreGames()
	{
		// Created only on the first call, or after a destroy; later calls reuse the handle.
		if(m_moreGamesUI.ui == 0)
		{
			m_moreGamesUI.ui = xpromo.CreateMoreGamesUI();
		}
		
		m_moreGamesUI.Enable();
	}
	
	static public void HideMoreGames()
	{
		m_moreGamesUI.Disable();
	}
	
	static public void DestroyMoreGames()
	{
		XPromoUI.Destroy(m_moreGamesUI);
	}
	
	private bool m_WasLandingPageOpened = false;
	private bool m_wasLoadingPageNotificationSent = false;
	
	void OnGUI()
	{
		if(m_landingPage.ui != 0)
		{		
			// Runs on the frame after the page is first seen Maximized, and only once.
			if( (m_WasLandingPageOpened == true) && (m_wasLoadingPageNotificationSent == false) )
			{
				NotificationCenter.Post("wasLoadingPageLoaded", this, null);
				m_wasLoadingPageNotificationSent = true;
			}
			
			if(m_WasLandingPageOpened == false) 
			{
				m_WasLandingPageOpened = (xpromo.GetUIState(m_landingPage.ui) == xpromo.STATE.Maximized);
			}
			else if((xpromo.GetUIState(m_landingPage.ui) == xpromo.STATE.Hidden))
			{
				// Destroying zeroes the handle, so this block and the closed notification do not
				// run again.
				XPromoUI.Destroy(m_landingPage);
				
				NotificationCenter.Post("wasLoadingPageClosed", this, null);
			}
		}
				
		XPromoUI uiToShow = GetActiveUI();
		if(uiToShow.ui != 0)
		{
			uiToShow.Render();
		}
	}
	
	private XPromoUI GetActiveUI()
	{
		// Priority is upsell, then landing page, then more games; the result may still hold handle
		// 0.
		XPromoUI uiToShow = m_upsellScreen;
		if(uiToShow.ui == 0)
		{
			uiToShow = m_landingPage;
		}
		if(uiToShow.ui == 0)
		{
			uiToShow = m_moreGamesUI;
		}
		
		return uiToShow;
	}
	
	void Update()
	{
		XPromoUI uiToShow = GetActiveUI();
		if(uiToShow.ui == 0)
		{
			return;
		}
		
		xpromo.OnPointerMoved(uiToShow.ui, (int)Input.mousePosition.x, (int)Input.mousePosition.y);
		
		if(Input.GetMouseButtonDown(0))
		{
			xpromo.OnPointerPressed(uiToShow.ui, (int)Input.mousePosition.x, (int)Input.mousePosition.y);
		}
		if(Input.GetMouseButtonUp(0))
		{
			xpromo.OnPointerReleased(uiToShow.ui, (int)Input.mousePosition.x, (int)Input.mousePosition.y);
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		if(pause == true)
		{
			// Pause suspends xpromo, and resuming calls Resume.
			xpromo.Suspend();
		}
		else
		{
			xpromo.Resume();
		}
	}
}

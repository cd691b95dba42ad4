/*
 * A zoom scene where the player takes the diary and then a fuse. Taking the diary hides its zone,
 * reveals the fuse zone and adds journal pages. On the live path it also flies the diary to the
 * panel and advances the tutorial. The fuse task swaps journal goals once all three fuses are
 * held. Tutorial code runs only while GameState reports tutorial_closed as false.
 */
using UnityEngine;

public class Scene_01_zoom_table : ZoomScene
{
#pragma warning disable 0649
	[SerializeField] private ActiveZone  m_zoneTakeFuse;
	[SerializeField] private ActiveZone m_zoneTakeDiary;
	[SerializeField] private Sprite m_layerFuse;
	[SerializeField] private Sprite m_layerDiary;
#pragma warning restore 0649
	
	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick("tip_photo", new string[]{"01_zoom_photo"});
		ShowTipOnClick("tip_flower", new string[]{"01_zoom_flower"});
		// The fuse cannot be taken until the diary trigger shows this zone.
		m_zoneTakeFuse.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTutorial();

		AddTriggerTask(m_zoneTakeDiary, task => 
		{
			m_zoneTakeDiary.Hide();
			m_zoneTakeFuse.Show();		
			Profiles.current.journal.AddPage("chapter_14");
			Profiles.current.journal.AddPage("chapter_01");
			if (!task.complete)
			{	
				GameState.Set("01_take_diary", true);
				PlaySound("common/fly_journal");
				AfterTakeDiary();
			
				ToolFoundScreen.FlyToPanel(m_layerDiary, 1.5F, new Vector3(0, 0, -4750f), tfs =>
				{
					IngamePanel.instance.ActivateDiary();
				});
				m_layerDiary.z = -999f;
			}
			else
			{
				// When the diary task is already complete, the diary layer is destroyed instead of
				// flown. The live path keeps the layer for the fly animation.
				Destroy(m_layerDiary.gameObject);
				m_layerDiary = null;
			}
		});
		
		AddFindToolTask("01_fuse_yellow", m_layerFuse.gameObject, m_zoneTakeFuse, task =>
		{
			// The goal swap waits until all three fuses are held, so it does not matter in which
			// order or in which scene they were found.
			if (Tools.Have("01_fuse_yellow") && Tools.Have("02_fuse_blue") && Tools.Have("02_fuse_red"))
			{
				Profiles.current.journal.GoalsAdd("goals_001_replace_fuses");	
				Profiles.current.journal.GoalsRemove("goals_001_find_fuses");	
			}
			
			if (!task.complete)
			{
				// DisableAt runs only on a live pickup.
				DisableAt(1.5f);
			}
		});
	}
	
	private void AddTutorial()
	{	
		if(!(bool)GameState.Get("tutorial_closed", true))
		{
			Tutorial.CreateTutorial(this);
			PrepareInfoForTutorial();
			// If the diary was already taken and the tutorial is at step 12, the mouse is blocked
			// on the hint and return buttons and that step is shown again. At step 13 the diary
			// screen loads after 0.05 s.
			if(GameState.Has("01_take_diary") && Tutorial.GetCurrentStep() == 12)
			{
				IngamePanel.SetHintButtonIgnoreMouse(true);
				IngamePanel.SetReturnButtonIgnoreMouse(true);
				Tutorial.ShowCurrentStep();
			}
			
			if(Tutorial.GetCurrentStep() == 13)
			{
				AddTimer(0.05f, t =>
				{
					App.LoadScreen("diary_screen");
				});
			}
		}
	}
	
	private void AfterTakeDiary()
	{
		if(!(bool)GameState.Get("tutorial_closed", true))
		{
			Tutorial.ShowInputBlocker();
			IngamePanel.SetHintButtonIgnoreMouse(true);
			IngamePanel.SetReturnButtonIgnoreMouse(true);
			AddTimer(1.5f, t =>
			{
				if (Tutorial.GetCurrentStep() == 12)
				{
					Tutorial.ShowCurrentStep();
				}

				// At step 7, step 11 is marked done before the current step is shown.
				if (Tutorial.GetCurrentStep() == 7)
				{		
					Tutorial.CurrentStepDone(11);
					Tutorial.ShowCurrentStep();
				}
				
			});
		}
	}
	
	private void PrepareInfoForTutorial()
	{
		Tutorial.AddTutorialStep(12, "01_diary", "01_diary_click", new Vector2(281, 365), new Vector2(149, 173), 225, null);
	}
	
	/// <summary>
	/// The tutorial fades in or out as this scene becomes or stops being the top scene, and only
	/// while the tutorial is open.
	/// </summary>
	public override void OnBecameTop()
	{
		if(!(bool)GameState.Get("tutorial_closed", true))
		{
			Tutorial.CreateTutorial(this);
			if(GameState.Has("01_take_diary") && Tutorial.GetCurrentStep() == 12)
			{
				Tutorial.FadeInTutorial();
			}
		}
		base.OnBecameTop();
	}
	
	public override void OnResignTop()
	{
		if(!(bool)GameState.Get("tutorial_closed", true))
		{
			Tutorial.FadeOutTutorial();
		}
		base.OnResignTop();
	}
}

/*
 * Zooms in on Benny, whose eye follows the mouse. Start loops idle sounds until Benny is clicked
 * and shows a tip on the first visit. Feeding him 03_butterfly plays an eating animation and then
 * reveals an electric cap. Taking the cap marks the zoom complete and closes it. The field
 * m_bennyClicked is shared by the click handler and the idle sound loop.
 */
using UnityEngine;
using TI;

public class Scene_05_zoom_benny : ZoomScene
{
	[SerializeField] private Sprite m_layerElectricCap = null;
	[SerializeField] private Sprite m_layerEye = null;

	[SerializeField] private CompositionSequence m_animationApplyButterfly = null;
	[SerializeField] private CompositionSequence m_animationBennyIdle = null;
	[SerializeField] private CompositionSequence m_animationBennyClickFirst = null;
	[SerializeField] private CompositionSequence m_animationBennyClickSecond = null;

	[SerializeField] private ActiveZone m_zoneTakeElectricCap = null;
	[SerializeField] private ActiveZone m_zoneApplyButterfly = null;

	/// <summary>
	/// Set by the first click made without a tool. It limits the animation swap to one time and
	/// ends the idle sound loop.
	/// </summary>
	private bool m_bennyClicked = false;
	private Vector2 m_eyesBase = Vector2.zero;
   	private Vector2 m_eyesTarget = Vector2.zero;

	override public void Awake ()
	{
		base.Awake ();
		
		m_zoneApplyButterfly.onMouseClick += OnBennyClick;
		
		m_zoneTakeElectricCap.Hide();
		m_layerElectricCap.Hide();
		
		m_animationApplyButterfly.Stop ();
		m_animationApplyButterfly.Hide ();

		m_animationBennyClickFirst.Stop ();
		m_animationBennyClickFirst.Hide ();

		m_animationBennyClickSecond.Stop ();
		m_animationBennyClickSecond.Hide ();

		// Captured as the eye's rest position. DoUpdate eases the eye toward this point plus a
		// clamped fortieth of the mouse offset.
		m_eyesBase = m_layerEye.pos;
	}
	
	override public void Start ()
	{
		base.Start ();
		
		// инициализация, если до точки с бендежником
		if (!GameState.Has("05_benny_get_out"))
		{   
			benny_idle();
		}
		
		// показать тип, если при первом посещении
		if (!GameState.Has("05_benny_first"))
		{
			ShowTip ("05_benny");
			GameState.Set ("05_benny_first", true);
		}
		
		// подсказка по нажатию на бабочку
		ShowTipOnClick (m_zoneApplyButterfly, "05_zoom_benny1", "05_zoom_benny2", "05_zoom_benny4");
		
		// If the task is not yet complete, it sets 05_benny_get_out, switches sounds to eating,
		// and shows the cap only after the eating animation ends. Otherwise the cap and its zone
		// appear at once.
		AddApplyToolTask("03_butterfly", m_zoneApplyButterfly, delegate(Task task) 
		{
			m_zoneApplyButterfly.Hide();
			m_animationBennyIdle.Stop();
			m_animationBennyIdle.Hide();
			
			m_animationBennyClickFirst.Stop();
			m_animationBennyClickFirst.Hide();
			
			m_animationBennyClickSecond.Stop();
			m_animationBennyClickSecond.Hide();

			if (!task.complete)
			{

				GameState.Set ("05_benny_get_out", true);
				ShowTip("05_zoom_benny_ate");

				StopSound("05/benny_click");
				StopSound("05/benny_click_idle");
				StopSound("05/benny_idle");
				PlaySound("05/benny_eat");
				
				m_animationApplyButterfly.Show();
				m_animationApplyButterfly.Play();
				m_animationApplyButterfly.onFinish = delegate(CompositionSequence a) 
				{
					m_animationApplyButterfly.Hide();

					m_layerElectricCap.Show();
					m_zoneTakeElectricCap.Show();
				};
			}
			else
			{
				m_layerElectricCap.Show();				
				m_zoneTakeElectricCap.Show();
			}
		});
		
		AddFindToolTask("06_electric_caps#2", m_layerElectricCap.gameObject, m_zoneTakeElectricCap, delegate(Task task) 
		{
			if (!task.complete)
			{
				// Marks the zoom done, which the street scene uses to hide Benny's zone and cap,
				// then disables the zoom after 1.5 seconds.
				GameState.Set("05_zoom_benny_complete", true);
				DisableAt(1.5f);
			}
		});
		
		RecalcTasksFlag ();
	}

	override public void DoUpdate(float timeDelta)
	{
		base.DoUpdate (timeDelta);

		Vector2 currentDiff = ((Vector2) Input.mousePosition - m_eyesBase) / 40f;
		currentDiff.x = Mathf.Clamp(currentDiff.x, -30, 30);
		currentDiff.y = Mathf.Clamp(currentDiff.y, -30, 30);

		m_eyesTarget = m_eyesBase + currentDiff;

		if(m_layerEye.pos != m_eyesTarget)
		{
		    m_layerEye.pos = Vector2.Lerp(m_layerEye.pos, m_eyesTarget, timeDelta * 2);
		}
	}

	#region private методы

	/// <summary>
	/// Acts only when no inventory tool is active. Each click plays the click sound, which then
	/// loops its idle variant. The first click also swaps the idle animation for the first click
	/// animation, and that leads into the second one unless Benny has got out.
	/// </summary>
	private void OnBennyClick(MouseResponder m)
	{
		if(GenericPanel<InventoryPanel>.instance.activeTool == null)
		{	
			PlaySound("05/benny_click", false).onFinish = delegate(AudioItem AudioItem) 
			{
				PlaySound("05/benny_click_idle", true);
			};
	
			if(!m_bennyClicked)
			{
				m_animationBennyIdle.Stop();
				m_animationBennyIdle.Hide();
				
				m_animationBennyClickFirst.Show();
				m_animationBennyClickFirst.Play();
				m_animationBennyClickFirst.onFinish = delegate(CompositionSequence a) 
				{
					m_animationBennyClickFirst.Hide();
					
					if(!GameState.Has("05_benny_get_out"))
					{
						m_animationBennyClickSecond.Show();
						m_animationBennyClickSecond.Play();
					}
				};   
					
				m_bennyClicked = true;
			}
		}
	}
	
	/// <summary>
	/// Alternates with benny_idle2 through sound-finish callbacks. The chain ends at the first call
	/// after m_bennyClicked becomes true, and that call stops both idle sounds.
	/// </summary>
	private void benny_idle()
	{
		if(!m_bennyClicked)
		{
			PlaySound ("05/benny_idle", false).onFinish = delegate(AudioItem AudioItem) 
			{
				benny_idle2();
			};
		}
		else
		{
			StopSound ("05/benny_idle");
			StopSound ("05/benny_idle2");
		}
		
	}
	
	private void benny_idle2()
	{
		PlaySound ("05/benny_idle2", false).onFinish = delegate(AudioItem AudioItem1) 
		{
			benny_idle();
		};
	}
	#endregion
}

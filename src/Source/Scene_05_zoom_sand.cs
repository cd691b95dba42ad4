/*
 * Sifts the sand to find a medal. Applying 04_sieve plays a sieve animation, swaps it for a
 * medal-finding animation and then makes the medal clickable. Three find tasks for the medal, an
 * electric cap and a scoop net are grouped into the composite task 05_zoom_sand_complete, which
 * closes the zoom.
 */
using UnityEngine;
using TI;

public class Scene_05_zoom_sand : ZoomScene
{
	[SerializeField] private Sprite m_layerMedal = null;
	[SerializeField] private Sprite m_layerElectricCap = null;
	[SerializeField] private Sprite m_layerScoopNet = null;
	
	// tools
	[SerializeField] private ActiveZone m_zoneApplySieve = null;
	
	// task click objects
	[SerializeField] private ActiveZone m_zoneTakeMedal = null;
	[SerializeField] private ActiveZone m_zoneTakeElectricCap = null;
	[SerializeField] private ActiveZone m_zoneTakeScoopNet = null;

	[SerializeField] private CompositionSequence m_animationApplySieve = null;
	[SerializeField] private CompositionSequence m_animationFindMedal = null;
	
	override public void Awake ()
	{
		base.Awake ();
		
		ShowTipOnClick (m_zoneApplySieve, "05_apply_sieve");
		
		m_zoneTakeMedal.Hide ();

		m_animationApplySieve.Stop ();
		m_animationApplySieve.Hide ();

		m_animationFindMedal.Stop ();
		m_animationFindMedal.Hide ();
	}

	override public void Start ()
	{
		base.Start ();
		
		AddApplyToolTask("04_sieve", m_zoneApplySieve, delegate(Task task) 
		{
			m_zoneApplySieve.Hide();
			
			if (!task.complete)
			{
				m_animationApplySieve.Show();
				m_animationApplySieve.Play();
				
	  			PlaySound ("05/zoom_sand");

				// Both timers start together. The medal animation replaces the sieve animation at
				// 2.5 seconds, and the medal becomes clickable 2.5 seconds later, at 5.
				AddTimer (2.5f, delegate(Timer t)
				{		
					m_animationApplySieve.Hide();	
					
					m_animationFindMedal.Show();
					m_animationFindMedal.Play();
				});
				
				AddTimer (5, delegate(Timer t) 
				{
					m_zoneTakeMedal.Show ();
				});
			}
			else
			{
				// If the sieve was already applied, this jumps to the state the timers would
				// reach: the medal animation shown through Rewind and the medal zone clickable.
				m_animationApplySieve.Hide();	
				m_animationFindMedal.Show();
				m_animationFindMedal.Rewind(true);
				m_zoneTakeMedal.Show ();
			}
		});
		
		Task completeTask = MakeCompositeTask ("05_zoom_sand_complete", new Task[] {
			AddFindToolTask("03_medals#4", m_layerMedal.gameObject, m_zoneTakeMedal, delegate(Task task) 
			{
				if (!task.complete)
				{
					// Hides the medal animation 1.5 seconds after the medal is taken. If the task
					// is already complete, it is hidden at once.
					AddTimer (1.5f, delegate(Timer t) 
					{	
						m_animationFindMedal.Hide();
					});
				}
				else
				{
					m_animationFindMedal.Hide();
				}
			}),
	
			AddFindToolTask("06_electric_caps#3", m_layerElectricCap.gameObject, m_zoneTakeElectricCap, delegate(Task task) 
			{
				if (!task.complete)
				{
				
				}
			}),
	
			AddFindToolTask("05_scoop_net", m_layerScoopNet.gameObject, m_zoneTakeScoopNet, delegate(Task task) 
			{
				if (!task.complete)
				{

				}
			})
		});	
		
		// Completing the composite task built from the three find tasks disables the zoom after
		// 1.5 seconds.
		completeTask.onComplete = delegate(Task a) 
		{
			DisableAt(1.5f);
		};

		RecalcTasksFlag ();
	}
}

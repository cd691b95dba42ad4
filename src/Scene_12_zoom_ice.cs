/*
 * Runs the ice zoom. Applying the "11_strip" tool plays the ribbon animation and then reveals the
 * steel zone, and clicking that zone sets "12_zoom_ice_complete", plays the chisel animation and
 * disables the zoom when it ends. In each task callback the !task.complete branch plays the sounds
 * and sets the flags, while the other branch only sets the final visuals.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene 12.
/// </summary>
public class Scene_12_zoom_ice : ZoomScene
{
	[SerializeField] ActiveZone m_zoneApplyStrip = null;
	[SerializeField] ActiveZone m_zoneTakeSteel = null;
	[SerializeField] CompositionSequence m_animationApplyRibbon = null;
	[SerializeField] CompositionSequence m_animationTakeSteel   = null;

	public override void Awake()
	{
		base.Awake ();
		
		ShowTipOnClick(m_zoneApplyStrip, new string[]{"12_click_on_steel_1", "12_click_on_steel_2", "12_click_on_steel_3"});
		
		// The steel zone stays hidden until the ribbon animation finishes or an already-completed
		// strip task restores it.
		m_zoneTakeSteel.Hide();
		m_animationApplyRibbon.Stop();
		m_animationApplyRibbon.Hide();
		m_animationTakeSteel.Stop();

	}

	public override void Start()
	{
		base.Start ();
		
		AddApplyToolTask( "11_strip", m_zoneApplyStrip, delegate(Task task)
		{
			m_zoneApplyStrip.Hide();
			
			if ( !task.complete )
			{
				PlaySound("12/zoom_ice_push_strip",false);
				GameState.Set("12_show_strip", true);
				m_animationApplyRibbon.Show();
				m_animationApplyRibbon.Play();
				m_animationApplyRibbon.onFinish = delegate(CompositionSequence a)
				{
					m_zoneTakeSteel.Show();
				};
			} 
			else 
			{
				// The already-completed path shows the ribbon without sound and reveals the steel
				// zone at once instead of waiting for an animation.
				m_animationApplyRibbon.Show();
				m_animationApplyRibbon.Rewind(true);
				m_zoneTakeSteel.Show();
			}
		},false);

	AddTriggerTask( m_zoneTakeSteel, delegate (Task task)
	{
		m_zoneTakeSteel.Hide();
		m_animationApplyRibbon.Hide();
		
		if ( !task.complete ) 
		{
			GameState.Set("12_zoom_ice_complete",true);
			PlaySound("12/zoom_ice_pulling_out_chisel",false);
			m_animationTakeSteel.Play();
			// The zoom is disabled after the chisel animation's full duration, so the animation is
			// seen to its end.
			DisableAt(m_animationTakeSteel.duration);
		} 
		else 
		{
			Disable();
		}
	},Cursor.Type.HandAnimated);
		
		RecalcTasksFlag();
	}

}

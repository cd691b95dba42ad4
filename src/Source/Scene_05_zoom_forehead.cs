/*
 * Applying 23_clown_part hides its zone. If the task is not yet complete, it sets
 * 05_apply_clown_part, which the street scene reads to open the mouth, then plays the sound and
 * animation and disables the zoom when the animation ends. Otherwise it disables the zoom at once.
 */
using UnityEngine;
using TI;

public class Scene_05_zoom_forehead : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyClownPart = null;
	[SerializeField] private CompositionSequence m_animationApplyClownPart = null;
	
	override public void Awake ()
	{
		base.Awake ();
	
		ShowTipOnClick (m_zoneApplyClownPart, "05_head_1", "05_head_2", "05_head_3");
		m_animationApplyClownPart.StopAndHide ();
	}
	
	override public void Start ()
	{
		base.Start ();
		
		AddApplyToolTask ("23_clown_part", m_zoneApplyClownPart, delegate(Task task) 
		{
			m_zoneApplyClownPart.Hide();
			
			if (!task.complete)
			{
				GameState.Set ("05_apply_clown_part", true);
				
				PlaySound("05/forehead_close");
				
				m_animationApplyClownPart.ShowAndPlay();
				m_animationApplyClownPart.onFinish = delegate(CompositionSequence a) 
				{
					Disable();
				};
			}
			else
			{
				Disable();
			}
		});
	}
}

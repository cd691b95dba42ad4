/*
 * Applying 27_wire sets 28_wire_applied, which Scene_28_game_machines reads to show the wire and
 * switch on the monitor. It then plays the wire animation and disables the zoom when that
 * finishes. An already complete task disables at once.
 */
using UnityEngine;

public class Scene_28_zoom_plug : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyWire = null;
	[SerializeField] private CompositionSequence m_animationApplyWire = null;
	
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyWire, "28_zoom_plug");
		
		m_animationApplyWire.StopAndHide();
	}
	
	public override void Start()
	{
		base.Start();
		
		AddApplyToolTask("27_wire", m_zoneApplyWire, delegate(Task task)
		{
			m_zoneApplyWire.Hide();
			
			if (!task.complete)
			{
				GameState.Set("28_wire_applied", true);
				
				PlaySound("28/zoom_plug");
				m_animationApplyWire.ShowAndPlay();
				
				m_animationApplyWire.onFinish = delegate(CompositionSequence a)
				{
					Disable();
				};
			}
			else
			{
				Disable();
			}
		}, false);
	}
}

/*
 * Applying the "17_iron_flag" tool to the gap sets "18_window_opened", plays the opening animation
 * and then disables this zoom. If the task is already complete, the zoom is disabled at once. The
 * window scene reads the flag when this zoom closes.
 */
using UnityEngine;

public class Scene_18_zoom_chink : ZoomScene
{
	[SerializeField] ActiveZone				m_zoneApplyIronFlag;
	[SerializeField] CompositionSequence	m_animationOpeningWindow;

	public override void Awake ()
	{
		base.Awake ();

		ShowTipOnClick(m_zoneApplyIronFlag, "18_chink_click");

		m_animationOpeningWindow.Stop();
	}
	
	public override void Start ()
	{
		base.Start ();
	
		AddApplyToolTask("17_iron_flag", m_zoneApplyIronFlag, (task) =>
		{
			m_zoneApplyIronFlag.Hide();

			if(!task.complete)
			{
				PlaySound("18/zoom_chink", false);

				GameState.Set("18_window_opened", true);

				m_animationOpeningWindow.Play();
				m_animationOpeningWindow.onFinish = (a) =>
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

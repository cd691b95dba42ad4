/*
 * Lets the blue powder be poured into its funnel. Applying 34_powder_blue fades the powder in. The
 * first time, it also sets 34_blue_powder_applied and closes the zoom one second later.
 */
using UnityEngine;

public class Scene_34_zoom_funnel_blue : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyPowderBlue;
	[SerializeField] private Sprite m_layerPowderBlue;
	
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyPowderBlue, "34_no_blue_powder");

		m_layerPowderBlue.Hide();
	}
	
	public override void Start()
	{
		base.Start();
	
		AddApplyToolTask("34_powder_blue", m_zoneApplyPowderBlue, task => {
			
			m_zoneApplyPowderBlue.Hide();
			m_layerPowderBlue.ShowAndFadeIn();

			if (!task.complete)
			{
				PlaySound("34/mg/powder");

				GameState.Set("34_blue_powder_applied", true);
				// The one-second delay leaves time for the powder's fade-in to be seen before the
				// zoom closes.
				DisableAt(1f);
			}
			else
			{
				Disable();
			}

		}, false);
	}
}

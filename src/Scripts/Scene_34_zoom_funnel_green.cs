/*
 * Lets the green powder be poured into its funnel using the 30_leaves tool. Applying it fades the
 * powder in. The first time, it also sets 34_green_powder_applied and closes the zoom one second
 * later.
 */
using UnityEngine;

public class Scene_34_zoom_funnel_green : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyPowderGreen;
	[SerializeField] private Sprite m_layerPowderGreen;
	
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyPowderGreen, "34_no_leaves");

		m_layerPowderGreen.Hide();
	}

	public override void Start()
	{
		base.Start();
	
		AddApplyToolTask("30_leaves", m_zoneApplyPowderGreen, task => {
			
			m_zoneApplyPowderGreen.Hide();
			m_layerPowderGreen.ShowAndFadeIn();

			if (!task.complete)
			{
				PlaySound("34/mg/powder");

				GameState.Set("34_green_powder_applied", true);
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

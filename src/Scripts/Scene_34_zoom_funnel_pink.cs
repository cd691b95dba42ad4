/*
 * Lets the pink powder be poured into its funnel. Applying 34_powder_pink fades the powder in. The
 * first time, it also sets 34_pink_powder_applied and closes the zoom one second later.
 */
using UnityEngine;

public class Scene_34_zoom_funnel_pink : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyPowderPink;
	[SerializeField] private Sprite m_layerPowderPink;
	
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyPowderPink, "34_no_pink_powder");

		m_layerPowderPink.Hide();
	}
	
	public override void Start()
	{
		base.Start();
	
		AddApplyToolTask("34_powder_pink", m_zoneApplyPowderPink, task => {
			
			m_zoneApplyPowderPink.Hide();
			m_layerPowderPink.ShowAndFadeIn();

			if (!task.complete)
			{
				PlaySound("34/mg/powder");

				GameState.Set("34_pink_powder_applied", true);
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

/*
 * Runs the burner close-up. Applying the 30_wick tool shows the wick and opens the flintstone
 * zone; applying 33_flintstone then closes the zoom. The first pass through each step records
 * 34_wick_applied and 34_flintstone_applied.
 */
using UnityEngine;

public class Scene_34_zoom_burner : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyWick;
	[SerializeField] private ActiveZone m_zoneApplyFlintstone;
	
	[SerializeField] private Sprite m_layerWick;
	
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyWick, "34_no_wick");
		ShowTipOnClick(m_zoneApplyFlintstone, "34_no_fire");

		m_zoneApplyFlintstone.Hide();

		m_layerWick.Hide();
	}
	
	public override void Start()
	{
		base.Start();
	
		AddApplyToolTask("30_wick", m_zoneApplyWick, task => {
			
			m_zoneApplyWick.Hide();
			m_zoneApplyFlintstone.Show();

			// The wick is faded in on both branches, so it is visible again when the task is
			// already complete.
			m_layerWick.ShowAndFadeIn();

			if (!task.complete)
			{
				PlaySound("34/mg/insert_wick");
				GameState.Set("34_wick_applied", true);
			}

		}, false);

		AddApplyToolTask("33_flintstone", m_zoneApplyFlintstone, task => {
			
			m_zoneApplyFlintstone.Hide();

			// Both branches disable the zoom; only the first one records the flag.
			if (!task.complete)
			{
				GameState.Set("34_flintstone_applied", true);
				Disable();
			}
			else
			{
				Disable();
			}

		}, false);
	}
}

/*
 * Runs a lantern close-up. Clicking it swaps the handle layer for the open lantern, mask and wick
 * on both fresh and completed runs, while the sound and the 30_lantern_opened flag happen only the
 * first time; the square reads that flag to show its own open lantern.
 */
using UnityEngine;

public class Scene_30_zoom_lantern : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneOpenLantern = null;
	[SerializeField] private ActiveZone m_zoneTakeWick = null;
	[SerializeField] private Sprite m_layerHandle = null;
	[SerializeField] private Sprite m_layerLanternOpen = null;
	[SerializeField] private Sprite m_layerMask = null;
	[SerializeField] private Sprite m_layerWick = null;

	public override void Awake()
	{
		base.Awake();
		m_zoneTakeWick.Hide();
		m_layerLanternOpen.Hide();
		m_layerMask.Hide();
		m_layerWick.Hide();
	}

	public override void Start()
	{
		base.Start();
		AddTriggerTask(m_zoneOpenLantern,
			(task) =>
			{
				m_zoneOpenLantern.Hide();
				m_zoneTakeWick.Show();
				m_layerHandle.Hide();
				m_layerLanternOpen.Show();
				m_layerMask.Show();
				m_layerWick.Show();
				if (!task.complete)
				{
					PlaySound("30/open_lantern", false);
					GameState.Set("30_lantern_opened", true);
				}
			},
			Cursor.Type.HandAnimated
		);
		AddFindToolTask("30_wick", m_layerWick.gameObject, m_zoneTakeWick,
			(task) =>
			{
				// A completed wick task leaves the zoom open; only a fresh pickup disables it
				// after 1.5 seconds.
				if (!task.complete)
					DisableAt(1.5f);
			}
		);
	}
}

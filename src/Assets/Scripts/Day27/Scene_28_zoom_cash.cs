/*
 * Zoom on the open cash drawer. Its steps are chained: the handle swaps the closed and open layers
 * and reveals the dollar, the dollar reveals the gold coin, and the gold coin disables the zoom.
 * The disable comes after 1.5 s on a fresh pickup and at once otherwise. The reveals run outside
 * the complete checks, so an already completed chain ends at the same layout.
 */
using UnityEngine;

public class Scene_28_zoom_cash : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneOpenHandle   = null;
	[SerializeField] private ActiveZone m_zoneTakeCoinGold = null;
	[SerializeField] private ActiveZone m_zoneTakeDollar   = null;
	[SerializeField] private Sprite     m_layerHandleClosed    = null;
	[SerializeField] private Sprite     m_layerHandleOpened    = null;
	[SerializeField] private Sprite     m_layerCoinGold        = null;
	[SerializeField] private Sprite     m_layerDollar          = null;
	
	public override void Awake()
	{
		base.Awake();

		m_layerHandleOpened.Hide();
		m_zoneTakeDollar.Hide();
		m_zoneTakeCoinGold.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneOpenHandle, delegate(Task task)
		{
			m_zoneOpenHandle.Hide();
			m_zoneTakeDollar.Show();
			m_layerHandleClosed.Hide();
			m_layerHandleOpened.Show();

			if (!task.complete)
			{
			}
		}, Cursor.Type.HandAnimated);

		AddFindToolTask("28_dollar", m_layerDollar.gameObject, m_zoneTakeDollar, delegate(Task task)
		{
			m_zoneTakeCoinGold.Show();
			
			if (!task.complete)
			{
			}
		});

		AddFindToolTask("28_gold_coin", m_layerCoinGold.gameObject, m_zoneTakeCoinGold, delegate(Task task)
		{
			if (!task.complete)
			{
				DisableAt(1.5f);
			}
			else
			{
				Disable();
			}
		});
	}
}

/*
 * Tears a poster in three clicks, each trigger task hiding its own zone and revealing the next,
 * until the ring and its take zone are exposed. Only the first break zone is visible after Awake.
 * The third tear writes 06_poster_broken, and a find-tool task on the ring layer then offers
 * 06_ring#1.
 */
using System;

public class Scene_06_zoom_poster : ZoomScene
{
	[UnityEngine.SerializeField] private Sprite m_layerRing;
	[UnityEngine.SerializeField] private Sprite m_layerRingPiece;
	[UnityEngine.SerializeField] private Sprite m_layerHole1;
	[UnityEngine.SerializeField] private Sprite m_layerHole2;
	[UnityEngine.SerializeField] private Sprite m_layerHole3;
	[UnityEngine.SerializeField] private ActiveZone m_zoneTakeRing;
	[UnityEngine.SerializeField] private ActiveZone m_zoneBreakPoster1;
	[UnityEngine.SerializeField] private ActiveZone m_zoneBreakPoster2;
	[UnityEngine.SerializeField] private ActiveZone m_zoneBreakPoster3;
	[UnityEngine.SerializeField] private ActiveZone m_zoneTip;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneTip, "06_poster");
		// Hiding zones 2 and 3 here makes the tears run strictly in order 1, 2, 3.
		m_zoneTakeRing.Hide();
		m_zoneBreakPoster2.Hide();
		m_zoneBreakPoster3.Hide();
		m_layerRing.Hide();
		m_layerRingPiece.Hide();
		m_layerHole1.Hide();
		m_layerHole2.Hide();
		m_layerHole3.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneBreakPoster1, task =>
		{
			m_zoneBreakPoster1.Hide();
			m_zoneBreakPoster2.Show();
			// The hole layer is passed to ShowItemForTask with the task, so the same call covers
			// both the fresh and the completed case.
			ShowItemForTask(m_layerHole1, task);

			if (!task.complete)
			{
				PlaySound("06/tear_poster");
			}
		},
		Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneBreakPoster2, task =>
		{
			m_zoneBreakPoster2.Hide();
			m_zoneBreakPoster3.Show();
			ShowItemForTask(m_layerHole2, task);
			ShowItemForTask(m_layerRingPiece, task);

			if (!task.complete)
			{
				PlaySound("06/tear_poster");
			}
		},
		Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneBreakPoster3, task =>
		{
			m_zoneBreakPoster3.Hide();
			m_zoneTakeRing.Show();
			ShowItemForTask(m_layerHole3, task);
			ShowItemForTask(m_layerRing, task);
			
			if (!task.complete)
			{
				PlaySound("06/tear_poster");
				// Only the last tear writes 06_poster_broken, and only when that task was not
				// already complete.
				GameState.Set("06_poster_broken", true);
			}
		},
		Cursor.Type.HandAnimated);

		// Registered after the tears; its zone becomes visible only once the third tear shows
		// m_zoneTakeRing, and its callback is empty.
		AddFindToolTask("06_ring#1", m_layerRing.gameObject, m_zoneTakeRing, task => 
		{
		});
	}
}

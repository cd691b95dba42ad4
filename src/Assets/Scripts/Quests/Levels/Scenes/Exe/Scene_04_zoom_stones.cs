/*
 * Runs a chain of pickups in the zoomed stones view. Finding the paper figure reveals three stone
 * zones. Each stone trigger sets its bool and calls CheckHideStones, which reveals the sieve zone
 * once all three are set. A fresh sieve find then disables the scene after 1.5 s.
 */
using System;
using UnityEngine;

public class Scene_04_zoom_stones : ZoomScene 
{
	[SerializeField]
	private Sprite m_layerSieve;

	[SerializeField]
	private Sprite m_layerStone1;

	[SerializeField]
	private Sprite m_layerStone2;

	[SerializeField]
	private Sprite m_layerStone3;

	[SerializeField]
	private Sprite m_layerPaperFigure;

	[SerializeField]
	private ActiveZone m_zoneTakeSieve;

	[SerializeField]
	private ActiveZone m_zoneTakeStone1;

	[SerializeField]
	private ActiveZone m_zoneTakeStone2;

	[SerializeField]
	private ActiveZone m_zoneTakeStone3;

	[SerializeField]
	private ActiveZone m_zoneTakePaperFigure;

	/// <summary>
	/// These bools are not persisted. They become true only when the matching trigger callback runs
	/// in this scene instance.
	/// </summary>
	private bool stone1;

	private bool stone2;

	private bool stone3;

	public override void Awake()
	{
		base.Awake();
		m_zoneTakeSieve.Hide();
		m_zoneTakeStone1.Hide();
		m_zoneTakeStone2.Hide();
		m_zoneTakeStone3.Hide();
	}

	public override void Start()
	{
		base.Start();
		AddFindToolTask("04_paper_father", m_layerPaperFigure.gameObject, m_zoneTakePaperFigure, delegate(Task task)
		{
			m_zoneTakeStone1.Show();
			m_zoneTakeStone2.Show();
			m_zoneTakeStone3.Show();
		});
		AddTriggerTask(m_zoneTakeStone1, delegate(Task task)
		{
			// The flag is set whether or not task.complete is true, so the sieve check also counts
			// stones removed earlier whenever their callback runs. The sound plays only on a fresh
			// removal.
			stone1 = true;
			CheckHideStones();
			m_zoneTakeStone1.Hide();
			m_layerStone1.Hide();
			HideItemForTask(m_layerStone1, task);
			if (!task.complete)
			{
				PlaySound("04/zoom_remove_stone_1", loop: false);
			}
		}, Cursor.Type.HandAnimated);
		AddTriggerTask(m_zoneTakeStone2, delegate(Task task)
		{
			stone2 = true;
			CheckHideStones();
			HideItemForTask(m_layerStone2, task);
			m_zoneTakeStone2.Hide();
			m_layerStone2.Hide();
			if (!task.complete)
			{
				PlaySound("04/zoom_remove_stone_2", loop: false);
			}
		}, Cursor.Type.HandAnimated);
		AddTriggerTask(m_zoneTakeStone3, delegate(Task task)
		{
			stone3 = true;
			CheckHideStones();
			m_zoneTakeStone3.Hide();
			m_layerStone3.Hide();
			HideItemForTask(m_layerStone3, task);
			if (!task.complete)
			{
				PlaySound("04/zoom_remove_stone_3", loop: false);
			}
		}, Cursor.Type.HandAnimated);
		AddFindToolTask("04_sieve", m_layerSieve.gameObject, m_zoneTakeSieve, delegate(Task task)
		{
			if (!task.complete)
			{
				DisableAt(1.5f);
			}
		});
	}

	private void CheckHideStones()
	{
		// All three must be true, so the sieve zone appears only after the last stone callback.
		// For example, if stone 1 and stone 3 are set, nothing shows until stone 2 runs.
		if (stone1 && stone2 && stone3)
		{
			m_zoneTakeSieve.Show();
		}
	}
}

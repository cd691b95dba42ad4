/*
 * Runs a three-step chain: clicking the carpet rolls it up and shows a cap, clicking the cap opens
 * a box with a mask, and taking the mask disables the zoom. Each trigger applies its visual
 * changes in both branches, so completed tasks restore the same layers on a later visit. Only the
 * sounds and the "19_carpet_open" write, which the father's room reads, are limited to the first
 * run.
 */
using UnityEngine;

public class Scene_19_zoom_carpet : ZoomScene
{
	[SerializeField] ActiveZone m_zoneCarpet;
	[SerializeField] ActiveZone m_zoneCap;
	[SerializeField] ActiveZone m_zoneTakeMask;
	
	[SerializeField] Sprite		m_layerMask;
	[SerializeField] Sprite 	m_layerCarpet;
	[SerializeField] Sprite 	m_layerCarpetRollUp;
	[SerializeField] Sprite 	m_layerBox;
	[SerializeField] Sprite 	m_layerCap1;
	[SerializeField] Sprite 	m_layerCap2;

	public override void Awake()
	{
		base.Awake();
		
		m_zoneCap.Hide();
		m_zoneTakeMask.Hide();
		m_layerMask.Hide();
		m_layerCarpetRollUp.Hide();
		m_layerCap1.Hide();
		m_layerCap2.Hide();
		m_layerBox.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneCarpet, delegate(Task task)
		{
			m_zoneCarpet.Hide();
			m_zoneCap.Show();
			m_layerCap1.Show();
			m_layerCarpet.Hide();
			m_layerCarpetRollUp.Show();

			if (!task.complete)
			{
				PlaySound("19/carpet", false);
				GameState.Set("19_carpet_open", true);
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneCap, delegate(Task task)
		{
			m_zoneCap.Hide();
			m_zoneTakeMask.Show();
			m_layerMask.Show();
			m_layerCap1.Hide();
			m_layerBox.Show();
			m_layerCap2.Show();

			if (!task.complete)
			{
				PlaySound("19/wood_cup", false);
			}
		}, Cursor.Type.HandAnimated);

		// On the first take the zoom disables after a 1.5 s delay; if the mask was already taken,
		// it disables at once.
		AddFindToolTask("19_mask", m_layerMask.gameObject, m_zoneTakeMask, (task)=>{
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

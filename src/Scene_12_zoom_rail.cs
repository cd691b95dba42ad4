/*
 * Runs the rail zoom. Opening the bag swaps the closed bag for the open one, shows the girl and
 * mask layers and enables the zone for taking "12_paper_laura". Taking it sets
 * "12_take_paper_girl" and disables the zoom after 1.5. The snow layer is removed once
 * "13_finished" is set.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene 12.
/// </summary>
public class Scene_12_zoom_rail : ZoomScene
{
	[SerializeField] Sprite m_layerBagClosed = null;
	[SerializeField] Sprite m_layerBagOpened = null;
	[SerializeField] Sprite m_layerGirl 	 = null;
	[SerializeField] Sprite m_layerMask 	 = null;
	[SerializeField] Sprite m_layerSnow 	 = null;
	
	[SerializeField] ActiveZone m_zoneOpenBag = null;
	[SerializeField] ActiveZone m_zoneTakePaperGirl = null;

	public override void Awake()
	{
		base.Awake ();
		
		m_zoneTakePaperGirl.Hide();
		
		m_layerBagOpened.Hide();
		m_layerGirl.Hide();
		m_layerMask.Hide();
	}

	public override void Start()
	{
		base.Start ();
		
		if ( GameState.Has("13_finished") )
		{
			m_layerSnow.Hide();
		}

		// The layer changes run in both branches, so a bag opened before comes back open; only the
		// flag and sound are first-time work.
		AddTriggerTask(m_zoneOpenBag, delegate(Task task)
		{
			m_zoneOpenBag.Hide();
			m_zoneTakePaperGirl.Show();
			m_layerBagClosed.Hide();
			m_layerBagOpened.Show();
			m_layerGirl.Show();
			m_layerMask.Show();
			
			if (!task.complete)
			{
				GameState.Set("12_open_bag", true);
				PlaySound("12/12_open_bag",false);
			}
			
		}, Cursor.Type.HandAnimated);
		
		// The girl layer's GameObject is passed as the item's object, with m_zoneTakePaperGirl as
		// its click zone.
		AddFindToolTask( "12_paper_laura", m_layerGirl.gameObject, m_zoneTakePaperGirl, delegate(Task task)
		{
			if( !task.complete )
			{
				GameState.Set("12_take_paper_girl", true);
				DisableAt(1.5f);
			}
		});
	}

}

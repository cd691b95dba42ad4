/*
 * Runs the small-door zoom. Applying "21_key" shows the inserted key and enables the push zone.
 * Pushing sets "12_put_key", which the green-door scene reads in ValidateLayers when this zoom
 * closes, fades out a light over 2.5 and disables the zoom at the same moment.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene 12.
/// </summary>
public class Scene_12_zoom_small_door : ZoomScene
{
	[SerializeField] ActiveZone zoneApplyKey = null;
	[SerializeField] ActiveZone zonePushKey = null;
		
	[SerializeField] Sprite m_layerKeyInserted = null;
	[SerializeField] Sprite m_layerKeyPushed = null;
	[SerializeField] Sprite m_layerLight = null;
	
	public override void Awake()
	{
		base.Awake ();
		// The push zone only becomes clickable after the key task runs.
		zonePushKey.Hide();
		
		m_layerKeyInserted.Hide();
		m_layerKeyPushed.Hide();
		m_layerLight.Hide();
	}

	public override void Start ()
	{
		base.Start ();
		ShowTipOnClick(zoneApplyKey, new string[]{"12_click_keyhole", "12_click_keyhole1", "12_click_keyhole2"});
		
		AddApplyToolTask( "21_key", zoneApplyKey, delegate(Task task)
		{
			zoneApplyKey.Hide();
			zonePushKey.Show();
			m_layerKeyInserted.Show();
			
			if (!task.complete)
			{
				AudioSystem.PlaySound("12/insert_key",false);
			}
		},false);
		
		AddTriggerTask( zonePushKey, delegate(Task task)
		{
			zonePushKey.Hide();
			m_layerKeyInserted.Hide();
			m_layerKeyPushed.Show();
			
			if ( !task.complete )
			{
				PlaySound("12/open_small_door",false);
				GameState.Set("12_put_key", true);
				m_layerLight.Show();
				// The fade lasts 2.5, the same as DisableAt below, so the zoom closes as the light
				// vanishes.
				m_layerLight.RunAction(Actions.FadeOut.Create(2.5f));
				DisableAt(2.5f);
			} 
			else 
			{
				Disable();
			}
		}, Cursor.Type.HandAnimated );
	}
}

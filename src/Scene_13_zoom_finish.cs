/*
 * Runs the finish zoom. Taking the dreamcatcher stores "dreamcatcher_part3", sets "13_finished",
 * flies the layer to the panel, activates the dream catcher on arrival and disables the zoom after
 * 1.5. The lake scene then reacts to "13_finished" in ValidateLayers.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene 13 zoom finish.
/// </summary>
public class Scene_13_zoom_finish : ZoomScene
{
	[SerializeField] Sprite m_layerDreamcatcher = null;
	[SerializeField] ActiveZone m_zoneTakeDreamcatcher = null;
	
	public override void Awake()
	{
		base.Awake ();
	}
	
	public override void Start ()
	{
		base.Start ();
		
		AddTriggerTask( m_zoneTakeDreamcatcher, delegate(Task task)
		               {
			m_zoneTakeDreamcatcher.Hide();
			
			if ( !task.complete ) 
			{
				GameState.Set("dreamcatcher_part3", 1f);
				PlaySound("common/dreamcatcher_fly", false);
				// The 1.5 flight time matches the DisableAt below, and the target is a fixed
				// position for the panel.
				ToolFoundScreen.FlyToPanel( m_layerDreamcatcher, 1.5f, new Vector3( 985, 135, -5750 ), delegate(ToolFoundScreen tfs) {
					IngamePanel.instance.ActivateDreamCatcher();
				});
				
				GameState.Set("13_finished", true);
				DisableAt(1.5f);
			} 
			else 
			{
				Destroy(m_layerDreamcatcher.gameObject);
				// The field is cleared after Destroy so that no later code in this scene refers to
				// the destroyed layer.
				m_layerDreamcatcher = null;
				Disable();
			} 
		}, Cursor.Type.HandAnimated);
	}	
}

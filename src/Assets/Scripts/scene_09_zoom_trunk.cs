/*
 * Sets up the trunk zoom. Awake hides the open lid, the lever and the take-lever zone. Start adds
 * a trigger task that swaps the closed lid for the open one, reveals the lever and sets
 * 09_coffin_opened only when the task is incomplete. A find-tool task for 09_lever then disables
 * the zoom, after 1 s if the task is incomplete and immediately otherwise.
 */
using UnityEngine;

public class Scene_09_zoom_trunk : ZoomScene
{
	override public void Awake()
	{
		base.Awake();

		m_layerCapOpen.Hide();
		m_layerLever.Hide();
		
		m_zoneTakeLever.Hide();
	}

    override public void Start()
    {
        base.Start();

		AddTriggerTask(m_zoneOpenCap, (task)=>{

			PlaySound("09/open_coffin", false);
			m_layerCapClose.Hide();
			m_zoneOpenCap.Hide();
			
			ShowItemForTask( m_layerCapOpen, task);
			ShowItemForTask( m_layerLever, task);
			
			m_zoneTakeLever.Show();

			if(!task.complete){
				GameState.Set("09_coffin_opened", true);
			}
			
		}, Cursor.Type.HandAnimated);		
		
		AddFindToolTask("09_lever", m_layerLever.gameObject, m_zoneTakeLever, (task)=>{
			if(!task.complete){
				DisableAt(1.0f);
			}else{
				Disable();
			}
		});
	}

	[SerializeField] Sprite m_layerCapClose;
	[SerializeField] Sprite m_layerCapOpen;
	[SerializeField] Sprite m_layerLever;
	
	[SerializeField] ActiveZone m_zoneOpenCap;
	[SerializeField] ActiveZone m_zoneTakeLever;
}

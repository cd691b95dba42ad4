/*
 * Runs the lock puzzle in a fixed order: oil the rust, insert the bolt, then open the door. Each
 * step hides its own zone and shows the next one. The oil step sets 33_rust_remove and the door
 * step sets 33_open_door; the basement reads both, hiding its rust layer and opening its door.
 */
using UnityEngine;

public class Scene_33_zoom_lock : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyBolt;  
	[SerializeField] private ActiveZone m_zoneApplyOilCan;  
	[SerializeField] private ActiveZone m_zoneOpenDoor;
	
	[SerializeField] private Sprite m_layerLock;
	[SerializeField] private Sprite m_layerBolt;
	[SerializeField] private Sprite m_layerRust;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyOilCan, "33_rust");
		ShowTipOnClick(m_zoneApplyBolt, "33_need_bolt");

		m_zoneApplyBolt.Hide();
		m_zoneOpenDoor.Hide();

		m_layerBolt.Hide();
	}
	
	public override void Start()
	{
		base.Start();

		AddApplyToolTask("32_oil_can", m_zoneApplyOilCan, task => {

			m_zoneApplyOilCan.Hide();
			m_zoneApplyBolt.Show();

			if (!task.complete)
			{
				PlaySound("33/oil");
				GameState.Set("33_rust_remove", true);
				// The rust fades out on the first oiling; the complete branch hides it at once
				// instead.
				m_layerRust.FadeOutAndHide();
			}
			else
			{
				m_layerRust.Hide();
			}

		}, false);

		AddApplyToolTask("31_bolt", m_zoneApplyBolt, task => {
			
			m_zoneApplyBolt.Hide();
			m_zoneOpenDoor.Show();

			m_layerBolt.Show();

			if (!task.complete)
			{
				PlaySound("33/insert_bolt");
			}
			
		}, false);

		AddTriggerTask(m_zoneOpenDoor, task => {

			m_zoneOpenDoor.Hide();
			
			if (!task.complete)
			{
				GameState.Set("33_open_door", true);
				
				// The lock slides for 0.5 seconds, and the timer below also waits 0.5 seconds, so
				// the zoom disables just as the move ends.
				m_layerLock.MoveTo(new Vector2(400f, 395f), 0.5f);
				AddTimer(0.5f, t => {
					Disable();
				});
			}
			else
			{
				Disable();
			}
		}, Cursor.Type.HandAnimated);
	}
}

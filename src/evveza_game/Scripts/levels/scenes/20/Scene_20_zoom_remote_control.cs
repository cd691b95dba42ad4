/*
 * Runs a four-step zoom puzzle on a remote control. Opening the cover reveals the battery slot,
 * and applying the "17_battery" tool fills it. Closing the cover shows the finished remote, and
 * taking it stores "20_take_remote_control". Each step's delegate hides the zone just used and
 * shows the next one, so one step zone is clickable at a time.
 */
using UnityEngine;

public class Scene_20_zoom_remote_control : ZoomScene
{
	
		
	[SerializeField] Sprite m_layerCoverOpen;
	[SerializeField] Sprite[] m_layerBattery;
	[SerializeField] Sprite m_layerRemoteControl;
	[SerializeField] Sprite m_layerRemoteControlDone;
	[SerializeField] Sprite m_layerTape;
	[SerializeField] Sprite m_layerReflection;
	
	[SerializeField] ActiveZone m_zoneCloseCover;
	[SerializeField] ActiveZone m_zoneOpenCover;
	[SerializeField] ActiveZone m_zoneApplyBattery;
	[SerializeField] ActiveZone m_zoneTakeRemoteControl;
	[SerializeField] ActiveZone m_zoneTipRemoteControl;
	
	public override void Awake()
	{
		base.Awake();
	
		// The battery, open-cover, bare remote and tape layers start hidden. Opening the cover
		// shows them, and closing it hides them again in favour of m_layerRemoteControlDone.
		foreach(Sprite s in m_layerBattery)
		{
			s.Hide();
		}
		m_layerCoverOpen.Hide();
		m_layerRemoteControl.Hide();
		m_layerTape.Hide();
	
		ShowTipOnClick(m_zoneApplyBattery, "20_no_batteries_click");
		ShowTipOnClick(m_zoneTipRemoteControl, "20_click_remote_control");		
		m_zoneCloseCover.Hide();
		m_zoneApplyBattery.Hide();
		m_zoneTakeRemoteControl.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		
		AddTriggerTask(m_zoneOpenCover, delegate(Task task) {
			m_zoneOpenCover.Hide();
			m_zoneApplyBattery.Show();
			m_layerRemoteControlDone.Hide();
			
			m_layerRemoteControl.Show();
			m_layerCoverOpen.Show();			
			m_layerTape.Show();
			
			// A task that is already complete still sets the layers but skips the cover sound.
			if (!task.complete)
				PlaySound("20/lock_cover");
			
		}, Cursor.Type.HandAnimated);
		
		AddApplyToolTask("17_battery", m_zoneApplyBattery, delegate(Task task) {
			m_zoneApplyBattery.Hide();
			m_zoneCloseCover.Show();
			
			foreach(Sprite s in m_layerBattery)
			{
				s.ShowAndFadeIn();
			}
			
			if (!task.complete)
				PlaySound("20/insert_battery");
			
		});
		
		AddTriggerTask(m_zoneCloseCover, delegate(Task task) {
			m_zoneCloseCover.Hide();
			m_zoneTipRemoteControl.Hide();
			m_zoneTakeRemoteControl.Show();
				
			foreach(Sprite s in m_layerBattery)
			{
				s.Hide();
			}
			m_layerCoverOpen.Hide();
			m_layerRemoteControl.Hide();
			m_layerTape.Hide();
			m_layerRemoteControlDone.Show();
			
			if (!task.complete)
				PlaySound("20/lock_cover");
			
		}, Cursor.Type.HandAnimated);
		
		AddFindToolTask("20_remote_control", m_layerRemoteControlDone.gameObject, m_zoneTakeRemoteControl, delegate(Task task) {
			m_layerReflection.Hide();
			// On a fresh take the flag is stored and the zoom is disabled after 1.5. A completed
			// task disables it at once.
			if (!task.complete)
			{
				GameState.Set("20_take_remote_control", true);	
				DisableAt(1.5f);
			}
			else
				Disable();
		});
		
	}
}

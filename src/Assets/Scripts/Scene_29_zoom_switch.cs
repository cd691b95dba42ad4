/*
 * The switch close-up needs the "26_switch" tool to be applied before the push zone appears.
 * Pushing it sets "29_light_switch_on", which makes the main room play its first-light movie when
 * this zoom closes.
 */
using UnityEngine;

public class Scene_29_zoom_switch : ZoomScene {


	[SerializeField] ActiveZone m_zoneApplyLever;
	[SerializeField] ActiveZone m_zonePushSwitch;

	[SerializeField] CompositionSequence m_animationSwitchOn;


	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyLever, "29_switch_1", "29_switch_2");

		m_zonePushSwitch.Hide();
		m_animationSwitchOn.StopAndHide();

		// The animation is rewound here so it is at its start when the lever task shows it.
		m_animationSwitchOn.Rewind(false);
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("26_switch", (GameElement)m_zoneApplyLever, task=>{
			m_zoneApplyLever.Hide();
			m_zonePushSwitch.Show();
			m_animationSwitchOn.Show();

			if(!task.complete) {
				PlaySound("29/insert_handle", false);
				GameState.Set("29_switch_applied");
			}
		});

		AddTriggerTask(m_zonePushSwitch, task=>{
			m_zonePushSwitch.Hide();
			if(!task.complete) {
				GameState.Set("29_light_switch_on");
				PlaySound("29/switch", false);
				m_animationSwitchOn.Play();
				// The zoom stays open only for as long as the switch animation runs.
				DisableAt(m_animationSwitchOn.duration);
			} else {
				Disable();
			}
		}, Cursor.Type.HandAnimated);
	}
}

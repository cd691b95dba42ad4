/*
 * The winch close-up needs the "28_winch_handle" tool to be applied before the handle can be
 * pushed. Pushing sets "29_sump_open", which starts the well mechanism in the main room. The zoom
 * closes when the winch animation finishes.
 */
using UnityEngine;

public class Scene_29_zoom_winch : ZoomScene {


	[SerializeField] ActiveZone m_zoneApplyWinchHandle;
	[SerializeField] ActiveZone m_zonePushWinchHandle;

	[SerializeField] CompositionSequence m_animationWinchHandle;


	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyWinchHandle, "29_winch");

		m_zonePushWinchHandle.Hide();
		m_animationWinchHandle.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		
		AddApplyToolTask("28_winch_handle", (GameElement)m_zoneApplyWinchHandle, task=>{
			m_zoneApplyWinchHandle.Hide();
			m_zonePushWinchHandle.Show();
			m_animationWinchHandle.Show();

			if(!task.complete) {
				PlaySound("29/insert_handle", false);
				// The main room shows its winch handle animation when this flag is set.
				GameState.Set("29_winch_handle_applied");
			}
		});

		AddTriggerTask(m_zonePushWinchHandle, task=>{
			m_zonePushWinchHandle.Hide();
			if(!task.complete) {
				GameState.Set("29_sump_open");
				// This matches the rope pickup in the dracula zoom, so the well hint flag is
				// raised whichever of the two steps comes last.
				if(GameState.Has("29_take_rope")) {
					GameState.SetIfNot("29_well_rope_enable");
				}
				
				PlaySound("29/winch", false);
				m_animationWinchHandle.Play();
				// The zoom closes only after the winch animation finishes, not on a fixed timer.
				m_animationWinchHandle.onFinish = a=>Disable();
			} else {
				Disable();
			}
		}, Cursor.Type.HandAnimated);

	}
}

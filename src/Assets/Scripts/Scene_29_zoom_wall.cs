/*
 * The wall close-up takes the arrow tool and then lets it be pushed. Pushing sets
 * "29_zoom_wall_done", which opens the left grate in the main room and hides the wall zoom there.
 */
using UnityEngine;

public class Scene_29_zoom_wall : ZoomScene {


	[SerializeField] ActiveZone m_zoneApplyArrow;
	[SerializeField] ActiveZone m_zonePushArrow;

	[SerializeField] Sprite m_layerArrow;


	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyArrow, "29_wall_arrow");

		m_zonePushArrow.Hide();
		m_layerArrow.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("29_arrow", (GameElement)m_zoneApplyArrow, task=>{
			m_zoneApplyArrow.Hide();
			m_zonePushArrow.Show();
			m_layerArrow.Show();

			if(!task.complete) {
				// The main room shows its own arrow layer when this flag is set.
				GameState.Set("29_arrow_applied");
			}
		});

		AddTriggerTask(m_zonePushArrow, task=>{
			m_zonePushArrow.Hide();
			if(!task.complete) {
				GameState.Set("29_zoom_wall_done");

				// t sets both the move duration and the close delay, so the zoom closes just as
				// the arrow stops.
				float t=0.5f;
				PlaySound("29/wall_arrow", false);
				m_layerArrow.RunAction(Actions.LocalMoveTo.Create(t, new Vector3(532, 403, -100)));
				DisableAt(t);
			} else {
				Disable();
			}
		}, Cursor.Type.HandAnimated);
	}

}

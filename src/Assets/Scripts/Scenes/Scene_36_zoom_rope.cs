/*
 * Zoom on the well handle where the rope item is applied. This sets 36_rope_applied, and the well
 * scenes read it to show the rope and the help zone.
 */
using UnityEngine;


public class Scene_36_zoom_rope : ZoomScene {
	[SerializeField] private ActiveZone m_zoneApplyRope = null;

	[SerializeField] private Sprite m_layerRope = null;

	public override void Awake() {
		base.Awake();

		m_layerRope.Hide();

		ShowTipOnClick(m_zoneApplyRope,"36_zoom_rope");
	}

	public override void Start() {
		base.Start();

		// Clears the hint flag that the well zoom sets when the lightning stick is applied.
		if((bool)GameState.Get("36_apply_rope_enable",false))
			GameState.Set("36_apply_rope_enable",false);

		AddApplyToolTask("38_rope",m_zoneApplyRope,_task => {
			m_zoneApplyRope.Hide();
			m_layerRope.Show();

			if(!_task.complete) {
				GameState.Set("36_rope_applied",true);
				DisableAt(1f);
			} else
				Disable();
		},false);
	}
}

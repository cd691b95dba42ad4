/*
 * Door zoom. Taking the funnel shows the sand zone; applying 36_shovel there sets 38_open_door,
 * and the village scene opens its door when this zoom closes.
 */
using UnityEngine;

public class Scene_38_zoom_door : ZoomScene {
	[SerializeField]
	private ActiveZone m_zoneApplyShovel			= null;
	[SerializeField]
	private ActiveZone m_zoneTakeFunnel				= null;
	
	[SerializeField]
	private Sprite m_layerFunnel					= null;
	
	[SerializeField]
	private CompositionSequence m_animationApplyShovel	= null;
	
	public override void Awake() {
		base.Awake();
		
		// Before the shovel is applied, clicking the sand shows one of the two tips.
		ShowTipOnClick(m_zoneApplyShovel, new string[]{ "38_door_sand_1", "38_door_sand_2" });
		m_zoneApplyShovel.Hide();
		m_animationApplyShovel.Stop();
	}
	
	public override void Start() {
		base.Start();
		
		AddFindToolTask("38_funnel", m_layerFunnel.gameObject, m_zoneTakeFunnel, delegate(Task task) {
			m_zoneApplyShovel.Show();
			if ( !task.complete ) {
			}
		});
		
		AddApplyToolTask("36_shovel", m_zoneApplyShovel,  delegate(Task task) {
			m_zoneApplyShovel.Hide();
			if ( !task.complete ) {
				GameState.Set("38_open_door", true);
				PlaySound("38/zoom_door_sand", false);
				m_animationApplyShovel.Play();
				
				// The zoom disables itself only after the digging animation has finished.
				DisableAt(m_animationApplyShovel.duration);
			} else {
				Disable();
			}
		}, false);
	}
}

/*
 * Wall zoom with one beholder eye (108) and two finds, the beetle and the lightning stick, grouped
 * in a composite task. The zoom disables itself 1.5 s after both goals are met: the composite's
 * completion checks the eye flag, and an eye click checks 38_wall_find_all, so whichever happens
 * last triggers it.
 */
using UnityEngine;

public class Scene_38_zoom_wall : ZoomScene {
	
	[SerializeField]
	private ActiveZone m_zoneTakeBeetle				= null;
	[SerializeField]
	private ActiveZone m_zoneTakeLightningStick		= null;
	
	[SerializeField]
	private Sprite m_layerBeetle					= null;
	[SerializeField]
	private Sprite m_layerLightningStick			= null;
	
	[SerializeField]
	private ActiveZone m_zoneEyeHide				= null;
	[SerializeField]
	private ActiveZone m_zoneEyeIdle				= null;
	[SerializeField]
	private CompositionSequence m_eyeCome			= null;
	[SerializeField]
	private CompositionSequence m_eyeHide			= null;
	[SerializeField]
	private CompositionSequence m_eyeIdle			= null;
	
	public override void Awake() {
		base.Awake();
	}
	
	public override void Start() {
		base.Start();
		
		// This must match the literal 108 below, because the completion check builds the
		// find_beholder_ key from it.
		int eyeNum = 108;
		Beholder.AddBeholderEye(name, 108, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		m_zoneEyeIdle.onMouseClick += delegate(MouseResponder a) {
			// The eye's own flag is not checked here, only whether both items have been taken.
			if ( GameState.Has("38_wall_find_all") ) {
				DisableAt(1.5f);
			}
		};
		
		MakeCompositeTask("38_zoom_wall_unused",
			AddFindToolTask("35_beetle#3", m_layerBeetle.gameObject, m_zoneTakeBeetle, delegate(Task task) {
				if ( !task.complete ) {
				}
			}),
			AddFindToolTask("38_lightning_stick", m_layerLightningStick.gameObject, m_zoneTakeLightningStick, delegate(Task task) {
				if ( !task.complete ) {
				}
			})
		).onComplete += delegate(Task a) {
			GameState.Set("38_wall_find_all", true);
			
			if ( GameState.Has("find_beholder_" + eyeNum) ) {
				DisableAt(1.5f);
			}
		};
	}
}

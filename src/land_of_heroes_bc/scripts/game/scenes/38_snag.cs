/*
 * Snag zoom with three beholder eyes (105 to 107) and two finds, the flask and the rope. The zoom
 * disables itself 1.5 s after its last goal is met: both items taken, shown by 38_snag_find_all,
 * and each eye's find_beholder_ flag set. Each eye click checks the item flag and the other two
 * eyes' flags, and the composite task checks all three eyes, so whichever goal comes last triggers
 * DisableAt.
 */
using UnityEngine;

public class Scene_38_zoom_snag : ZoomScene {
	
	[SerializeField]
	private ActiveZone m_zoneTakeFlask						= null;
	[SerializeField]
	private ActiveZone m_zoneTakeRope						= null;
	
	[SerializeField]
	private Sprite m_layerFlask								= null;
	[SerializeField]
	private Sprite m_layerRope								= null;
	[SerializeField]
	private Sprite m_layerRopeShadow						= null;
	
	[SerializeField]
	private ActiveZone m_zoneEyeFly1Hide					= null;
	[SerializeField]
	private ActiveZone m_zoneEyeFly1Idle					= null;
	[SerializeField]
	private CompositionSequence m_eyeFly1Come				= null;
	[SerializeField]
	private CompositionSequence m_eyeFly1Hide				= null;
	[SerializeField]
	private CompositionSequence m_eyeFly1Idle				= null;
	
	[SerializeField]
	private ActiveZone m_zoneEyeFly2Hide					= null;
	[SerializeField]
	private ActiveZone m_zoneEyeFly2Idle					= null;
	[SerializeField]
	private CompositionSequence m_eyeFly2Come				= null;
	[SerializeField]
	private CompositionSequence m_eyeFly2Hide				= null;
	[SerializeField]
	private CompositionSequence m_eyeFly2Idle				= null;
	
	
	[SerializeField]
	private ActiveZone m_zoneEyeLarvaHide					= null;
	[SerializeField]
	private ActiveZone m_zoneEyeLarvaIdle					= null;
	[SerializeField]
	private CompositionSequence m_eyeLarvaCome				= null;
	[SerializeField]
	private CompositionSequence m_eyeLarvaHide				= null;
	[SerializeField]
	private CompositionSequence m_eyeLarvaIdle				= null;
	
	public override void Awake() {
		base.Awake();
	}
	
	public override void Start() {
		base.Start();
		
		// These numbers must match the literal ids passed to AddBeholderEye below, because the
		// click checks build find_beholder_ keys from them.
		int eye1num = 105;
		int eye2num = 106;
		int eye3num = 107;
		
		Beholder.AddBeholderEye(name, 105, m_zoneEyeFly1Hide, m_eyeFly1Hide, m_eyeFly1Come, m_zoneEyeFly1Idle, m_eyeFly1Idle);
		Beholder.AddBeholderEye(name, 106, m_zoneEyeFly2Hide, m_eyeFly2Hide, m_eyeFly2Come, m_zoneEyeFly2Idle, m_eyeFly2Idle);
		Beholder.AddBeholderEye(name, 107, m_zoneEyeLarvaHide, m_eyeLarvaHide, m_eyeLarvaCome, m_zoneEyeLarvaIdle, m_eyeLarvaIdle);
		
		m_zoneEyeFly1Idle.onMouseClick += delegate(MouseResponder a) {
			// The clicked eye's own flag is not checked. For example, with both items taken and
			// eyes 106 and 107 found, clicking eye 105 passes and disables the zoom.
			if ( GameState.Has("38_snag_find_all") && GameState.Has("find_beholder_" + eye2num) && GameState.Has("find_beholder_" + eye3num) ) {
				DisableAt(1.5f);
			}
		};
		
		m_zoneEyeFly2Idle.onMouseClick += delegate(MouseResponder a) {
			if ( GameState.Has("38_snag_find_all") && GameState.Has("find_beholder_" + eye1num) && GameState.Has("find_beholder_" + eye3num) ) {
				DisableAt(1.5f);
			}
		};
		
		m_zoneEyeLarvaIdle.onMouseClick += delegate(MouseResponder a) {
			if ( GameState.Has("38_snag_find_all") && GameState.Has("find_beholder_" + eye2num) && GameState.Has("find_beholder_" + eye1num) ) {
				DisableAt(1.5f);
			}
		};
		
		MakeCompositeTask("38_zoom_snag_unused",
			AddFindToolTask("38_flask", m_layerFlask.gameObject, m_zoneTakeFlask, delegate(Task task) {
				if ( !task.complete ) {
				}
			}),
			AddFindToolTask("38_rope", m_layerRope.gameObject, m_zoneTakeRope, delegate(Task task) {
				// The rope's shadow is hidden together with the rope.
				m_layerRopeShadow.Hide();
				if ( !task.complete ) {
				}
			})
		).onComplete += delegate(Task a) {
			// This flag lets the eye click handlers see that both finds are done.
			GameState.Set("38_snag_find_all", true);
			
			if ( GameState.Has("find_beholder_" + eye1num) && GameState.Has("find_beholder_" + eye2num) && GameState.Has("find_beholder_" + eye3num) ) {
				DisableAt(1.5f);
			}
		};
	}
}

/*
 * Snake zoom with two tasks. The egg shell can be picked up, and applying 39_anti_snake_potion
 * sets 37_snake_getout, which the tree scene's ValidateLayers acts on when this zoom closes.
 * Clicking the snake with no tool plays a jump and then a tip.
 */
using UnityEngine;

public class Scene_37_zoom_snake : ZoomScene {
	
	[SerializeField]
	private ActiveZone m_zoneApplyAntiSnakePotion		= null;
	[SerializeField]
	private ActiveZone m_zoneTakeEggShell				= null;
	
	[SerializeField]
	private Sprite m_layerEggShell						= null;
	
	[SerializeField]
	private CompositionSequence m_animationApplySpray	= null;
	[SerializeField]
	private CompositionSequence m_animationSnakeClick	= null;
	[SerializeField]
	private CompositionSequence m_animationSnakeIdle	= null;
	
	public override void Awake() {
		base.Awake();
		
		m_zoneApplyAntiSnakePotion.onMouseClick += OnZoneSnakeClick;
		
		m_animationApplySpray.StopAndHide();
		m_animationSnakeClick.StopAndHide();
	}
	
	public override void Start() {
		base.Start();
		// This looping idle sound is stopped before the spray or the jump starts; the jump's
		// onFinish starts it again.
		PlaySound("37/zoom_snake_idle", true);
		
		AddFindToolTask("37_egg_shell", m_layerEggShell.gameObject, m_zoneTakeEggShell, delegate(Task task) {
			if ( !task.complete ) {
			}
		});
		
		AddApplyToolTask("39_anti_snake_potion", m_zoneApplyAntiSnakePotion,  delegate(Task task) {
			m_zoneApplyAntiSnakePotion.Hide();
			StopSound("37/zoom_snake_idle");
			
			if ( !task.complete ) {
				PlaySound("37/spray", true);
				GameState.Set("37_snake_getout", true);
				m_animationApplySpray.ShowAndPlay();
				m_animationApplySpray.onFinish = delegate(CompositionSequence finish) {
					StopSound("37/spray");
				};
				
				// The zoom stays open until the spray animation has finished, then disables
				// itself.
				DisableAt(m_animationApplySpray.duration);
			} else {
				Disable();
			}
		}, false);
	}
	
	private void OnZoneSnakeClick(MouseResponder m) {
		if ( GenericPanel<InventoryPanel>.instance.activeTool == null ) {
			StopSound("37/zoom_snake_idle");
			PlaySound("37/zoom_shake_jump", false);
			
			// The zone is hidden during the jump so it cannot be restarted, and onFinish shows it
			// again.
			m_zoneApplyAntiSnakePotion.Hide();
			m_animationSnakeIdle.StopAndHide();			
			m_animationSnakeClick.ShowAndPlay();
			m_animationSnakeClick.onFinish = delegate(CompositionSequence a) {
				PlaySound("37/zoom_snake_idle", true);
				ShowTip("37_snake");
				
				m_animationSnakeClick.Hide();
				m_animationSnakeIdle.ShowAndPlay();
				m_zoneApplyAntiSnakePotion.Show();
			};
		}
	}
}

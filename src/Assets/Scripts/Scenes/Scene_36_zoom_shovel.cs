/*
 * Zoom holding the dreamcatcher part and the shovel. A composite task finishes once both are
 * taken. It then sets 36_zoom_shovel_unused, so the well scene keeps this zoom hidden, and closes
 * after 1.5 s.
 */
using System;

using UnityEngine;


public class Scene_36_zoom_shovel : ZoomScene {
	[SerializeField] private ActiveZone m_zoneTakeDreamcatcher = null;
	[SerializeField] private ActiveZone m_zoneTakeShovel = null;

	[SerializeField] private Sprite m_layerDreamcatcher = null;
	[SerializeField] private Sprite m_layerDreamcatcherShadow = null;
	[SerializeField] private Sprite m_layerShovel = null;
	[SerializeField] private Sprite m_layerShovelShadow = null;

	public override void Awake() {
		base.Awake();
	}

	public override void Start() {
		base.Start();

		MakeCompositeTask("36_zoom_shovel_unused",
			AddTriggerTask(m_zoneTakeDreamcatcher,delegate(Task _task) {
				m_zoneTakeDreamcatcher.Hide();
				m_layerDreamcatcherShadow.Hide();

				if(!_task.complete) {
					// Sets both the quest flag and the dreamcatcher_part9 value, then flies the
					// sprite to the panel and activates the dreamcatcher when it lands.
					GameState.Set("36_take_dreamcatcher_part_9",true);
					GameState.Set("dreamcatcher_part9",1f);
					PlaySound("common/dreamcatcher_fly",false);
					ToolFoundScreen.FlyToPanel(m_layerDreamcatcher,1.5f,new Vector3(985,135,-5750),delegate(ToolFoundScreen _tfs) {
						IngamePanel.instance.ActivateDreamCatcher();
					});
				} else {
					// On restore the part was already collected, so its sprite is destroyed and
					// the field cleared.
					Destroy(m_layerDreamcatcher.gameObject);
					m_layerDreamcatcher = null;
				}
			},Cursor.Type.HandAnimated),
			AddFindToolTask("36_shovel",m_layerShovel.gameObject,m_zoneTakeShovel,delegate(Task task) {
				m_layerShovelShadow.Hide();

				if(!task.complete) {
					GameState.Set("36_take_shovel",true);
				}
			})
		).onComplete += delegate {
			GameState.Set("36_zoom_shovel_unused",true);
			DisableAt(1.5f);
		};
	}
}

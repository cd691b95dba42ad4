/*
 * Zoom on the rolling stone where the seeds are found. Taking them sets 36_take_seeds, which keeps
 * the well's stone zoom hidden.
 */
using UnityEngine;


public class Scene_36_zoom_rolling_stone : ZoomScene {
	[SerializeField] private ActiveZone m_zoneTakeSeeds = null;

	[SerializeField] private Sprite m_layerSeeds = null;

	public override void Awake() {
		base.Awake();
	}

	public override void Start() {
		base.Start();

		AddFindToolTask("36_seeds", m_layerSeeds.gameObject, m_zoneTakeSeeds, delegate(Task task) {
			if(!task.complete) {
				GameState.Set("36_take_seeds", true);
				// A first take closes after 1.5 s; a restore closes at once.
				DisableAt(1.5f);
			}
			else
				Disable();
		});
	}
}

/*
 * Door-handle zoom: clicking the handle swaps the handle sprite and, the first time, sets
 * "20_opened_door", which the corridor reads when a zoom closes.
 */
using UnityEngine;

public class Scene_20_zoom_door : ZoomScene
{
	[SerializeField]
	private Sprite m_layerHandle1;
	[SerializeField]
	private Sprite m_layerHandle2;

	[SerializeField]
	private ActiveZone m_zoneHandle;

	public override void Awake()
	{
		base.Awake();

		m_layerHandle2.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneHandle, (task) => {
			m_zoneHandle.Hide();
			m_layerHandle1.Hide();
			m_layerHandle2.Show();
			if (!task.complete) {
				GameState.Set("20_opened_door", true);
				// A first-time open calls DisableAt(1.5f) with a delay, while an already-complete
				// task calls Disable() at once.
				DisableAt(1.5f);
			} else {
				Disable();
			}
		}, Cursor.Type.HandAnimated);
	}
}

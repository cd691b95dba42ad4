/*
 * Zoom holding a single nail pin pickup, which calls DisableAt(1.5f) only when the find task runs
 * while not yet complete.
 */
using UnityEngine;

public class Scene_27_zoom_amusement : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneTakeNailPin = null;
	[SerializeField] private Sprite m_layerNailPin        = null;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("27_nail_pin", m_layerNailPin.gameObject, m_zoneTakeNailPin, delegate(Task task)
		{
			if (!task.complete)
			{
				DisableAt(1.5f);
			}
		});
	}
}

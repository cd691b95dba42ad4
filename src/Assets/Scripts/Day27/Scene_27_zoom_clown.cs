/*
 * Plays 27/zoom_clown when it opens. A fresh wire pickup sets 27_take_wire and disables after 1.5
 * s; an already complete task disables at once.
 */
using UnityEngine;

public class Scene_27_zoom_clown : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneTakeWire = null;
	[SerializeField] private Sprite m_layerWire        = null;
	
	public override void Awake()
	{
		base.Awake();

		PlaySound("27/zoom_clown", true);
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("27_wire", m_layerWire.gameObject, m_zoneTakeWire, delegate(Task task)
		{
			if (!task.complete)
			{
				GameState.Set("27_take_wire", true);
				DisableAt(1.5f);
			}
			else
			{
				Disable();
			}
		});
	}
}

/*
 * Zoomed wall view that adds a tip on the "tip_wall" zone, registers beholder eye 5, and adds a
 * find task for medal "#3" whose callback does nothing.
 */
using UnityEngine;

public class Scene_04_zoom_wall : ZoomScene 
{
	[SerializeField]
	private Sprite m_layerMedal;

	[SerializeField]
	private ActiveZone m_zoneTakeMedal;

	[SerializeField]
	private Sprite m_eyeCome;

	[SerializeField]
	private Sprite m_eyeHide;

	[SerializeField]
	private Sprite m_eyeIdle;

	[SerializeField]
	private ActiveZone m_zoneEyeHide;

	[SerializeField]
	private ActiveZone m_zoneEyeIdle;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick("tip_wall", "04_zoom_title");
	}

	public override void Start()
	{
		base.Start();
		Beholder.AddBeholderEye(base.name, 5, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		AddFindToolTask("03_medals#3", m_layerMedal.gameObject, m_zoneTakeMedal, delegate(Task task)
		{
		});
	}
}

/*
 * Zoomed monument view that adds a tip on click and registers beholder eye 4 under the scene's own
 * name.
 */
using UnityEngine;

public class Scene_04_zoom_monument : ZoomScene 
{
	[SerializeField]
	private ActiveZone m_zoneTipMonument;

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
		ShowTipOnClick(m_zoneTipMonument, "04_zoom_monument");
	}

	public override void Start()
	{
		base.Start();
		Beholder.AddBeholderEye(base.name, 4, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
	}
}

/*
 * Zoom on the sandman picture; clicking its zone shows the "21_picture_sandman" tip.
 */
using UnityEngine;

public class Scene_21_zoom_picture_sandman : ZoomScene
{
	
	[SerializeField] ActiveZone m_zoneTip;
	
	public override void Awake()
	{
		base.Awake();
		
		ShowTipOnClick(m_zoneTip, "21_picture_sandman");
	}
	
	public override void Start()
	{
		base.Start();
		
	}
	
}

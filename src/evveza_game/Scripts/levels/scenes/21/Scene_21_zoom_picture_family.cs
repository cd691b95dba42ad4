/*
 * Zoom on the family picture; clicking its zone shows the "21_family_click" tip.
 */
using UnityEngine;

public class Scene_21_zoom_picture_family : ZoomScene
{
	
	[SerializeField] ActiveZone m_zoneTip;
	
	public override void Awake()
	{
		base.Awake();
		
		ShowTipOnClick(m_zoneTip, "21_family_click");
	}
	
	public override void Start()
	{
		base.Start();
		
	}
	
}

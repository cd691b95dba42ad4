/*
 * A zoom scene whose only behaviour is a clickable zone that shows one of three poster tips.
 */
using UnityEngine;

public class Scene_01_zoom_poster : ZoomScene
{
#pragma warning disable 0649
	[SerializeField] private ActiveZone m_zoneTip;
#pragma warning restore 0649
	
	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneTip, new string[]
		{
		"01_click_poster1", "01_click_poster2", "01_click_poster3",
		});
	}

	public override void Start()
	{
		base.Start();
	}

}

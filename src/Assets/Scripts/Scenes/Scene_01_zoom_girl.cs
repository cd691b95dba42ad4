/*
 * Close-up of the girl with two tip zones and a back portal; both the portal and
 * m_returnLocationID lead to the laboratory.
 */
using System;
using UnityEngine;

public class Scene_01_zoom_girl : QuestScene
{
	[SerializeField] private ActiveZone m_zoneTipLaura;
	[SerializeField] private ActiveZone m_zoneTipTattoo;
	
	
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "01_laboratory";

		ShowTipOnClick(m_zoneTipLaura, "01_zoom_lora");
		ShowTipOnClick(m_zoneTipTattoo, "01_lauras_tattoo");

		CreateLevelLink("portal_back", "01_laboratory", Cursor.Type.MoveDown);
	}

	public override void Start()
	{
		base.Start();
	}
}

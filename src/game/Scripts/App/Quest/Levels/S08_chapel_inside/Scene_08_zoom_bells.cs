/*
 * Bells close-up scene that links back to the chapel interior and shows a tip when the microphone
 * spot is clicked, until the bells minigame is done.
 */
using System;
using UnityEngine;

//----------------------------------------------------------------
public class Scene_08_zoom_bells : QuestScene
{
	[SerializeField] private ActiveZone 	m_zoneTipMicrophone;

	[SerializeField] private Sprite	 		m_layerMicrophone;


	//--------------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake ();
		m_returnLocationID = "08_chapel_inside";

		CreateLevelLink("portal_back", "08_chapel_inside", Cursor.Type.MoveDown);

		ShowTipOnClick(m_zoneTipMicrophone, new string[] {"08_tip_microphone"});
	}

	//--------------------------------------------------------------------------------
	public override void Start ()
	{
		base.Start ();

		if (GameState.Has ("08_mg_bells_complete"))
		{
			// After the minigame the microphone appears in the chapel interior instead, so this
			// layer and its tip zone are hidden here.
			m_layerMicrophone.Hide ();
			m_zoneTipMicrophone.Hide ();
		}
	}
} //class Scene_08_zoom_bells

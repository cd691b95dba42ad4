/*
 * A minigame scene driven by a chain of tasks and GameState flags: take the clown part, apply
 * sleeping Benny, push the leaf to play the shower movie, remove the web, and apply the bottle to
 * start play. In play, FixedUpdate moves a cursor glow to the mouse, pushes the free glows away
 * from it and from each other, and checks IsWin each step. Once every glow is in the bottle, the
 * cork plays and the bottle can be taken, which completes the scene. On reload, the flags rebuild
 * the same layout, and OnSkip or AutoComplete set every flag at once.
 */
using UnityEngine;

public class minigame_23_bottle_glows : MinigameScene
{
	[SerializeField] mg23_glows   m_cursorglow;
	[SerializeField] mg23_glows[] m_glows;
	[SerializeField] Sprite       m_cork;
	[SerializeField] BoxCollider[] m_bottleColliders;
	[SerializeField] BoxCollider   m_bottleSecurityCollider;
 
	[SerializeField] ActiveZone m_zoneApplySleepingBenny;
	[SerializeField] ActiveZone m_zonePushLeaf;
	[SerializeField] ActiveZone m_zoneTipBenny;
	[SerializeField] ActiveZone m_zoneTipSpider;
	[SerializeField] ActiveZone m_zoneTipWeb;
	[SerializeField] ActiveZone m_zoneTipSpirits;
	[SerializeField] ActiveZone m_zone_bottle;
	[SerializeField] ActiveZone m_zone_web;
	[SerializeField] ActiveZone m_zone_get_bottle;
	[SerializeField] ActiveZone m_zone_get_Clow_head_piece;
	[SerializeField] Sprite m_layerClow_head_piece;
	[SerializeField] Sprite[] m_bottleSprites;

	[SerializeField] CompositionSequence m_spiderAnim;
	[SerializeField] CompositionSequence m_webOut;
	[SerializeField] CompositionSequence m_corkAnim;
	[SerializeField] CompositionSequence m_webAnim;
	[SerializeField] CompositionSequence m_animationBenny;
	[SerializeField] CompositionSequence m_animationWaterfall;

	Vector3 m_mouseScale;
	Vector3 m_mousePose;
	Vector3[] m_spiritCoords;

	/// <summary>
	/// IsWin is true only after the bottle is placed and every glow reports m_inBotle.
	/// </summary>
	public bool IsWin()
	{
		if(GameState.Has("23_show_bottle"))
		{
			foreach(mg23_glows glow in m_glows)
			{
				if(glow.m_inBotle == false)
					return false;
			}
			return true;
		}
		return false;
	}

	public override void  Awake()
	{
		base.Awake();
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zonePushLeaf.name, "23_show_sleeping_benny", true);	
		ShowTipOnClick(m_zoneApplySleepingBenny, new string[]{"23_after_waterfall"});
		ShowTipOnClick(m_zoneTipSpider,          new string[]{"23_spider_1", "23_spider_2", "23_spider_3"});
		ShowTipOnClick(m_zoneTipBenny,           new string[]{"23_help_benny"});
		ShowTipOnClick(m_zoneTipSpirits,         new string[]{"23_spirits"});
		ShowTipOnClick(m_zone_bottle,            new string[]{"23_spirits"});
		m_zoneTipSpirits.cursor = Cursor.Type.Default;

		// The web tip text depends on whether the dialog flag is already set.
		if(!GameState.Has("23_after_tim_dialog"))
		{
			ShowTipOnClick(m_zoneTipWeb,  new string[]{"23_web_1", "23_web_2"});
		}
		else
		{
			ShowTipOnClick(m_zoneTipWeb,  new string[]{"23_web_after_tim_dialog"});
		}



		AudioSystem.PlayInternoise( "23/23_mg_idle");
		
		m_returnLocationID      = "23_living_tree";

		m_webOut.Stop();
		m_webOut.Hide();

		m_corkAnim.Stop();
		m_corkAnim.Hide();

		m_animationBenny.StopAndHide();
		// waterfall
		m_animationWaterfall.Stop();

		m_zonePushLeaf.onMouseClick = OnZonePushLeafClick;
		m_zonePushLeaf.cursor = Cursor.Type.HandAnimated;

		m_zoneApplySleepingBenny.Hide();
		m_zoneTipBenny.Hide();
		m_zoneTipSpirits.Hide();
		m_zone_bottle.Hide();
		m_zone_web.Hide();
		m_zone_get_bottle.Hide();
		// The cork is a trigger, so it does not block glows; it becomes solid once the game is
		// done.
		m_cork.collider.isTrigger = true;
		m_cork.Hide();

		// This maps screen pixels to a 1024×768 space; for example, on a 2048×1536 screen the
		// mouse at (1000, 600) maps to (500, 300).
		m_mouseScale = new Vector3(1024f/Screen.width, 768f/Screen.height, 1);
	}
	
	public override void  Start()
	{
		base.Start();
		
		Physics.IgnoreLayerCollision(0,0, false);
		// These are the resting positions of the glows inside the bottle, each keeping its own z;
		// they are used when restoring a finished game and by OnSkip. At least eight glows are
		// needed.
		m_spiritCoords = new Vector3[8];
		m_spiritCoords[0] = new Vector3(-595, -508, m_glows[0].transform.localPosition.z);
		m_spiritCoords[1] = new Vector3(-634, -526, m_glows[1].transform.localPosition.z);
		m_spiritCoords[2] = new Vector3(-645, -550, m_glows[2].transform.localPosition.z);
		m_spiritCoords[3] = new Vector3(-788, -527, m_glows[3].transform.localPosition.z);
		m_spiritCoords[4] = new Vector3(-663, -439, m_glows[4].transform.localPosition.z);
		m_spiritCoords[5] = new Vector3(-587, -469, m_glows[5].transform.localPosition.z);
		m_spiritCoords[6] = new Vector3(-718, -566, m_glows[6].transform.localPosition.z);
		m_spiritCoords[7] = new Vector3(-719, -498, m_glows[7].transform.localPosition.z);

		
		// The glows pass through the security collider until OnTriggerStay re-enables collision
		// for each glow that is inside the bottle.
		foreach(mg23_glows glow in m_glows)
		{
			Physics.IgnoreCollision(glow.collider, m_bottleSecurityCollider, true);
		}

		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		// Play stays off until the bottle is applied.
		readyToPlay = false;


		AddFindToolTask("23_clown_part", m_layerClow_head_piece.gameObject,  m_zone_get_Clow_head_piece, 
		                task =>
		{
			m_zoneApplySleepingBenny.Show();
			if (!task.complete)
			{
				GameState.Set("23_take_clown_part", true);
			}
		});

		AddApplyToolTask("22_sleeping_benny", m_zoneApplySleepingBenny, task =>
		{
			m_zoneApplySleepingBenny.Hide();
			m_zoneTipBenny.Show();

			m_animationBenny.ShowAndPlay();
			PlaySound("23/benny_idle", true);

			if (!task.complete)
			{
				GameState.Set("23_show_sleeping_benny", true);
			}
		}, false);


		// if was swapped to MG
		if(GameState.Has("23_hide_benny_and_spider"))
		{
			StopSound("23/benny_idle");
			m_zonePushLeaf.Hide();
			m_zone_web.Show();
			m_zoneTipBenny.Hide();
			m_zoneTipSpider.Hide();
			m_zoneTipWeb.Hide();
			m_animationBenny.StopAndHide();
			m_spiderAnim.StopAndHide();
		}


		AddTriggerTask(m_zone_web, task =>
		{
			m_zone_web.Hide();
			m_zone_bottle.Show();
			m_webAnim.StopAndHide();

			// Removing the web releases the glows so that physics moves them.
			foreach(mg23_glows glow in m_glows)
			{
				glow.fixedPosition = false;
			}

			if(!task.complete)
			{
				
				PlaySound("23/23_web_out", false);
				GameState.Set("23_take_off_web", true);
				m_webOut.ShowAndPlay();
				m_webOut.onFinish = a =>
				{
					m_webOut.Hide();

					m_zoneTipSpirits.Show();
					ShowTip("23_no_web");
				};
			}
			else
			{
				m_zoneTipSpirits.Show();
			}
		}, Cursor.Type.HandAnimated);

		// The security collider stays a trigger until the bottle is applied; the bottle task then
		// makes it and the bottle colliders solid to hold the glows.
		m_bottleSecurityCollider.isTrigger = true;

		AddApplyToolTask("22_bottle", m_zone_bottle, task =>
		{
			m_bottleSecurityCollider.isTrigger = false;
			m_zone_bottle.Hide();
			foreach(Sprite bottleSprite in m_bottleSprites)
			{
				ShowItemForTask(bottleSprite, task);
			}
			foreach(BoxCollider collider in m_bottleColliders)
			{
				collider.isTrigger = false;
			}
			GenericPanel<MinigamePanel>.Show();
			GenericPanel<InventoryPanel>.Hide();
			readyToPlay = true;
			
			if (!task.complete)
			{
				
				PlaySound("23/placed_bottle", false);
				GameState.Set("23_show_bottle", true);
			}
		}, false);
		
		// When restoring a finished game, the glows are snapped to their resting positions, the
		// cork is shown rewound, and the bottle is offered for pickup.
		if(GameState.Has("23_mg_done"))
		{
			m_cork.collider.isTrigger = false;
			m_zone_get_bottle.Show();
			GenericPanel<InventoryPanel>.Show();
			GenericPanel<MinigamePanel>.Hide();
			m_corkAnim.Show();
			m_corkAnim.Rewind(true);
			for(int i = 0; i<m_glows.Length; ++i)
			{
				m_glows[i].transform.localPosition = m_spiritCoords[i];
			}
		}
		AddFindToolTask("23_bottle_of_glows", m_bottleSprites[0].gameObject, m_zone_get_bottle, task => 
                        {
				// The minigame completes only the first time the bottle is taken.
				if(!task.complete)
				{
					GameState.Set("23_take_new_bottle", true);
					OnComplete();
				}
			});
	}

	void OnZonePushLeafClick(MouseResponder m)
	{
		m_zonePushLeaf.Hide();

		// With Benny shown, the leaf fades into the shower movie; otherwise, it plays the
		// waterfall and offers the leaf again afterwards.
		if(GameState.Has("23_show_sleeping_benny"))
		{
			GameState.Set("23_show_sleeping_benny", false);
			GameState.Set("23_hide_benny_and_spider", true);

			m_zoneTipBenny.Hide();
			m_zoneTipSpider.Hide();
			m_zoneTipWeb.Hide();
			m_zone_web.Show();

			m_movieFade.ShowAndFadeIn();
			// The movie starts 0.3 s after the fade begins and is given 8.13 s; its onFinish
			// removes Benny and the spider.
			AddTimer(0.3f, t => 
			         {
				StopSound("23/benny_idle");
				PlaySound("23/benny_eat", false);
				PlayMovie("23_benny_shower", 8.13f).onFinish = ()=>
				{
					StopSound("23/benny_eat");
					m_movieFade.FadeOutAndHide();
					m_animationBenny.StopAndHide();
					m_spiderAnim.StopAndHide();
				};
			});
		}
		else
		{
			PlaySound("23/waterfall", false);
			m_animationWaterfall.Play();
			m_animationWaterfall.onFinish = (CompositionSequence a)=>
			{
				m_zonePushLeaf.Show();
				ShowTip("23_after_waterfall");
			};
		}
	}
	
	public void AutoComplete()
	{
		GameState.Set("23_take_clown_part",  true);
		// This flag is cleared to match the state that OnZonePushLeafClick leaves after the movie.
		GameState.Set("23_show_sleeping_benny", false);
		GameState.Set("23_hide_benny_and_spider", true);
		GameState.Set("23_show_bottle", true);
		GameState.Set("23_take_off_web", true);
		GameState.Set("23_mg_done", true);
	}

	public override void  OnSkip()
	{
		// The skip acts only if at least one of these flags is missing.
		if (!(GameState.Has("23_take_clown_part") &&
		      GameState.Has("23_show_sleeping_benny") &&
		      GameState.Has("23_hide_benny_and_spider") &&
		      GameState.Has("23_show_bottle") &&
		      GameState.Has("23_take_off_web") &&
		      GameState.Has("23_mg_done")))
		{
			AutoComplete();


			for(int i = 0; i < m_glows.Length; ++i)
			{
				// Every glow moves to its resting position over 0.3 s; only the last glow's
				// sequence then parents all glows to the bottle, plays the cork and offers the
				// bottle.
				if(i < m_glows.Length-1)
				{
					m_glows[i].RunAction(Actions.LocalMoveTo.Create(0.3f, m_spiritCoords[i]));
				}
				else
				{
					m_glows[i].RunAction(Actions.Sequence.Create(
						Actions.LocalMoveTo.Create(0.3f, m_spiritCoords[i]),
						Actions.CallFunc.Create( ()=>
						                        {
						                        	foreach(mg23_glows glow in m_glows)
													{
														glow.transform.parent = m_bottleSprites[0].transform;
													}
													PlaySound("23/23_cork", false);
													m_corkAnim.ShowAndPlay();
													m_cork.collider.isTrigger = false;
													m_zone_get_bottle.Show();
													GenericPanel<InventoryPanel>.Show();
													GenericPanel<MinigamePanel>.Hide();
						                        })
						));
				}
			}
		}
		
	}

	public override void  OnComplete()
	{
		AutoComplete();
		// Both tools are added before the inventory reload so that the panel shows them.
		Tools.Add("23_clown_part");
		Tools.Add("23_bottle_of_glows");
		
		InventoryPanel.Reload(true);
		base.OnComplete();
	}

	public void FixedUpdate()
	{

		m_mousePose = Input.mousePosition;
		m_mousePose.Scale(m_mouseScale);
		Vector3 newPose = m_mousePose;

		// A fixed z keeps the cursor glow in the plane of the other glows.
		newPose.z = -46.4408f;

		m_cursorglow.transform.localPosition = newPose;

		// Each free glow is pushed away from the cursor (force 300, radius 150) and, while outside
		// the bottle, from every other glow (force 300, radius 60).
		foreach(mg23_glows glow in m_glows)
		{
				if(glow != null && !glow.isCursor)
				{
					if(glow.fixedPosition == false)
						glow.rigidbody.AddExplosionForce(300,m_cursorglow.transform.localPosition, 150);
				}
			foreach(mg23_glows gelow in m_glows)
			{
				if(!glow.m_inBotle && !glow.isCursor && glow.getIndex != gelow.getIndex && glow.fixedPosition == false)
				{
					glow.rigidbody.AddExplosionForce(300, gelow.transform.localPosition, 60);
				}
			}
		}

		if(IsWin())
		{

			// The first win parents the glows to the bottle, sets the done flag and plays the
			// cork; the lines below then run on every later step as well.
			if(!GameState.Has("23_mg_done"))
			{
				foreach(mg23_glows glow in m_glows)
				{
					glow.transform.parent = m_bottleSprites[0].transform;
				}
				GameState.Set("23_mg_done", true);
				PlaySound("23/23_cork", false);
				m_corkAnim.ShowAndPlay();
			}

			m_cork.collider.isTrigger = false;
			m_zone_get_bottle.Show();
			
			GenericPanel<InventoryPanel>.Show();
			GenericPanel<MinigamePanel>.Hide();
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		// Space logs the names of the glows still outside the bottle.
		if(Input.GetKeyDown(KeyCode.Space))
		{
			foreach(mg23_glows glow in m_glows)
			{
				if(!glow.m_inBotle)
				{
					Debug.Log(glow.name);
				}
			}
		}
	}
}

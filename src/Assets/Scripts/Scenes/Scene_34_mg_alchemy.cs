/*
 * Runs the alchemy minigame. Powders and flintstone are applied in zooms, and once all are in
 * place the valves become playable. Valves pour colours into the central flask, which
 * ChangeFluidColor mixes, and valves 2, 3, 5 and 7 each complete one dust stage that advances the
 * acid flask. Start restores finished stages from GameState and wires every valve callback.
 * ValidateLayers reruns whenever a zoom closes. Reaching the fourth stage plays the final
 * animation and awards the acid tool. Skip and OnComplete finish through AutoComplete.
 */
using UnityEngine;

public class Scene_34_mg_alchemy : MinigameScene {

	[SerializeField] ActiveZone m_zoneZoomFunnelBlue;
	[SerializeField] ActiveZone m_zoneZoomFunnelGreen;
	[SerializeField] ActiveZone m_zoneZoomFunnelPink;
	[SerializeField] ActiveZone m_zoneZoomBurner;
	[SerializeField] ActiveZone m_zoneFindeAcid;

	[SerializeField] CompositionSequence m_animationApplyFlintstone;
	[SerializeField] CompositionSequence m_final_anim;
	
	[SerializeField] Sprite m_animationFire;
	[SerializeField] Sprite m_layerPowderBlue;
	
	[SerializeField] Sprite m_layerPowderGreen;
	[SerializeField] Sprite m_layerPowderPink;
	[SerializeField] Sprite m_layerPowderYellow;

	[SerializeField] Sprite m_layerWick;

	//Таблетки в колбах
	[SerializeField] Sprite m_ColbFluidBlue; 
	[SerializeField] Sprite m_ColbFluidGreen; 
	[SerializeField] Sprite m_ColbFluidYellow; 
	[SerializeField] Sprite[] m_ColbFlasks;

	//Одна справайт для окончания прохождения
	[SerializeField] Sprite m_need_disable;
	
	//Массив вентелей
	[SerializeField] mg34_valve[] m_valves;
	/// <summary>
	/// Indexed by valve number; entries 2, 3, 5 and 7 make sure each stage advances the acid flask
	/// only once, even when a valve is replayed or the stage was restored in Start.
	/// </summary>
	private bool[] m_can_flow = new bool[8];//Можно проливать данную жидкость

	[SerializeField] Sprite m_acidSprite;
	[SerializeField] mg34_acid_colb m_acidColb;

	bool m_win;
	//Последние содержавшие колбу цвет
	public enum ColbStateColor {blue, yellow, green, pink, none}

	//Жидкость в колбе;0 - синяя, 1 - жёлтая, 2 - зелёная, 3 - розовая, 4 - пусто
	public ColbStateColor centrColbFluidColor = ColbStateColor.none;

	/// <summary>
	/// Valve 7 saves the central colour here before clearing it, so its finish handler and the
	/// valve's own finish check can still tell whether the flask was green.
	/// </summary>
	Scene_34_mg_alchemy.ColbStateColor m_tmpColor;
	public Scene_34_mg_alchemy.ColbStateColor getTmpColor
	{
		get{return m_tmpColor;}
	}
		
	//Смена цвета жижки в результате видоизменения содержимого колбы
	public void ChangeFluidColor(Scene_34_mg_alchemy.ColbStateColor newColor)
	{
		
		// Blue onto yellow or yellow onto blue gives green. Pouring the same colour, or into an
		// empty flask, keeps that colour. Green and none empty the flask. Other pairs, such as
		// blue onto green, leave it unchanged. For example, yellow then blue shows only the green
		// fluid.
		switch(newColor)
		{
		case ColbStateColor.blue:
			if(centrColbFluidColor == ColbStateColor.none || centrColbFluidColor == ColbStateColor.blue)
			{
				centrColbFluidColor = newColor;
				m_ColbFluidBlue.Show();
				m_ColbFluidGreen.Hide();
				m_ColbFluidYellow.Hide();
			}
			else if(centrColbFluidColor == ColbStateColor.yellow)
			{
				centrColbFluidColor = ColbStateColor.green;
				m_ColbFluidBlue.Hide();
				m_ColbFluidGreen.Show();
				m_ColbFluidYellow.Hide();
			}
			break;
		case ColbStateColor.yellow:
			if(centrColbFluidColor == ColbStateColor.none || centrColbFluidColor == ColbStateColor.yellow)
			{
				centrColbFluidColor = newColor;
				m_ColbFluidBlue.Hide();
				m_ColbFluidGreen.Hide();
				m_ColbFluidYellow.Show();
			}
			else if(centrColbFluidColor == ColbStateColor.blue)
			{
				centrColbFluidColor = ColbStateColor.green;
				m_ColbFluidBlue.Hide();
				m_ColbFluidGreen.Show();
				m_ColbFluidYellow.Hide();
			}
			break;
		case ColbStateColor.green:
			centrColbFluidColor = ColbStateColor.none;
			m_ColbFluidBlue.Hide();
			m_ColbFluidGreen.Hide();
			m_ColbFluidYellow.Hide();
			break;
		case ColbStateColor.none:
			centrColbFluidColor = newColor;
			m_ColbFluidBlue.Hide();
			m_ColbFluidGreen.Hide();
			m_ColbFluidYellow.Hide();
			break;
		// Pink has no case of its own, so it lands here and empties the flask.
		default :
			centrColbFluidColor = ColbStateColor.none;
			m_ColbFluidBlue.Hide();
			m_ColbFluidGreen.Hide();
			m_ColbFluidYellow.Hide();
			break;
		}
	}

	public override void Awake( )
	{
		base.Awake( );
		AudioSystem.PlayInternoise("34/34_mg_idle");
		
		CreateZoomLink( m_zoneZoomFunnelBlue, "34_zoom_funnel_blue" );
		CreateZoomLink( m_zoneZoomFunnelGreen, "34_zoom_funnel_green" );
		CreateZoomLink( m_zoneZoomFunnelPink, "34_zoom_funnel_pink" );
		CreateZoomLink( m_zoneZoomBurner, "34_zoom_burner" );
		
		m_returnLocationID = "34_alchemy_room";

		m_layerPowderBlue.Hide();
		m_layerPowderGreen.Hide();
		m_layerPowderPink.Hide();
		m_layerWick.Hide();
		m_animationApplyFlintstone.StopAndHide();
		m_animationFire.Hide();
	}
	
	public override void Start( )
	{
		base.Start ( );
		m_acidSprite.Hide();

		// Stays false until ValidateLayers finds every required flag.
		readyToPlay = false;
		m_final_anim.StopAndHide ();
		
		for(int i = 0; i< m_can_flow.Length; i++)
			m_can_flow[i] = false;
		
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();

		m_zoneFindeAcid.Hide();
		
		ValidateLayers();

		if( GameState.Has("34_blue_powder_applied") && GameState.Has("34_green_powder_applied" ) && GameState.Has("34_pink_powder_applied")
		   &&GameState.Has("34_flintstone_applied"))
			m_zoneFindeAcid.Show();

		// Restores finished stages: each one hides its powder and appendix, marks its flow and
		// advances the acid flask. onWinState is assigned further down, so restoring all four
		// stages here reaches stage 4 without firing the win.
		if(GameState.Has("34_yellow_dust_complete"))
		{
			m_layerPowderYellow.Hide ();
			m_valves[2].HideAnimApendix ();
			m_can_flow[2] = true;
			m_acidColb.GoNextFluid ();
		}

		if(GameState.Has("34_green_dust_complete"))
		{
			m_layerPowderGreen.Hide ();
			m_can_flow[7] = true;
			m_valves[7].HideAnimApendix ();
			m_need_disable.gameObject.SetActiveRecursively(false);
			m_acidColb.GoNextFluid ();
		}
		
		if(GameState.Has("34_pink_dust_complete"))
		{
			m_valves[5].HideAnimApendix ();
			m_layerPowderPink.Hide ();
			m_can_flow[5] = true;
			m_acidColb.GoNextFluid ();
		}
		
		if(GameState.Has("34_blue_dust_complete"))
		{
			m_valves[3].HideAnimApendix ();
			m_layerPowderBlue.Hide();
			m_can_flow[3] = true;
			m_acidColb.GoNextFluid ();
		}
		
		// Every valve reports its colour into the shared mix.
		foreach(mg34_valve valve in m_valves)
			valve.AnimCompit = ChangeFluidColor;

		// Adds an explosion sound to the first animation of valves 1 and 6 on top of the valve's
		// own finish handler.
		m_valves [1].fluidAnims [0].onFinish += 
		(CompositionSequence sequence) => {
			PlaySound("34/mg/boom_1");
		};

		m_valves [6].fluidAnims [0].onFinish += 
		(CompositionSequence sequence) => {
			PlaySound("34/mg/boom_2");
		};
		

		m_valves[2].onAnimStart = ()=>
		{
			m_layerPowderYellow.Hide ();
			PlaySoundAt("34/mg/finish_3", 2.067f);
		};



		m_valves[2].onAnimFinish = ()=> 
		{
			// The guard stops a repeated pour from advancing the acid flask twice; the flag is
			// written every time.
			if(!m_can_flow[2])
			{
				m_can_flow[2] = true;
				
				m_acidColb.GoNextFluid();
			}

			GameState.Set("34_yellow_dust_complete", true);
		};

		m_valves[7].onAnimStart = ()=>
		{
			// The colour is saved before the flask is emptied; only a green flask counts as
			// success and plays the finish sound.
			m_tmpColor = centrColbFluidColor;

			if(centrColbFluidColor == ColbStateColor.green)
            {
                PlaySound("34/34_mg_finish");
				m_layerPowderGreen.Hide();
            }
			
			centrColbFluidColor = ColbStateColor.none;
			m_ColbFluidBlue.Hide();
			m_ColbFluidGreen.Hide();
			m_ColbFluidYellow.Hide();
		};
		
		m_valves[7].onAnimFinish  = ()=> 
		{
			// Only a pour made while the flask was green completes the green stage; m_tmpColor is
			// then reset so a later pour is judged afresh.
			if(m_tmpColor == ColbStateColor.green)
			{
				if(!m_can_flow[7])
				{

					m_need_disable.gameObject.SetActiveRecursively(false);
					m_can_flow[7] = true;
					m_acidColb.GoNextFluid();
				}
				GameState.Set("34_green_dust_complete", true);
				m_tmpColor = ColbStateColor.none;
			}
		};

		m_valves[5].onAnimStart = ()=>
		{
			m_layerPowderPink.Hide ();
			PlaySoundAt("34/mg/finish", 2.067f);
		};
		
		
		
		m_valves[5].onAnimFinish  = ()=> 
		{
			if(!m_can_flow[5])
			{
				m_can_flow[5] = true;
				m_acidColb.GoNextFluid();
			}
			GameState.Set("34_pink_dust_complete", true);
		};

		m_valves[3].onAnimStart = ()=>
		{
			m_layerPowderBlue.Hide ();
			PlaySoundAt("34/mg/finish_2", 4.6f);
		};
		
		
		
		m_valves[3].onAnimFinish  = ()=> 
		{
			if(!m_can_flow[3])
			{
				m_can_flow[3] = true;
				m_acidColb.GoNextFluid();
			}
			GameState.Set("34_blue_dust_complete", true);
		};

		// Win sequence: valves stop taking input, and after 0.7 s the final animation plays. 0.2 s
		// later the flasks fade out and the acid sprite fades in. When the animation ends, the
		// tool is added and Complete is invoked 2 s later.
		m_acidColb.onWinState = ()=>
		{
			m_win = true;
			foreach(mg34_valve valv in m_valves)
				valv.ignoreMouse = true;

			m_zoneFindeAcid.Show();

			RunAction(Actions.Sequence.Create(
				Actions.Nop.Create(.7f),

				Actions.CallFunc.Create(()=>
				                        {
						m_final_anim.onFinish = (a)=>
						{
							Tools.Add("34_acid");
							InventoryPanel.Reload(true);
							ToolFoundScreen.FlyToPanel (m_acidSprite);
							// Complete calls base.OnComplete directly, so the normal win skips the
							// override's AutoComplete.
							Invoke("Complete",2);
						};
		
					m_final_anim.ShowAndPlay ();
					AddTimer(.2f,(t)=>
					         {
						foreach(Sprite flask in m_ColbFlasks)
						{
							flask.Hide();
							flask.FadeOut();
						}
						m_acidColb.Hide();
						m_acidSprite.Show();
						m_acidSprite.FadeIn();
					});
				                        })
			));
		};
	}

	public override void OnZoomClose( ZoomScene zoom )
	{
		base.OnZoomClose( zoom );
		ValidateLayers();
	}

	/// <summary>
	/// Shows the layer for each applied item and lights the burner. The first time flintstone is
	/// seen it sets "34_fire" and plays the strike animation before the looping fire; later visits
	/// go straight to the loop.
	/// </summary>
	private void ValidateLayers( )
	{
		
		if( GameState.Has("34_blue_powder_applied") )
			m_layerPowderBlue.Show();
		
		if( GameState.Has("34_green_powder_applied" ) )
			m_layerPowderGreen.Show();
		
		if( GameState.Has( "34_pink_powder_applied" ) )
			m_layerPowderPink.Show();
		
		if( GameState.Has( "34_wick_applied" ) )
			m_layerWick.Show();
		
		if( GameState.Has("34_flintstone_applied") )
		{
			if(!GameState.Has("34_fire"))
			{
				GameState.Set("34_fire", true);
				PlaySound("34/flintstone");

				m_animationApplyFlintstone.ShowAndPlay();

				m_animationApplyFlintstone.onFinish = (a)=>
				{
					m_animationApplyFlintstone.Hide( );
					m_animationFire.Show();
					m_animationFire.PlayAnimation(ChangeType.StartToEndCycled);
				};
			}
			else
			{
				m_animationFire.Show();
				m_animationFire.PlayAnimation(ChangeType.StartToEndCycled);
			}
		}
		if( GameState.Has("34_blue_powder_applied") && GameState.Has("34_green_powder_applied" ) && GameState.Has("34_pink_powder_applied")
		   &&GameState.Has("34_flintstone_applied"))
		{
			// All inputs are present, so the minigame panel replaces the inventory and valves show
			// a hand cursor.
			readyToPlay = true;
			GenericPanel<InventoryPanel>.Hide();
			GenericPanel<MinigamePanel>.Show();
			foreach(mg34_valve val in m_valves)
				val.cursor = Cursor.Type.HandAnimated;
		}
		else
		{
			foreach(mg34_valve val in m_valves)
			{
				val.cursor = Cursor.Type.Zoom;
				// While any input is missing, clicking a valve shows a hint instead; the valve's
				// own click handler refuses to turn.
				val.onMouseClick += (a)=>{
					if(!GameState.Has("34_blue_powder_applied") || !GameState.Has("34_green_powder_applied" ) || !GameState.Has("34_pink_powder_applied")
					   ||!GameState.Has("34_flintstone_applied"))
						ShowTip("34_mg_alch_first_click");
				};
			}
		}
	}
	
	public override void OnSkip( )
	{
		// m_win keeps a skip from running AutoComplete twice or after a normal win.
		if( !m_win )
		{
			m_win = true;
			AutoComplete();
		}
	}

	/// <summary>
	/// Sets every flag, refreshes layers, then drives the valves by calling their click handler
	/// directly; the passed responder is not read by that handler. Valve 4's finish is rebound so
	/// valve 7 is clicked only after valve 4's animation ends. The acid is added directly.
	/// </summary>
	public void AutoComplete()
	{
		foreach ( mg34_valve valv in m_valves )
			valv.ignoreMouse = true;

		GameState.Set("34_wick_applied", true);
		GameState.Set ("34_flintstone_applied", true);
		GameState.Set("34_blue_powder_applied", true);
		GameState.Set( "34_green_powder_applied", true );
		GameState.Set( "34_pink_powder_applied", true );
		
		GameState.Set( "34_blue_dust_complete", true );
		GameState.Set( "34_pink_dust_complete", true );
		GameState.Set( "34_green_dust_complete", true );
		GameState.Set( "34_yellow_dust_complete", true );
		ValidateLayers();
		
		
		m_valves [2].onValveMouseClick (m_valves [2]);
		m_valves [3].onValveMouseClick (m_valves [2]);
		m_valves [5].onValveMouseClick (m_valves [2]);
		m_valves [0].onValveMouseClick (m_valves [2]);

		m_valves[4].onAnimFinish = ()=> m_valves [7].onValveMouseClick (m_valves [2]);
		
		m_valves [4].onValveMouseClick (m_valves [2]);

		Tools.Add("34_acid");
		InventoryPanel.Reload(true);
	}

	/// <summary>
	/// Target of the delayed Invoke in the win sequence.
	/// </summary>
	public void Complete()
	{
		base.OnComplete();
	}
	
	
	public override void OnComplete( )
	{
		// Fills all state first so finishing through this path leaves the scene solved.
		AutoComplete ();
		foreach ( mg34_valve valv in m_valves )
			valv.ignoreMouse = true;
		base.OnComplete( );
	}

}

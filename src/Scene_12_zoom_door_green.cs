/*
 * Drives the green-door location. Awake hides the portals and the one-shot animations, and Start
 * registers a beholder eye, applies the saved flags through ValidateLayers and starts the looping
 * ambient animations. ValidateLayers runs again every time a zoom closes, so flags set inside
 * zooms, such as "12_board_down" and "12_put_key", show up on return. Each one-shot reveal is
 * guarded by a second flag ("12_hole_open", "12_opening_small"), so its sound and animation play
 * once; later visits get the final state directly.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene 12.
/// </summary>
public class Scene_12_zoom_door_green : QuestScene
{
	[SerializeField] ActiveZone m_zoneBoard = null;
	[SerializeField] ActiveZone m_zoneSmallDoor = null;
	[SerializeField] ActiveZone m_zoneTipPortalToLake = null;

	[SerializeField] CompositionSequence m_animationBoardCycle = null;
	[SerializeField] CompositionSequence m_animationBoardDown = null;
	[SerializeField] CompositionSequence m_animationHoleOpen = null;
	[SerializeField] CompositionSequence m_animationDrop = null;

	[SerializeField] CompositionSequence m_animationButterflyGreenFly = null;
	[SerializeField] CompositionSequence m_animationButterflyGreenIdle = null;
	[SerializeField] CompositionSequence m_animationButterflyRedFly = null;
	[SerializeField] CompositionSequence m_animationButterflyRedIdle = null;

	[SerializeField] Sprite m_layerDoorSmall = null;

	[SerializeField] ActiveZone m_portalForwardDreamworld3 = null;
	[SerializeField] ActiveZone m_portalForwardMagicForest = null;

	[SerializeField] ActiveZone m_zoneEyeHide   = null;
	[SerializeField] ActiveZone m_zoneEyeIdle   = null;
	[SerializeField] CompositionSequence m_eyeCome = null;
	[SerializeField] CompositionSequence m_eyeHide = null;
	[SerializeField] CompositionSequence m_eyeIdle = null;

	public override void Awake()
	{
		base.Awake ();
		// Until the board is lowered, m_returnLocationID points at 12_dreamworld_2_green;
		// OnZoomClose clears it once "12_board_down" appears.
		if (!GameState.Has("12_board_down"))
		{
		    m_returnLocationID = "12_dreamworld_2_green";
		}
		
		m_layerDoorSmall.Hide();
		AudioSystem.PlayInternoise("12/12_green_idle");

		RegisterClosesApplyTool( "14_weight", m_zoneBoard );
		
		CreateLevelLink(m_portalForwardMagicForest, "22_magic_forest", Cursor.Type.MoveRightUp);
		CreateLevelLink("portal_back", "12_dreamworld_2_green", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardDreamworld3, "16_dreamworld_3", Cursor.Type.MoveLeftUp);
		CreateZoomLink( m_zoneBoard, "12_zoom_board" );
		CreateZoomLink( m_zoneSmallDoor, "12_zoom_small_door" );

		ShowTipOnClick(m_zoneTipPortalToLake, new string[]{"12_go_lake_again"});
		
		// Both forward portals start hidden so that ValidateLayers alone decides from the flags
		// whether they appear.
		m_portalForwardDreamworld3.Hide();
		m_portalForwardMagicForest.Hide();
		
		// The butterfly fly animations are shown later only by PlayRandomAnimationButterfly, and
		// the board and hole animations only by ValidateLayers.
		m_animationBoardDown.Stop();
		m_animationBoardDown.Hide();
		m_animationHoleOpen.Stop();
		m_animationHoleOpen.Hide();
		m_animationButterflyGreenFly.Stop();
		m_animationButterflyGreenFly.Hide();
		m_animationButterflyRedFly.Stop();
		m_animationButterflyRedFly.Hide();
	}

	public override void Start()
	{
		base.Start ();
		// Eye number 24 is the single eye this scene adds, and 1 is passed as the level count.
		Beholder.AddBeholderEye(name, 24, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.SetLevelBeholdersCount(name, 1);
		
		ValidateLayers ();
		
		// Because PlayRandomAnimation is subscribed to onFinish, each run of the drop animation
		// starts the next one with a new random value from 5 to 10; the direct call below starts
		// the first run.
		m_animationDrop.onFinish += PlayRandomAnimation;
		PlayRandomAnimation (m_animationDrop);
		PlayRandomAnimationButterfly (m_animationButterflyGreenIdle, m_animationButterflyGreenFly);
		PlayRandomAnimationButterfly (m_animationButterflyRedIdle, m_animationButterflyRedFly);
	}
	
	public override void OnZoomClose (ZoomScene zoom)
	{
		if( GameState.Has("12_board_down") )
		{
			// The return location is cleared before base.OnZoomClose, so the base call already
			// sees the empty value if it reads it.
			m_returnLocationID = string.Empty;
		}
	    	base.OnZoomClose(zoom);	 
		// Rerun here so that flags set inside the zoom just closed change this scene immediately.
		ValidateLayers ();
	}
	
	void ValidateLayers()
	{
		if( GameState.Has("12_board_down") )
		{
			m_animationBoardCycle.Stop();
			m_animationBoardCycle.Hide();
			
			// "12_hole_open" is set at once, so the sound, zoom-out and board animation play only
			// the first time; every later call takes the else branch and shows the open hole
			// directly.
			if(!GameState.Has("12_hole_open"))
			{
				GameState.Set("12_hole_open",true);
				ZoomOut(m_animationBoardDown.duration);
				PlaySound("12/12_board_downing",false);
				
				m_animationBoardDown.ShowAndPlay();
				// onFinish is assigned, not added, so it replaces any earlier handler; at the end
				// of the animation the board is swapped for the hole and the Dreamworld 3 portal
				// appears.
				m_animationBoardDown.onFinish = delegate(CompositionSequence a)
				{
					m_animationBoardDown.Hide();
					m_animationHoleOpen.ShowAndPlay();
					m_portalForwardDreamworld3.Show();
				};
			}
			else
			{
				m_animationHoleOpen.Show();
				m_animationHoleOpen.Play();
				m_portalForwardDreamworld3.Show();
			}
		}
		
		if( GameState.Has("12_put_key") )
		{
		    // "12_opening_small" marks that the door sound has played; the first time, the door
		    // layer and portal appear after a timer of 1, and afterwards they appear immediately.
		    if(!GameState.Has("12_opening_small"))
		    {
			GameState.Set("12_opening_small",true);
			PlaySound("12/12_open_small_door",false);
			
			AddTimer(1,delegate(Timer task)
			{
			    m_layerDoorSmall.Show();
			    m_portalForwardMagicForest.Show();
			});
		    }
		    else
		    {
			m_layerDoorSmall.Show();
			m_portalForwardMagicForest.Show();
		    }
		}

		// Checked after the key block so that these Hide calls override the immediate Show calls
		// above once "22_finished" is set.
		if( GameState.Has("22_finished") )
		{
			m_portalForwardMagicForest.Hide();
			m_layerDoorSmall.Hide();
		}
	}

	/// <summary>
	/// Hides idle and plays fly; when fly ends, idle plays again and a timer with
	/// Randomizer.Int(3,8) schedules the next call, so the pair alternates. Assigning onFinish on
	/// every call replaces the handler instead of stacking copies.
	/// </summary>
	void PlayRandomAnimationButterfly(CompositionSequence idle, CompositionSequence fly)
	{
		idle.Stop();
		idle.Hide();
		fly.Show();
		fly.Play();

		fly.onFinish = delegate(CompositionSequence a) {
			fly.Hide();
			idle.Show();
			idle.Play();
			AddTimer(Randomizer.Int(3,8), delegate(Timer t) {
				PlayRandomAnimationButterfly(idle, fly);
			});
		};
	}

	/// <summary>
	/// Used both as the first call and as the onFinish handler, so each finished run starts the
	/// next at a random value from 5 to 10.
	/// </summary>
	void PlayRandomAnimation(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(5,10));
	}
}

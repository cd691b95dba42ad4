/*
 * Sets up the clown-head street scene. Awake registers hints, tool closures and links to other
 * levels and zooms, and hides the mouth, tongue, Benny, cap and forward portal. Start adds two
 * beholder eyes and calls Validatelayers, which shows or hides layers from GameState keys.
 * OnZoomClose calls it again after each zoom closes, so keys set inside zooms, such as
 * 05_apply_clown_part from the forehead zoom, take effect right away. Each frame, DoUpdate eases
 * the eyes layer toward an offset that follows the mouse.
 */
using System;

using UnityEngine;
using TI;

public class Scene_05_head_street : QuestScene
{
	#region Fields

	[SerializeField] private Sprite m_layerMouth = null;
	[SerializeField] private Sprite m_layerTongue = null;
	[SerializeField] private Sprite m_layerEyes = null;
	[SerializeField] private Sprite m_animationBenny = null;
	[SerializeField] private Sprite m_layerElectricCap = null;
	[SerializeField] private ActiveZone m_portalForward = null;
	[SerializeField] private ActiveZone m_zoneSand = null;
	[SerializeField] private ActiveZone m_zoneForehead = null;
	[SerializeField] private ActiveZone m_zoneBenny = null;
	[SerializeField] private ActiveZone m_zoneTipLeftEye = null;
	[SerializeField] private ActiveZone m_zoneTipRightEye = null;

	// eye 6
	[SerializeField] private Sprite m_eyeCome6 = null;
	[SerializeField] private Sprite m_eyeHide6 = null;
	[SerializeField] private Sprite m_eyeIdle6 = null;
	[SerializeField] private ActiveZone m_zoneEyeHide6 = null;
	[SerializeField] private ActiveZone m_zoneEyeIdle6 = null;

	// eye 7
	[SerializeField] private Sprite m_eyeCome7 = null;
	[SerializeField] private Sprite m_eyeHide7 = null;
	[SerializeField] private Sprite m_eyeIdle7 = null;
	[SerializeField] private ActiveZone m_zoneEyeHide7 = null;
	[SerializeField] private ActiveZone m_zoneEyeIdle7 = null;

	[SerializeField] private CompositionSequence m_animationHole = null;
	
	private Vector2 m_eyesBase = Vector2.zero;
	private Vector2 m_eyesTarget = Vector2.zero;
	
	#endregion

	#region Unity events

	override public void Awake ()
	{
		base.Awake ();

		// Registers the Benny zone for the mini-quest hint under key 03_first_benny_show. If that
		// key is stored as true, it is reset to false on every load of the scene.
		GlobalHint.RegisterMiniQuestInfo (name, m_zoneBenny.name, "03_first_benny_show");
		if ((bool)GameState.Get ("03_first_benny_show", false)) GameState.Set("03_first_benny_show", false);

		// The return location is set only while the clown part is not yet applied. It matches the
		// back portal's target, which is the green variant once 06_finished exists. OnZoomClose
		// clears it after the part is applied.
		if (!GameState.Has("05_apply_clown_part"))
		{
			m_returnLocationID = GameState.Has("06_finished") ? "03_dreamworld_green" : "03_dreamworld";
		}

		RegisterClosesApplyTool ("03_butterfly", m_zoneBenny);
		RegisterClosesApplyTool ("04_sieve", m_zoneSand);

		AudioSystem.PlayInternoise("05/05_idle");
		
		ShowTipOnClick("zone_tip_clown", "05_clown");

		CreateLevelLink ("portal_back", GameState.Has("06_finished")  ? "03_dreamworld_green": "03_dreamworld", Cursor.Type.MoveDown);
		CreateLevelLink (m_portalForward, "26_amusement_entrance", Cursor.Type.MoveRightUp);
		
		CreateZoomLink (m_zoneSand, "05_zoom_sand");
		CreateZoomLink (m_zoneBenny, "05_zoom_benny");
		CreateZoomLink (m_zoneForehead, "05_zoom_forehead");

		m_layerMouth.Hide ();
		m_layerTongue.Hide ();
		m_zoneBenny.Hide ();
		m_portalForward.Hide ();
		m_animationBenny.Hide ();
		m_layerElectricCap.Hide ();
	}

	override public void Start ()
	{
		base.Start ();

		Beholder.AddBeholderEye (name, 6, m_zoneEyeHide6, m_eyeHide6, m_eyeCome6, m_zoneEyeIdle6, m_eyeIdle6);
		Beholder.AddBeholderEye (name, 7, m_zoneEyeHide7, m_eyeHide7, m_eyeCome7, m_zoneEyeIdle7, m_eyeIdle7);
		Beholder.SetLevelBeholdersCount (name, 2);

		ShowTipOnClick (m_zoneTipLeftEye, "05_clown_eyes");
		ShowTipOnClick (m_zoneTipRightEye, "05_clown_eyes");

		// Read in Start, after Awake has run, as the rest position the eyes move around.
		m_eyesBase = m_layerEyes.pos;
		
		Validatelayers ();
	}
	
	override public void OnZoomClose (ZoomScene zoom)
	{
		if (GameState.Has ("05_apply_clown_part"))
		{
			m_returnLocationID = string.Empty;
		}
		base.OnZoomClose (zoom);
		Validatelayers ();
	}
	
	override public void DoUpdate (float timeDelta)
	{
		base.DoUpdate (timeDelta);
		
		// The offset is a fortieth of the mouse's distance from the base, clamped to ±30 per axis.
		// A mouse 400 units to the right gives x = 10, and any distance beyond 1200 stays at 30.
		Vector2 currentDiff = ((Vector2)Input.mousePosition - m_eyesBase) / 40f;
		currentDiff.x = Mathf.Clamp (currentDiff.x, -30, 30);
		currentDiff.y = Mathf.Clamp (currentDiff.y, -30, 30);
		
		m_eyesTarget = m_eyesBase + currentDiff;
		
		if (m_layerEyes.pos != m_eyesTarget)
		{
		    // Eases toward the target with factor timeDelta*2 instead of snapping. At 60 frames
		    // per second, each frame covers about 3.3% of the remaining gap.
		    m_layerEyes.pos = Vector2.Lerp (m_layerEyes.pos, m_eyesTarget, timeDelta * 2);
		}
	}
	
	#endregion

	#region Private

	/// <summary>
	/// The checks run in this order so that later keys override earlier ones. 05_benny_get_out
	/// hides the animation shown for 06_finished, and 05_zoom_benny_complete then hides the zone
	/// and cap.
	/// </summary>
	private void Validatelayers ()
	{
		if (GameState.Has("06_finished"))
		{
			m_zoneBenny.Show ();
			m_animationBenny.Show ();
			m_animationBenny.PlayAnimation (ChangeType.EndToStartCycled);
		}
				
		if (GameState.Has ("05_benny_get_out"))
		{
			m_animationBenny.StopAnimation ();
			m_animationBenny.Hide ();
			m_layerElectricCap.Show ();
		}

		if (GameState.Has ("05_zoom_benny_complete"))
		{
			m_zoneBenny.Hide ();
			m_layerElectricCap.Hide ();
		}
		
		if (GameState.Has("05_apply_clown_part")) 
		{
			m_animationHole.StopAndHide ();
			
			if (!GameState.Has ("05_mouth_opening")) 
			{
				// The key is set before the movie starts. A later call from OnZoomClose or Start
				// then takes the else branch and shows the open mouth without replaying the movie.
				GameState.Set("05_mouth_opening", true);
				
				ZoomOut (0.3f);
				m_movieFade.ShowAndFadeIn ();

				AddTimer (0.3f, delegate(Timer t) 
				{
					PlaySound("05/open_mouth", false);
					PlayMovie ("05_open_mouth", 4).onFinish = delegate() 
					{
						StopSound("05/open_mouth");

						m_movieFade.FadeOutAndHide ();
						
						m_portalForward.Show();
						m_layerMouth.Show();
						m_layerTongue.Show();		
					};
				});
			}
			else
			{
				m_portalForward.Show();
				m_layerMouth.Show();
				m_layerTongue.Show();
			}
			
		}
		
		// Runs last, so after 27_finished the portal shown by the clown-part else branch is hidden
		// again.
		if (GameState.Has ("27_finished"))
		{
			m_portalForward.Hide();
		}
	}
	
	#endregion
}

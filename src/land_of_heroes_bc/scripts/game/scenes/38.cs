/*
 * Tuareg village location with links back to the desert and into the house, plus door, snag and
 * wall zooms. The forward portal stays hidden until ValidateLayers, run at Start and after each
 * zoom closes, finds 38_open_door, which the door zoom sets. The door animation plays once,
 * guarded by 38_door_opening; later runs rewind it and show the portal at once. A rolling stone
 * animation replays at random intervals.
 */
using UnityEngine;
using System;

public class Scene_38_tuareg_village : QuestScene {
	[SerializeField]
	private ActiveZone m_portalForwardTuaregHouseInside	= null;
	[SerializeField]
	private ActiveZone m_zoneZoomDoor					= null;
	[SerializeField]
	private ActiveZone m_zoneZoomSnag					= null;
	[SerializeField]
	private ActiveZone m_zoneZoomWall					= null;
	[SerializeField]
	private ActiveZone m_zoneTipTower					= null;
	[SerializeField]
	private ActiveZone m_zoneTipTree					= null;
	
	[SerializeField]
	private Sprite m_layerSand							= null;
	
	[SerializeField]
	private CompositionSequence m_animationDoorOpening	= null;
	[SerializeField]
	private CompositionSequence m_animationRollingStone	= null;
	
	[SerializeField]
	private ActiveZone m_zoneEyeFlyHide					= null;
	[SerializeField]
	private ActiveZone m_zoneEyeFlyIdle					= null;
	[SerializeField]
	private CompositionSequence m_eyeFlyCome			= null;
	[SerializeField]
	private CompositionSequence m_eyeFlyHide			= null;
	[SerializeField]
	private CompositionSequence m_eyeFlyIdle			= null;
	
	[SerializeField]
	private Sprite m_layerMask							= null;
	
	[SerializeField]
	private ActiveZone m_zoneEyeLarvaHide				= null;
	[SerializeField]
	private ActiveZone m_zoneEyeLarvaIdle				= null;
	[SerializeField]
	private CompositionSequence m_eyeLarvaCome			= null;
	[SerializeField]
	private CompositionSequence m_eyeLarvaHide			= null;
	[SerializeField]
	private CompositionSequence m_eyeLarvaIdle			= null;
	
	public override void Awake() {
		base.Awake();
		
		m_returnLocationID = "35_desert";
		
		CreateLevelLink("portal_back", "35_desert", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardTuaregHouseInside, "39_tuareg_house_inside", Cursor.Type.MoveUp);
		
		CreateZoomLink(m_zoneZoomDoor, "38_zoom_door");
		CreateZoomLink(m_zoneZoomSnag, "38_zoom_snag");
		CreateZoomLink(m_zoneZoomWall, "38_zoom_wall");
		
		ShowTipOnClick(m_zoneTipTower, new string[]{ "38_tower" });
		ShowTipOnClick(m_zoneTipTree, new string[]{ "38_tree" });
		
		m_portalForwardTuaregHouseInside.Hide();
		m_animationDoorOpening.Stop();
	}
	
	public override void Start() {
		base.Start();
		
		Beholder.AddBeholderEye(name, 103, m_zoneEyeFlyHide, m_eyeFlyHide, m_eyeFlyCome, m_zoneEyeFlyIdle, m_eyeFlyIdle);
		Beholder.AddBeholderEye(name, 104, m_zoneEyeLarvaHide, m_eyeLarvaHide, m_eyeLarvaCome, m_zoneEyeLarvaIdle, m_eyeLarvaIdle);
		// The count is 6: eyes 103 and 104 here, 105 to 107 in the snag zoom and 108 in the wall
		// zoom.
		Beholder.SetLevelBeholdersCount(name, 6);
		
		// Clicking the hiding fly eye also hides the mask layer.
		m_zoneEyeFlyHide.onMouseClick += delegate(MouseResponder a) {
			m_layerMask.Hide();
		};
		
		ValidateLayers();
		
		// The onFinish handler calls RandomAnimation again, so the stone keeps replaying; the
		// direct call starts the first cycle.
		m_animationRollingStone.onFinish += RandomAnimation;
		RandomAnimation(m_animationRollingStone);
	}
	
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	
	private void ValidateLayers() {
		if ( GameState.Has("38_open_door") ) {
			m_layerSand.Hide();
			
			if ( !GameState.Has("38_door_opening") ) {
				GameState.Set("38_door_opening", true);
				
				// The zoom-out lasts as long as the door animation, so both end together before
				// the portal appears.
				ZoomOut(m_animationDoorOpening.duration);
				PlaySound("38/open_door", false);
				m_animationDoorOpening.Play();
				m_animationDoorOpening.onFinish = delegate(CompositionSequence a) {
					m_portalForwardTuaregHouseInside.Show();
				};
			} else {
				m_animationDoorOpening.Rewind(true);
				m_portalForwardTuaregHouseInside.Show();
			}
		}
	}
	
	private void RandomAnimation(CompositionSequence seq) {
		// Each replay is scheduled through PlayAt with a random value from 5 to 15.
		seq.PlayAt(Randomizer.Float(5.0f, 15.0f));
	}
}

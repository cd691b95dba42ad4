/*
 * The main scene for location 29 starts dark and has several one-time transitions driven by
 * GameState flags that its zoom scenes set. Awake wires the links and hides everything that
 * appears later. Start registers three beholder eyes and then calls ValidateLayers. ValidateLayers
 * runs again each time a zoom closes, and for each flag it finds, it either plays a transition
 * once or restores that transition's finished state. Each transition is guarded by a second flag
 * that is set before it plays, so later calls take the restore branch.
 */
using UnityEngine;

public class Scene_29_scary_room : QuestScene {

	/// <summary>
	/// Eye numbers serve as beholder ids and as suffixes of the "show_big_beholder_" state keys
	/// checked in ShowLightLayers.
	/// </summary>
	int eye1num = 71;
	int eye2num = 72;
	int eye3num = 73;

	[SerializeField] ActiveZone m_portalMgColorWays;
	[SerializeField] ActiveZone m_zoneZoomCerber;
	[SerializeField] ActiveZone m_zoneZoomWinch;
	[SerializeField] ActiveZone m_zoneZoomWell;
	[SerializeField] ActiveZone m_zoneZoomDracula;
	[SerializeField] ActiveZone m_zoneZoomSwitch;
	[SerializeField] ActiveZone m_zoneZoomWall;
	[SerializeField] ActiveZone m_zonePushSkeleton;
	[SerializeField] ActiveZone m_zoneTipNoLight;

	[SerializeField] Sprite m_layerCoffinOpened;
	[SerializeField] Sprite m_layerCerber;
	[SerializeField] Sprite m_layerLightBone;
	[SerializeField] Sprite m_layerLightConnectors;
	[SerializeField] Sprite m_layerArrow;
	[SerializeField] Sprite m_layerWellArrow;

	[SerializeField] CompositionSequence m_animationDark;
	[SerializeField] CompositionSequence m_animationLight;
	[SerializeField] CompositionSequence m_animationGateOpening;
	[SerializeField] CompositionSequence m_animationGrateLeftOpening;
	[SerializeField] CompositionSequence m_animationMechanism;
	[SerializeField] CompositionSequence m_animationWinchHandle;
	[SerializeField] CompositionSequence m_animationSkeletonDark;
	[SerializeField] CompositionSequence m_animationSkeletonLight;

	[SerializeField] CompositionSequence m_eyeCome1;
	[SerializeField] CompositionSequence m_eyeHide1;
	[SerializeField] CompositionSequence m_eyeIdle1;
	[SerializeField] ActiveZone m_zoneEyeHide1;
	[SerializeField] ActiveZone m_zoneEyeIdle1;

	[SerializeField] CompositionSequence m_eyeCome2;
	[SerializeField] CompositionSequence m_eyeHide2;
	[SerializeField] CompositionSequence m_eyeIdle2;
	[SerializeField] ActiveZone m_zoneEyeHide2;
	[SerializeField] ActiveZone m_zoneEyeIdle2;

	[SerializeField] CompositionSequence m_eyeCome3;
	[SerializeField] CompositionSequence m_eyeHide3;
	[SerializeField] CompositionSequence m_eyeIdle3;
	[SerializeField] ActiveZone m_zoneEyeHide3;
	[SerializeField] ActiveZone m_zoneEyeIdle3;


	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "26_amusement_entrance";

		// Ties the well zoom zone to the "29_well_rope_enable" flag. The dracula and winch zooms
		// set that flag once the rope is taken and the sump is open, and the well zoom clears it
		// on entry.
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneZoomWell.name, "29_well_rope_enable");
		AudioSystem.PlayInternoise("29/29_dark_idle");

		CreateLevelLink("portal_back", "26_amusement_entrance", Cursor.Type.MoveDown);
		CreateMGLink(m_portalMgColorWays, "29_mg_color_ways");
		CreateZoomLink(m_zoneZoomCerber, "29_zoom_cerber");
		CreateZoomLink(m_zoneZoomWinch, "29_zoom_winch");
		CreateZoomLink(m_zoneZoomWell, "29_zoom_well");
		CreateFSZoomLink(m_zoneZoomDracula, "29_zoom_dracula");
		CreateZoomLink(m_zoneZoomSwitch, "29_zoom_switch");
		CreateZoomLink(m_zoneZoomWall, "29_zoom_wall");

		ShowTipOnClick(m_zoneTipNoLight, "29_no_light");
		m_zoneTipNoLight.cursor = Cursor.Type.Default;

		// These zones stay hidden until ValidateLayers or ShowLightLayers shows them for the
		// current flags.
		m_portalMgColorWays.Hide();
		m_zoneZoomCerber.Hide();
		m_zoneZoomWinch.Hide();
		m_zoneZoomWell.Hide();
		m_zoneZoomDracula.Hide();
		m_zoneZoomWall.Hide();

		m_zonePushSkeleton.cursor = Cursor.Type.HandAnimated;
		m_zonePushSkeleton.onMouseClick = OnZonePushSkeletonClick;

		m_layerCoffinOpened.Hide();
		m_layerCerber.Hide();
		m_layerLightBone.Hide();
		m_layerLightConnectors.Hide();
		m_layerArrow.Hide();

		m_animationLight.StopAndHide();
		m_animationGateOpening.StopAndHide();
		m_animationGrateLeftOpening.StopAndHide();
		m_animationMechanism.StopAndHide();
		m_animationWinchHandle.StopAndHide();
		m_animationSkeletonLight.StopAndHide();
		// The dark skeleton is only stopped, not hidden, because it is the one visible in the
		// unlit room.
		m_animationSkeletonDark.Stop();

		m_zoneEyeHide1.Hide();
		m_eyeHide1.StopAndHide();
		
		m_zoneEyeHide2.Hide();
		m_eyeHide2.StopAndHide();
		
		m_zoneEyeHide3.Hide();
		m_eyeHide3.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		// Each eye is registered under this scene's name; the count of 3 matches the three calls
		// above.
		Beholder.AddBeholderEye(name, eye1num, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
		Beholder.AddBeholderEye(name, eye2num, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
		Beholder.AddBeholderEye(name, eye3num, m_zoneEyeHide3, m_eyeHide3, m_eyeCome3, m_zoneEyeIdle3, m_eyeIdle3);
		Beholder.SetLevelBeholdersCount(name, 3);

		if (!GameState.Has("29_first_in"))
		{
			// The flag is set before the one-second timer, so the tip appears only on the first
			// visit.
			GameState.Set("29_first_in");
			AddTimer(1, (t) => ShowTip("29_first_in"));
		}

		scrolled = true;
		BlinkScrollArrowsIfNeeded();

		m_scrollLeftDistance = 208f;
		m_scrollRightDistance = 208f;

		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	void ValidateLayers()
	{
		if (GameState.Has("29_light_switch_on")) {

			// Once the switch flag exists, the no-light tip zone is gone for good.
			m_zoneTipNoLight.Hide();

			if(!GameState.Has("29_first_light")) {
				// Setting "29_first_light" before the movie means any later call, such as on the
				// next zoom close, goes straight to ShowLightLayers.
				GameState.Set("29_first_light");

				x = 0;
				ZoomOut(0.3f);

				m_movieFade.ShowAndFadeIn();

				AddTimer(0.3f, tt=>{
					PlaySound("29/light_switch_on", false);
					PlayMovie("29_light_on", 4).onFinish = ()=>{
						StopSound("29/light_switch_on");

						m_movieFade.FadeOutAndHide();

						// The lit layers appear only after the movie ends, so the room stays dark
						// while the movie plays.
						ShowLightLayers();

						AddTimer(1, t=>ShowTip("29_first_light"));
					};
				});
			} else {
				ShowLightLayers();	
			}
		}

		if(GameState.Has("29_take_arrow")){
			m_layerWellArrow.Hide();
		}

		if(GameState.Has("29_arrow_applied")) {
			m_layerArrow.Show();
		}

		if(GameState.Has("29_zoom_wall_done")){
			if(!GameState.Has("29_left_grate_opening")) {
				GameState.Set("29_left_grate_opening");

				// The zoom-out length is the 1-second timer delay plus the animation length; for a
				// 2-second animation that is ZoomOut(3).
				ZoomOut(1+m_animationGrateLeftOpening.duration);

				AddTimer(1, t=>{
					PlaySound("29/grate_left_open", false);
					m_animationGrateLeftOpening.Play ();
					m_animationGrateLeftOpening.onFinish = a =>{
						// The cerber zoom becomes available only when the grate has finished
						// opening.
						m_zoneZoomCerber.Show();
					};
				});
			} else {
				m_animationGrateLeftOpening.Rewind(false);
				m_animationGrateLeftOpening.Rewind(true);
				// "29_zoom_cerber_unused" is set by the cerber zoom after the bone is applied, so
				// its zone stays hidden from then on.
				if(!GameState.Has("29_zoom_cerber_unused")){
					m_zoneZoomCerber.Show();
				}
			}
		}

		// After the bone is used, the bone layer replaces the connectors layer that
		// ShowLightLayers showed.
		if(GameState.Has("29_zoom_cerber_unused")){
			m_layerLightConnectors.Hide();
			m_layerLightBone.Show();
		}

		if(GameState.Has("29_mg_color_ways_complete")) {
			// Once the minigame is complete, its portal stays hidden, even though ShowLightLayers
			// shows it.
			m_portalMgColorWays.Hide();
			if(!GameState.Has("29_gate_opening")) {
				GameState.Set("29_gate_opening");

				ZoomOut(1+m_animationGateOpening.duration);

				AddTimer(1, t=>{
					PlaySound("29/gate_open", false);
					m_animationGateOpening.Play();
					m_animationGateOpening.onFinish = a=>{
						m_zoneZoomDracula.Show();
					};
				});
			} else {
				m_animationGateOpening.Rewind(true);
				m_zoneZoomDracula.Show();
			}
		}

		if(GameState.Has("29_winch_handle_applied")){
			m_animationWinchHandle.Show();
		}

		if(GameState.Has("29_sump_open")) {
			m_zoneZoomWinch.Hide();
			if(!GameState.Has("29_well_opening")) {
				GameState.Set("29_well_opening");

				m_zoneZoomWell.Hide();

				// Unlike the gate and grate, this transition starts at once, with no timer, so the
				// zoom-out covers only the mechanism animation.
				ZoomOut(m_animationMechanism.duration);

				PlaySound("29/well_open", false);
				m_animationWinchHandle.Play();
				m_animationMechanism.Play();
				m_animationMechanism.onFinish = a=>{
					// The well zone is hidden while the mechanism plays and shown again only when
					// it finishes.
					m_zoneZoomWell.Show();
				};
			} else {
				m_animationWinchHandle.Rewind(true);
				m_animationMechanism.Rewind(true);
			}
		}

		if(GameState.Has("29_coffin_opened")) {
			m_layerCoffinOpened.Show();
		}
	}

	/// <summary>
	/// Shows everything that needs light. It runs when the first-light movie ends, or directly when
	/// that movie has already played.
	/// </summary>
	void ShowLightLayers()
	{
		m_zoneZoomWinch.Show();
		m_portalMgColorWays.Show();

		// The well and wall zooms set these flags when they are finished, which keeps their zones
		// hidden on later visits.
		if(!GameState.Has("29_zoom_well_unused"))
			m_zoneZoomWell.Show();

		if(!GameState.Has("29_zoom_wall_done"))
			m_zoneZoomWall.Show();

		m_animationDark.StopAndHide();
		m_animationLight.ShowAndPlay();
		m_animationSkeletonDark.StopAndHide();
		m_animationSkeletonLight.Show();
		m_animationGateOpening.Show();
		m_animationGrateLeftOpening.Rewind(false);
		m_animationGrateLeftOpening.Show();
		m_animationMechanism.Show();
		m_layerCerber.Show();
		m_layerLightConnectors.Show();

		// For example, eye 1 checks "show_big_beholder_71"; its hide zone and animation appear
		// only while that key is unset.
		if(!GameState.Has("show_big_beholder_" + eye1num)) {
			m_zoneEyeHide1.Show();
			m_eyeHide1.ShowAndPlay();
		}

		if(!GameState.Has("show_big_beholder_" + eye2num)) {
			m_zoneEyeHide2.Show();
			m_eyeHide2.ShowAndPlay();
		}

		if(!GameState.Has("show_big_beholder_" + eye3num)) {
			m_zoneEyeHide3.Show();
			m_eyeHide3.ShowAndPlay();
		}
	}

	void OnZonePushSkeletonClick(MouseResponder m)
	{
		// Hiding the zone blocks a second click from restarting the animation; the onFinish
		// handler brings the zone back.
		m_zonePushSkeleton.Hide();

		// The light switch flag picks the skeleton animation that matches the room's current
		// lighting.
		if(!GameState.Has("29_light_switch_on")) {
			m_animationSkeletonDark.Play();
			m_animationSkeletonDark.onFinish = a=>m_zonePushSkeleton.Show();
		} else {
			m_animationSkeletonLight.Play();
			m_animationSkeletonLight.onFinish = a=>m_zonePushSkeleton.Show();
		}
	}

}

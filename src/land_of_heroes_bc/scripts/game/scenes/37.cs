/*
 * Runs the tree location with the snakes and Laura. Awake sets up the links and click handlers and
 * hides the later-stage layers; Start registers three beholder eyes and the water and dreamcatcher
 * tasks. Progress turns on GameState flags, chiefly 37_snake_getout, which the snake zoom sets.
 * ValidateLayers runs at Start and after each zoom closes: it plays the snakes-leaving movie once,
 * then ShowNewLayers shows the water zone and sitting Laura. Applying water leads to the rescue
 * movie and shows the dreamcatcher part, and picking that up may load the next chapter.
 */
using UnityEngine;
using System;

public class Scene_37_tree : QuestScene {
	[SerializeField]
	private ActiveZone m_zoneZoomSnake	= null;
	[SerializeField]
	private ActiveZone m_zoneTipLaura	= null;
	[SerializeField]
	private ActiveZone m_zoneApplyWater	= null;
	[SerializeField]
	private ActiveZone m_zoneTakeDreamcatcher	= null;
	[SerializeField]
	private Sprite m_layerDreamcatcher			= null;
	[SerializeField]
	private Sprite m_layerBucketWithWater		= null;
	
	[SerializeField]
	private Sprite[] m_animationSnakes			= null;
	[SerializeField]
	private Sprite m_animationLauraHanding		= null;
	[SerializeField]
	private Sprite m_animationLauraSitting		= null;
	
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
	private ActiveZone m_zoneEyeLarvaHide				= null;
	[SerializeField]
	private ActiveZone m_zoneEyeLarvaIdle				= null;
	[SerializeField]
	private CompositionSequence m_eyeLarvaCome			= null;
	[SerializeField]
	private CompositionSequence m_eyeLarvaHide			= null;
	[SerializeField]
	private CompositionSequence m_eyeLarvaIdle			= null;
	[SerializeField]
	private ActiveZone m_zoneEyeHide					= null;
	[SerializeField]
	private ActiveZone m_zoneEyeIdle					= null;
	[SerializeField]
	private CompositionSequence m_eyeCome				= null;
	[SerializeField]
	private CompositionSequence m_eyeHide				= null;
	[SerializeField]
	private CompositionSequence m_eyeIdle				= null;
	
	public override void Awake() {
		base.Awake();
		
		m_returnLocationID = "35_desert";
		// The idle ambience plays only while the snakes are still there; ValidateLayers stops it
		// once 37_snake_getout is set.
		if ( !GameState.Has("37_snake_getout") ) {
			AudioSystem.PlayInternoise("37/37_idle");
		}
		
		CreateLevelLink("portal_back", "35_desert", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomSnake, "37_zoom_snake");
		
		m_zoneTipLaura.cursor = Cursor.Type.Zoom;
		m_zoneTipLaura.onMouseClick += OnZoneTipLauraClick;
		
		m_zoneApplyWater.onMouseClick += OnZoneWaterClick;
		// The zone stays hidden until ShowNewLayers, so water can be applied only after the snakes
		// have left.
		m_zoneApplyWater.Hide();
		
		// The dreamcatcher layer and its pickup zone stay hidden until the water task callback
		// shows them.
		m_zoneTakeDreamcatcher.Hide();
		m_layerDreamcatcher.Hide();
		
		m_layerBucketWithWater.Hide();
		m_animationLauraSitting.Hide();
	}
	
	public override void Start() {
		base.Start();
		
		// Eyes 100 to 102 are registered here, and the snake zoom registers none, so the level
		// count passed below is 3.
		Beholder.AddBeholderEye(name, 100, m_zoneEyeFlyHide, m_eyeFlyHide, m_eyeFlyCome, m_zoneEyeFlyIdle, m_eyeFlyIdle);
		Beholder.AddBeholderEye(name, 101, m_zoneEyeLarvaHide, m_eyeLarvaHide, m_eyeLarvaCome, m_zoneEyeLarvaIdle, m_eyeLarvaIdle);
		Beholder.AddBeholderEye(name, 102, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.SetLevelBeholdersCount(name, 3);
		
		// The flag is set before the timer fires, so the first-visit tip appears only once, one
		// second after entering.
		if ( !GameState.Has("37_first_in") ) {
			GameState.Set("37_first_in", true);
			AddTimer(1.0f, delegate(Timer t) {
				ShowTip("37_first_in");
			});
		}
		
		ValidateLayers();
		
		// The !task.complete branch plays the rescue with fades and a movie. The else branch jumps
		// straight to the final layers, so the two branches must leave the same layers visible.
		AddApplyToolTask("36_water", m_zoneApplyWater,  delegate(Task task) {
			m_zoneApplyWater.Hide();
			if ( !task.complete ) {
				IngamePanel.HideTip();
				// The 0.3 s zoom-out and fade match the 0.3 s timer below, so the movie starts
				// once the screen is covered.
				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				
				AddTimer(0.3f, delegate(Timer t) {
					// Stops the water hint clip that OnZoneWaterClick may still be playing.
					StopSound("37/37_laura_water");
					PlaySound("37/laura_dialog", false);
					PlayVoice("37/37_laura_voice");
					Movie movie = PlayMovie("37_laura_saved", 32.83f);
					// These steps repeat the else branch's end state after the fade-out, so a
					// change to one branch must be copied to the other.
					movie.onFinish = () => {
						StopSound("37/laura_dialog");
						StopVoice("37/37_laura_voice");
						m_movieFade.FadeOutAndHide();
						m_animationLauraSitting.StopAnimation();
						m_animationLauraSitting.Hide();
						
						m_layerBucketWithWater.Show();
					
						m_layerDreamcatcher.Show();				
						m_zoneTakeDreamcatcher.Show();
					};
					movie.LoadSubtitles("37_laura_saved.srt");
				});
			} else {
				m_animationLauraSitting.StopAnimation();
				m_animationLauraSitting.Hide();
				
				m_layerBucketWithWater.Show();
				
				m_layerDreamcatcher.Show();
				m_zoneTakeDreamcatcher.Show();
			}
		}, false);
		
		// Picking up the dreamcatcher sets the part-10 flags, flies the layer to the panel and may
		// load the next chapter. The else branch destroys the layer and sets the field to null, so
		// any later code that calls Show on m_layerDreamcatcher must not run after it.
		AddTriggerTask( m_zoneTakeDreamcatcher, delegate(Task task) {
			m_zoneTakeDreamcatcher.Hide();
			if ( !task.complete ) {
				GameState.Set("37_take_dreamcatcher_part_10", true);
				GameState.Set("dreamcatcher_part10", 1.0f);
				PlaySound("common/dreamcatcher_fly", false);
				// The layer flies for 1.5 s, and ActivateDreamCatcher runs only in the completion
				// delegate.
				ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985.0f, 135.0f, -5750.0f), delegate(ToolFoundScreen tfs) {
					IngamePanel.instance.ActivateDreamCatcher();
				});
				
				// This runs after the part-10 flag is set just above, so the check inside sees it.
				LoadNextChapterIfNeeded();
			} else {
				GameObject.Destroy(m_layerDreamcatcher.gameObject);
				m_layerDreamcatcher = null;
			}
		}, Cursor.Type.HandAnimated);
	}
	
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	
	/// <summary>
	/// The level changes only when both the 36_ part-9 flag and the 37_ part-10 flag are set. The
	/// 1.5 s input block matches the 1.5 s dreamcatcher flight, so the flight can finish before the
	/// level loads.
	/// </summary>
	private void LoadNextChapterIfNeeded() {
		if ( GameState.Has("36_take_dreamcatcher_part_9") && GameState.Has("37_take_dreamcatcher_part_10") ) { // get 10th part
			GameState.Set("37_finished", true);
			
			m_inputBlocker.Show();
			AddTimer(1.5f, delegate(Timer t) {
				m_inputBlocker.Hide();
				App.LoadLevel("24_dreamworld_4"); // go to next chapter
			});
		}
	}
	
	private void ValidateLayers() {
		if ( GameState.Has("37_snake_getout") ) {
			m_zoneTipLaura.Hide();
			AudioSystem.StopInternoise();
			
			// 37_getout ensures the snakes-leaving movie plays only once; later calls go straight
			// to ShowNewLayers.
			if ( !GameState.Has("37_getout") ) {
				GameState.Set("37_getout", true);
				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				
				AddTimer(0.3f, delegate(Timer t) {
					PlaySound("37/snake_goout", false);
					PlayMovie("37_snakes_getout", 13.86f).onFinish = () => {
						StopSound("37/snake_goout");
						m_movieFade.FadeOutAndHide();
						ShowNewLayers();
					};
				});
				
			} else {
				ShowNewLayers();
			}
		}
	}
	
	/// <summary>
	/// Moves the scene to its state after the snakes: it hides every snake sprite and the hanging
	/// Laura, starts the looping sitting animation and shows the water zone.
	/// </summary>
	private void ShowNewLayers() {
		m_zoneApplyWater.Show();
		
		foreach ( Sprite sn in m_animationSnakes ) {
			sn.StopAnimation();
			sn.Hide();
		}
		
		m_animationLauraHanding.StopAnimation();
		m_animationLauraHanding.Hide();
		m_animationLauraSitting.Show();
		m_animationLauraSitting.PlayAnimation(ChangeType.StartToEndCycled);
	}
	
	private void OnZoneTipLauraClick(MouseResponder m) {
		// The zone is hidden until the chosen clip's onFinish shows it again, so clicks cannot
		// stack voice lines.
		m_zoneTipLaura.Hide();
		ShowTip("37_help_laura");
		
		// The other clip is stopped first, so the two idle lines never overlap.
		int rnd = Randomizer.Int(1, 2);
		
		switch ( rnd ) {
		case 1:
			StopSound("37/37_laura_idle_" + 2);
			PlaySound("37/37_laura_idle_" + 1, false).onFinish = (AudioItem a) => { m_zoneTipLaura.Show(); };
			break;
		case 2:
			StopSound("37/37_laura_idle_" + 1);
			PlaySound("37/37_laura_idle_" + 2, false).onFinish = (AudioItem a) => { m_zoneTipLaura.Show(); };
			break;
		}
	}
	
	private void OnZoneWaterClick(MouseResponder m) {
		// With a tool selected, this handler does nothing.
		if ( GenericPanel<InventoryPanel>.instance.activeTool == null ) {
			ShowTip("37_give_water");
			PlaySound("37/37_laura_water", false);
		}
	}
}

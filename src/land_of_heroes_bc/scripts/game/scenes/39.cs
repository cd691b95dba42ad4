/*
 * Interior of the tuareg house, with a link back to the village, a full-screen table zoom and a
 * scheme zoom that appears after the blind is taken off. Awake hides the later-stage layers.
 * ValidateLayers runs at Start and after each zoom closes, and shows or hides those layers from
 * GameState flags. Taking the empty bucket can also set 36_apply_bucket_enable.
 */
using UnityEngine;
using System;

public class Scene_39_tuareg_house_inside : QuestScene {
	[SerializeField]
	private ActiveZone m_zoneZoomTable	= null;
	[SerializeField]
	private ActiveZone m_zoneZoomScheme	= null;
	[SerializeField]
	private ActiveZone m_zoneTakeEmptyBucket	= null;
	[SerializeField]
	private ActiveZone m_zoneTakeOffBlind		= null;
	
	[SerializeField]
	private Sprite m_layerEmptyBucket			= null;
	
	[SerializeField]
	private Sprite m_layerBeetle				= null;
	[SerializeField]
	private Sprite m_layerDetonatorHandle		= null;
	
	[SerializeField]
	private Sprite m_layerBlindClose			= null;
	[SerializeField]
	private Sprite m_layerBlindCloseShadow		= null;
	[SerializeField]
	private Sprite m_layerBlindOpen				= null;
	[SerializeField]
	private Sprite m_layerBlindOpenShadow		= null;
	[SerializeField]
	private Sprite m_layerHole					= null;
	[SerializeField]
	private Sprite m_layerMortars				= null;
	[SerializeField]
	private Sprite m_layerBottle				= null;
	[SerializeField]
	private Sprite m_layerBottleWithPulverizer				= null;
	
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
		
		m_returnLocationID = "38_tuareg_village";
		
		CreateLevelLink("portal_back", "38_tuareg_village", Cursor.Type.MoveDown);
		
		CreateFSZoomLink(m_zoneZoomTable, "39_zoom_table", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomScheme, "39_zoom_scheme");
		
		m_zoneZoomScheme.Hide();
		m_layerBlindOpen.Hide();
		m_layerBlindOpenShadow.Hide();
		
		m_layerHole.Hide();
		m_layerBeetle.Hide();
		m_layerDetonatorHandle.Hide();
		m_layerBottle.Hide();
		m_layerBottleWithPulverizer.Hide();
	}
	
	public override void Start() {
		base.Start();
		
		Beholder.AddBeholderEye(name, 109, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.SetLevelBeholdersCount(name, 2);
		
		// The flag is set right away, so the first-visit tip shows only once, one second after
		// entering.
		if ( !GameState.Has("39_first_in") ) {
			GameState.Set("39_first_in", true);
			AddTimer(1.0f, delegate(Timer t) {
				ShowTip("39_first_in");
			});
		}
		
		// Both branches show the scheme zoom zone; only the !task.complete branch fades the blind
		// layers instead of switching them instantly.
		AddTriggerTask( m_zoneTakeOffBlind, delegate(Task task) {
			m_zoneTakeOffBlind.Hide();
			m_zoneZoomScheme.Show();
			
			if ( !task.complete ) {
				m_layerBlindClose.FadeOutAndHide();
				m_layerBlindCloseShadow.FadeOutAndHide();
				m_layerBlindOpen.ShowAndFadeIn();
				m_layerBlindOpenShadow.ShowAndFadeIn();
				
			} else {
				m_layerBlindClose.Hide();
				m_layerBlindCloseShadow.Hide();
				m_layerBlindOpen.Show();
				m_layerBlindOpenShadow.Show();
			}
		}, Cursor.Type.HandAnimated);
		
		ValidateLayers();
		
		
		AddFindToolTask("39_empty_bucket", m_layerEmptyBucket.gameObject, m_zoneTakeEmptyBucket, delegate(Task task) {
			if ( !task.complete ) {
				GameState.Set("39_take_empty_bucket", true);
				
				// Either 36_ flag is enough, and SetIfNot leaves an existing value alone.
				if ( GameState.Has("36_help_tim") || GameState.Has("36_help_tim_from_well") ) {
					GameState.SetIfNot("36_apply_bucket_enable", true);
				}
			}
		});
	}
	
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	
	/// <summary>
	/// The checks run in order, so later ones override earlier ones. With 39_flask_applied and
	/// 39_pulverizer_applied both set, the bottle is shown and then hidden, and the pulverizer
	/// bottle is shown; if 39_zoom_table_unused is also set, that bottle is hidden as well.
	/// </summary>
	private void ValidateLayers() {
		if ( GameState.Has("39_break_scheme") ) {
			m_layerHole.Show();
			m_layerBeetle.Show();
			m_layerDetonatorHandle.Show();
		}
		
		if ( GameState.Has("39_take_beetle") ) {
			m_layerBeetle.Hide();
		}
		
		if ( GameState.Has("39_take_beetle") ) {
			m_layerDetonatorHandle.Hide();
		}
		
		if ( GameState.Has("39_take_off_funnel") ) {
			m_layerMortars.Hide();
		}
		
		if ( GameState.Has("39_flask_applied") ) {
			m_layerBottle.Show();
		}
		
		if ( GameState.Has("39_pulverizer_applied") ) {
			m_layerBottle.Hide();
			m_layerBottleWithPulverizer.Show();
		}
		
		if ( GameState.Has("39_zoom_table_unused") ) {
			m_zoneZoomTable.Hide();
			m_layerBottleWithPulverizer.Hide();
		}
	}
}

/*
 * Runs the father's room, which links back to the window, forward to the corridor, and into three
 * zooms. The door trigger sets "19_open_door", which also clears this room's return location and
 * is read by the window scene. ValidateLayers runs at Start and after each zoom closes. It shows
 * the rolled-up carpet and the water layer from flags set in this room's zooms and in later
 * scenes.
 */
using UnityEngine;

public class Scene_19_father_room : QuestScene
{
	[SerializeField] ActiveZone				m_zoneZoomCarpet;
	[SerializeField] ActiveZone				m_zoneZoomTable;
	[SerializeField] ActiveZone				m_zoneZoomBooks;
	[SerializeField] ActiveZone				m_portalForwardCorridor;
	[SerializeField] ActiveZone				m_zoneOpenDoor;

	[SerializeField] Sprite					m_layerCarpetOpen;
	[SerializeField] Sprite					m_layerDoorOpen;
	[SerializeField] Sprite					m_layerDoorClose;
	[SerializeField] Sprite					m_layerShadowDoorOpen;
	[SerializeField] Sprite					m_layerWater;

	[SerializeField] CompositionSequence	m_animationOpeningDoor;

	[SerializeField] ActiveZone				m_zoneEyeLarvaHide;
	[SerializeField] ActiveZone				m_zoneEyeLarvaIdle;
	[SerializeField] CompositionSequence	m_eyeLarvaCome;
	[SerializeField] CompositionSequence	m_eyeLarvaHide;
	[SerializeField] CompositionSequence	m_eyeLarvaIdle;

	[SerializeField] ActiveZone				m_zoneEyeSpiderHide;
	[SerializeField] ActiveZone				m_zoneEyeSpiderIdle;
	[SerializeField] CompositionSequence	m_eyeSpiderCome;
	[SerializeField] CompositionSequence	m_eyeSpiderHide;
	[SerializeField] CompositionSequence	m_eyeSpiderIdle;

	public override void Awake ()
	{
		base.Awake ();

		// The return location is set only until the door is open; the door callback clears it
		// within the same visit.
		if (!GameState.Has("19_open_door"))
		{
			m_returnLocationID = "18_window";
		}
		AudioSystem.PlayInternoise("19/19_idle");

		CreateLevelLink("portal_back", "18_window", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardCorridor, "20_corridor", Cursor.Type.MoveUp);

		CreateZoomLink(m_zoneZoomCarpet, "19_zoom_carpet");
		CreateZoomLink(m_zoneZoomTable, "19_zoom_table");
		CreateZoomLink(m_zoneZoomBooks, "19_zoom_books");

		m_layerCarpetOpen.Hide();
		m_layerDoorOpen.Hide();
		m_layerShadowDoorOpen.Hide();
		m_layerWater.Hide();
		// The corridor portal stays hidden until the door trigger shows it.
		m_portalForwardCorridor.Hide();

		m_animationOpeningDoor.Stop();
		m_animationOpeningDoor.Hide();
	}

	public override void Start ()
	{
		base.Start ();

		Beholder.AddBeholderEye(name, 44, m_zoneEyeLarvaHide, m_eyeLarvaHide, m_eyeLarvaCome, m_zoneEyeLarvaIdle, m_eyeLarvaIdle);
		Beholder.AddBeholderEye(name, 45, m_zoneEyeSpiderHide, m_eyeSpiderHide, m_eyeSpiderCome, m_zoneEyeSpiderIdle, m_eyeSpiderIdle);
		// The count of 2 matches the two eyes registered above.
		Beholder.SetLevelBeholdersCount(name, 2);

		ValidateLayers();
		
		AddTriggerTask(m_zoneOpenDoor, (task)=>{
			m_zoneOpenDoor.Hide();
			// The closed-door layer is hidden in both branches, so a completed task also restores
			// the open look.
			m_layerDoorClose.Hide();
			if(!task.complete)
			{
				GameState.Set("19_open_door", true);

				PlaySound("19/19_opening_door", false);
				
				m_animationOpeningDoor.Show();
				m_animationOpeningDoor.Play();
				m_animationOpeningDoor.onFinish = (a) =>
				{
					m_animationOpeningDoor.Hide();
					m_layerDoorOpen.Show();
					m_layerShadowDoorOpen.Show();
					m_portalForwardCorridor.Show();
					m_returnLocationID = string.Empty;
					IngamePanel.instance.ShowReturnButtonIfNeeded(this);
				};

			}
			else 
			{
				m_layerDoorOpen.Show();
				m_layerShadowDoorOpen.Show();
				m_portalForwardCorridor.Show();
			}
		}, Cursor.Type.HandAnimated);

	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();
	}

	public void ValidateLayers()
	{
		if (GameState.Has("19_carpet_open"))
		{
			m_layerCarpetOpen.Show();
		}

		// The water check runs before the drain check, so with both "20_opened_door" and
		// "21_water_drain_off" set, the water ends up hidden.
		if (GameState.Has("20_opened_door"))
		{
			m_layerWater.Show();
		}

		if (GameState.Has("21_water_drain_off"))
		{
			m_layerWater.Hide();
		}
	}
}

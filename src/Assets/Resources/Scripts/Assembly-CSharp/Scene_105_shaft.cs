/*
 * Drives a quest location whose exits open as saved game-state flags build up, several of them set
 * by the panel zoom scene. Awake wires portals and zoom links and puts doors, lift and extra exits
 * into their closed state. Start registers a beholder eye and the diary-page pickup, then calls
 * ValidateLayers, which runs again on every zoom close. There, a flag seen for the first time
 * plays a door or lift animation and records an "opening" flag; later passes rewind the animation
 * and show the exit directly.
 */
using UnityEngine;

public class Scene_105_shaft : QuestScene
{
	[SerializeField]
	private ActiveZone m_portalForwardClockRoom;

	[SerializeField]
	private ActiveZone m_portalForwardLiftBottom;

	[SerializeField]
	private ActiveZone m_portalForwardTree;

	[SerializeField]
	private ActiveZone m_zoneZoomAlarmClock;

	[SerializeField]
	private ActiveZone m_zoneZoomPanel;

	[SerializeField]
	private ActiveZone m_portalMgSlingshot;

	[SerializeField]
	private ActiveZone m_zoneTakeDiaryPage;

	[SerializeField]
	private Sprite m_layerRedButton;

	[SerializeField]
	private Sprite m_layerRune;

	[SerializeField]
	private Sprite m_layerDiaryPage;

	[SerializeField]
	private CompositionSequence m_animationLift;

	[SerializeField]
	private CompositionSequence m_animationPressButton;

	[SerializeField]
	private CompositionSequence m_animationRightDoor;

	[SerializeField]
	private CompositionSequence m_animationCentralDoor;

	[SerializeField]
	private CompositionSequence m_eyeCome1;

	[SerializeField]
	private CompositionSequence m_eyeHide1;

	[SerializeField]
	private CompositionSequence m_eyeIdle1;

	[SerializeField]
	private ActiveZone m_zoneEyeHide1;

	[SerializeField]
	private ActiveZone m_zoneEyeIdle1;

	public override void Awake()
	{
		base.Awake();
		if (!GameState.Has("105_mg_slingshot_complete"))
		{
			// Until the slingshot minigame is complete, the return location is set to the
			// dreamworld scene.
			m_returnLocationID = "103_dreamworld";
		}
		if (!GameState.Has("105_lift_rose"))
		{
			// The ambient loop plays only before the lift has risen; ValidateLayers stops it when
			// the lift is first raised.
			AudioSystem.PlayInternoise("105/idle_first");
		}
		CreateLevelLink("portal_back", "103_dreamworld", Cursor.Type.MoveDown);
		CreateMGLink(m_portalMgSlingshot, "105_mg_slingshot", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardClockRoom, "108_clock_room", Cursor.Type.MoveRightUp);
		CreateLevelLink(m_portalForwardLiftBottom, "106_lift_bottom", Cursor.Type.MoveLeftUp);
		CreateLevelLink(m_portalForwardTree, "109_tree", Cursor.Type.MoveUp);
		CreateZoomLink(m_zoneZoomAlarmClock, "105_zoom_alarm_clock");
		CreateZoomLink(m_zoneZoomPanel, "105_zoom_panel");
		// The forward exits and the panel zoom start hidden; ValidateLayers and the diary-page
		// task reveal them from saved flags.
		m_zoneZoomPanel.Hide();
		m_portalForwardClockRoom.Hide();
		m_portalForwardLiftBottom.Hide();
		m_portalForwardTree.Hide();
		m_layerRedButton.Hide();
		m_animationLift.Stop();
		m_animationCentralDoor.Stop();
		m_animationPressButton.Stop();
		m_animationRightDoor.Stop();
	}

	public override void Start()
	{
		base.Start();
		Beholder.AddBeholderEye(base.name, 114, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
		Beholder.SetLevelBeholdersCount(base.name, 1);
		AddTriggerTask(m_zoneTakeDiaryPage, delegate(Task task)
		{
			// The panel zoom appears unless disabled; a fresh pickup shows a postcard and flies
			// the page to the diary, while an already complete task just hides the page and adds
			// it to the journal.
			m_zoneTakeDiaryPage.Hide();
			if (!GameState.Has("105_zoom_panel_disabled"))
			{
				m_zoneZoomPanel.Show();
			}
			if (!task.complete)
			{
				ShowPostCard("CE_chapter_08", delegate
				{
					FlyToDiary(m_layerDiaryPage, "CE_chapter_08");
				});
			}
			else
			{
				m_layerDiaryPage.Hide();
				Profiles.current.journal.AddPage("CE_chapter_08");
			}
		}, Cursor.Type.HandAnimated);
		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Panel zoom tasks set flags, so exits and layers are re-evaluated each time a zoom
		// closes.
		ValidateLayers();
	}

	private void ValidateLayers()
	{
		if (GameState.Has("105_bell_is_ringing"))
		{
			if (!GameState.Has("105_right_door_opening"))
			{
				// Setting the flag before the one-second delay makes later passes skip the
				// animation and take the else branch.
				GameState.Set("105_right_door_opening", true);
				AddTimer(1f, delegate
				{
					PlaySound("105/door_right");
					m_animationRightDoor.Play();
					m_animationRightDoor.onFinish = delegate
					{
						m_portalForwardClockRoom.Show();
					};
				});
			}
			else
			{
				// On later passes the door is not animated again; the sequence is rewound and the
				// exit shown at once.
				m_animationRightDoor.Rewind();
				m_animationRightDoor.Rewind(true);
				m_portalForwardClockRoom.Show();
			}
		}
		if (GameState.Has("105_mg_slingshot_complete"))
		{
			m_portalMgSlingshot.Hide();
			if (!GameState.Has("105_central_door_opening"))
			{
				GameState.Set("105_central_door_opening", true);
				AddTimer(1f, delegate
				{
					PlaySound("105/door_up");
					m_animationCentralDoor.Play();
					m_animationCentralDoor.onFinish = delegate
					{
						m_portalForwardTree.Show();
					};
				});
			}
			else
			{
				m_animationCentralDoor.Rewind();
				m_animationCentralDoor.Rewind(true);
				m_portalForwardTree.Show();
			}
		}
		if (GameState.Has("105_take_rune"))
		{
			m_layerRune.Hide();
		}
		if (GameState.Has("105_button_applied"))
		{
			m_layerRedButton.Show();
		}
		if (!GameState.Has("105_lift_rose"))
		{
			return;
		}
		// Once the lift has risen, only the lift-bottom exit is offered.
		m_portalForwardClockRoom.Hide();
		m_portalForwardTree.Hide();
		if (!GameState.Has("105_button_pressed"))
		{
			GameState.Set("105_button_pressed", true);
			AudioSystem.StopInternoise();
			PlaySound("105/lift");
			// First time: the button animation plays, then the lift appears and plays, then the
			// lift-bottom exit is shown.
			m_animationPressButton.Play();
			m_animationPressButton.onFinish = delegate
			{
				m_animationLift.ShowAndPlay();
				m_animationLift.onFinish = delegate
				{
					m_portalForwardLiftBottom.Show();
				};
			};
		}
		else
		{
			m_animationPressButton.Rewind();
			m_animationPressButton.Rewind(true);
			m_animationLift.Show();
			m_animationLift.Rewind();
			m_animationLift.Rewind(true);
			m_portalForwardLiftBottom.Show();
		}
	}
}

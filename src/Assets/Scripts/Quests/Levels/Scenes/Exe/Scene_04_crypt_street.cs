/*
 * Runs the crypt street scene. Awake sets the return location, creates the level, zoom and
 * minigame links, and hides the forward portal, the raven flight, the door ray, the medal zone and
 * the cross tip. Start registers eye 3 and opens the temple door once the rotations minigame is
 * complete. It then sets up the raven trigger, which reveals the medal zone, and the medal find
 * task, which reveals the cross tip zone.
 */
using System;
using UnityEngine;

public class Scene_04_crypt_street : QuestScene 
{
	[SerializeField]
	private Sprite m_layerMedal;

	[SerializeField]
	private ActiveZone m_zoneTakeMedal;

	[SerializeField]
	private ActiveZone m_zoneTipCross;

	[SerializeField]
	private ActiveZone m_zoneStones;

	[SerializeField]
	private ActiveZone m_zoneWall;

	[SerializeField]
	private ActiveZone m_zoneMonument;

	[SerializeField]
	private ActiveZone m_zonePushRaven;

	[SerializeField]
	private ActiveZone m_portalMiniGame;

	[SerializeField]
	private ActiveZone m_portalForward;

	[SerializeField]
	private Sprite m_animationRavenIdle;

	[SerializeField]
	private CompositionSequence m_animationRavenFly;

	[SerializeField]
	private CompositionSequence m_animationDoorOpening;

	[SerializeField]
	private CompositionSequence m_animationRayFromDoor;

	[SerializeField]
	private Sprite m_eyeCome;

	[SerializeField]
	private Sprite m_eyeHide;

	[SerializeField]
	private Sprite m_eyeIdle;

	[SerializeField]
	private ActiveZone m_zoneEyeHide;

	[SerializeField]
	private ActiveZone m_zoneEyeIdle;

	public override void Awake()
	{
		base.Awake();
		// Until the rotations minigame is complete, returning from this scene leads to
		// "03_dreamworld".
		if (!GameState.Has("04_mg_rotations_complete"))
		{
			m_returnLocationID = "03_dreamworld";
		}
		AudioSystem.PlayInternoise("04/04_idle");
		CreateLevelLink("portal_back", "03_dreamworld", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneStones, "04_zoom_stones");
		CreateZoomLink(m_zoneWall, "04_zoom_wall");
		CreateZoomLink(m_zoneMonument, "04_zoom_monument");
		CreateMGLink(m_portalMiniGame, "04_mg_rotations", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForward, "06_cemetry", Cursor.Type.MoveLeftUp);
		ShowTipOnClick(m_zoneTipCross, "04_cross_click");
		m_portalForward.Hide();
		m_animationRavenFly.Stop();
		m_animationRavenFly.Hide();
		m_animationDoorOpening.Stop();
		m_animationRayFromDoor.Stop();
		m_animationRayFromDoor.Hide();
		m_zoneTakeMedal.Hide();
		m_zoneTipCross.Hide();
	}

	public override void Start()
	{
		base.Start();
		// The level key here is base.name, not the fixed "03_dreamworld" string. Eye index 3
		// matches the count of 3 set on the next line.
		Beholder.AddBeholderEye(base.name, 3, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.SetLevelBeholdersCount(base.name, 3);
		if (Tools.HaveAlive("03_medals"))
		{
			RegisterClosesApplyTool("03_medals", m_portalMiniGame);
		}
		m_animationRavenIdle.PlayAnimation(ChangeType.StartToEndCycled);
		if (GameState.Has("04_mg_rotations_complete"))
		{
			Profiles.current.journal.GoalsRemove("goals_003_explore_dreamworld");
			m_portalMiniGame.Hide();
			// Timing on the first opening: the zoom-out lasts 2.5 s, the door sound and animation
			// start at 1.5 s, and the portal appears 1 s later, at 2.5 s, when the zoom ends.
			// Later visits skip the timers and show the opened state at once.
			if (!GameState.Has("04_door_is_open"))
			{
				GameState.SetIfNot("04_door_is_open", value: true);
				ZoomOut(2.5f);
				AddTimer(1.5f, delegate
				{
					PlaySound("04/opening_door_temple", loop: false);
					m_animationRayFromDoor.Show();
					m_animationRayFromDoor.Play();
					m_animationDoorOpening.Play();
					AddTimer(1f, delegate
					{
						m_portalForward.Show();
						PublisherLib.instance.ActivateRating(scene.name);
					});
				});
			}
			else
			{
				m_animationRayFromDoor.Show();
				m_animationRayFromDoor.Play();
				m_animationDoorOpening.PlayFrom(1f);
				m_portalForward.Show();
			}
		}
		// Both branches swap the idle raven for the flight sequence and show the medal zone. Only
		// a fresh trigger plays the sound and the flight and zooms out for the flight's duration.
		AddTriggerTask(m_zonePushRaven, delegate(Task task)
		{
			m_zonePushRaven.Hide();
			m_animationRavenIdle.StopAnimation();
			m_animationRavenIdle.Hide();
			m_animationRavenFly.Show();
			if (!task.complete)
			{
				ZoomOut(m_animationRavenFly.duration);
				PlaySound("04/raven_click", loop: false);
				m_animationRavenFly.Play();
				m_zoneTakeMedal.Show();
			}
			else
			{
				m_animationRavenFly.Rewind(true);
				m_zoneTakeMedal.Show();
			}
		}, Cursor.Type.HandAnimated);
		// Finding the "#2" medal unlocks the cross tip zone that Awake hid.
		AddFindToolTask("03_medals#2", m_layerMedal.gameObject, m_zoneTakeMedal, delegate(Task task)
		{
			m_zoneTipCross.Show();
		});
	}
}

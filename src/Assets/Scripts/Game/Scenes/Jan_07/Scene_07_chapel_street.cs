/*
 * Runs the chapel street location: links to the cemetery, zooms and the wheels mini-game, two
 * beholder eyes, and endlessly looping ambient bird and leaf animations. ValidateLayers turns
 * GameState flags set inside the zooms into scene changes. It runs on Start and after every zoom
 * closes. The first time a flag is seen, it plays the gate or door opening once behind a timed
 * ZoomOut; on later visits it shows the end state directly.
 */
using System;

public class Scene_07_chapel_street : QuestScene
{
	[UnityEngine.SerializeField] private Sprite m_layerWheel;
	[UnityEngine.SerializeField] private ActiveZone m_zoneGate;
	[UnityEngine.SerializeField] private ActiveZone m_zoneGraves;
	[UnityEngine.SerializeField] private ActiveZone m_zoneWheel;
	[UnityEngine.SerializeField] private ActiveZone m_zoneDoor;
	[UnityEngine.SerializeField] private ActiveZone m_portalForward;
	[UnityEngine.SerializeField] private CompositionSequence m_animationGateOpen;
	[UnityEngine.SerializeField] private CompositionSequence m_animationDoorOpen;
	[UnityEngine.SerializeField] private CompositionSequence m_animationFlock1;
	[UnityEngine.SerializeField] private CompositionSequence m_animationFlock2;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack1;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack2;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack3;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack4;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack5;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack6;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack7;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack8;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack9;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack10;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesBack11;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesFront1;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesFront2;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesFront3;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeavesFront4;

	[UnityEngine.SerializeField] private ActiveZone m_zoneEyeFlyHide;
	[UnityEngine.SerializeField] private ActiveZone m_zoneEyeFlyIdle;
	[UnityEngine.SerializeField] private CompositionSequence m_eyeFlyCome;
	[UnityEngine.SerializeField] private CompositionSequence m_eyeFlyHide;
	[UnityEngine.SerializeField] private CompositionSequence m_eyeFlyIdle;

	[UnityEngine.SerializeField] private ActiveZone m_zoneEyeLarvaHide;
	[UnityEngine.SerializeField] private ActiveZone m_zoneEyeLarvaIdle;
	[UnityEngine.SerializeField] private CompositionSequence m_eyeLarvaCome;
	[UnityEngine.SerializeField] private CompositionSequence m_eyeLarvaHide;
	[UnityEngine.SerializeField] private CompositionSequence m_eyeLarvaIdle;

	public override void Awake()
	{
		base.Awake();

		// Until the gate is opened, the return location points at 06_cemetry; ValidateLayers
		// clears it once the opening plays.
		if (!GameState.Has("07_gate_opened"))
		{
			m_returnLocationID = "06_cemetry";
		}

		RegisterClosesApplyTool("06_cutting_pliers", m_zoneGate);
		RegisterClosesApplyTool("10_pump_hose", m_zoneWheel);
		
		AudioSystem.PlayInternoise("07/07_idle");
		CreateLevelLink("portal_back", "06_cemetry", Cursor.Type.MoveDown);

		CreateZoomLink(m_zoneGate, "07_zoom_gate");
		CreateFSZoomLink(m_zoneGraves, "07_zoom_graves", Cursor.Type.MoveLeftUp);
		CreateFSZoomLink(m_zoneWheel, "07_zoom_wheel", Cursor.Type.Zoom);
		CreateMGLink(m_zoneDoor, "07_mg_wheels", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForward, "08_chapel_inside", Cursor.Type.MoveUp);

		m_zoneGraves.Hide();

		// The forward portal stays hidden until the wheels mini-game is complete; ValidateLayers
		// shows it after the door animation.
		if (!GameState.Has("07_mg_wheels_complete"))
		{
			m_portalForward.Hide();
		}

		m_animationGateOpen.Stop();
		m_animationDoorOpen.Stop();
	}

	public override void Start()
	{
		base.Start();

		// Registers two eyes, and the count passed to SetLevelBeholdersCount matches those two
		// calls.
		Beholder.AddBeholderEye(name, 9, m_zoneEyeFlyHide, m_eyeFlyHide, m_eyeFlyCome, m_zoneEyeFlyIdle, m_eyeFlyIdle);
		Beholder.AddBeholderEye(name, 10, m_zoneEyeLarvaHide, m_eyeLarvaHide, m_eyeLarvaCome, m_zoneEyeLarvaIdle, m_eyeLarvaIdle);
		Beholder.SetLevelBeholdersCount(name, 2);
		
		ValidateLayers();

		RandomAnimationFlock1();
		RandomAnimationFlock2();

		// Each finished leaf animation reschedules itself through RandomAnimationLeaves, so one
		// subscription plus the first call below keeps it looping for the scene's life.
		m_animationLeavesBack1.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack2.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack3.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack4.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack5.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack6.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack7.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack8.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack9.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack10.onFinish += RandomAnimationLeaves;
		m_animationLeavesBack11.onFinish += RandomAnimationLeaves;

		RandomAnimationLeaves(m_animationLeavesBack1);
		RandomAnimationLeaves(m_animationLeavesBack2);
		RandomAnimationLeaves(m_animationLeavesBack3);
		RandomAnimationLeaves(m_animationLeavesBack4);
		RandomAnimationLeaves(m_animationLeavesBack5);
		RandomAnimationLeaves(m_animationLeavesBack6);
		RandomAnimationLeaves(m_animationLeavesBack7);
		RandomAnimationLeaves(m_animationLeavesBack8);
		RandomAnimationLeaves(m_animationLeavesBack9);
		RandomAnimationLeaves(m_animationLeavesBack10);
		RandomAnimationLeaves(m_animationLeavesBack11);

		m_animationLeavesFront1.onFinish += RandomAnimationLeaves;
		m_animationLeavesFront2.onFinish += RandomAnimationLeaves;
		m_animationLeavesFront3.onFinish += RandomAnimationLeaves;
		m_animationLeavesFront4.onFinish += RandomAnimationLeaves;

		RandomAnimationLeaves(m_animationLeavesFront1);
		RandomAnimationLeaves(m_animationLeavesFront2);
		RandomAnimationLeaves(m_animationLeavesFront3);
		RandomAnimationLeaves(m_animationLeavesFront4);
	}

	/// <summary>
	/// The loop works like this: wait 10 to 20 seconds, play, and on finish start over. onFinish is
	/// assigned with "=", so every cycle replaces the handler instead of stacking another.
	/// </summary>
	private void RandomAnimationFlock1()
	{
		int randomTime = Randomizer.Int(10, 20);

		AddTimer(randomTime, t =>
		{
			m_animationFlock1.Play();
			m_animationFlock1.onFinish = (a) =>
			{
				RandomAnimationFlock1();
			};
		});
	}

	private void RandomAnimationFlock2()
	{
		int randomTime = Randomizer.Int(10, 20);

		AddTimer(randomTime, t =>
		{
			m_animationFlock2.Play();
			m_animationFlock2.onFinish = (a) =>
			{
				RandomAnimationFlock2();
			};
		});
	}

	/// <summary>
	/// Schedules the sequence to play after a random delay of 5 to 10 seconds; called both to start
	/// each loop and from onFinish.
	/// </summary>
	private void RandomAnimationLeaves(CompositionSequence seq)
	{
		float randomTime = Randomizer.Float(5, 10);
		seq.PlayAt(randomTime);
	}

	/// <summary>
	/// Re-checks the flags after any zoom closes, because the gate zoom and the wheels mini-game
	/// write them while this scene stays loaded.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	private void ValidateLayers()
	{
		// 07_gate_opened comes from the gate zoom; 07_gate_is_opened marks that the opening has
		// already been shown. Setting it first sends every later call to the else branch, so the
		// animation plays once.
		if (GameState.Has("07_gate_opened"))
		{
			if (!GameState.Has("07_gate_is_opened"))
			{
				GameState.SetIfNot("07_gate_is_opened", true);

				// The zoom-out lasts the animation length plus the 1 second timer delay. For
				// example, a 4 second animation gives ZoomOut(5): playback starts at 1 s and ends
				// at 5 s, when the graves zone appears.
				ZoomOut(m_animationGateOpen.duration + 1);

				AddTimer(1, t =>
				{
					PlaySound("07/open_gate");

					m_animationGateOpen.Play();
					m_animationGateOpen.onFinish = a =>
					{
						m_zoneGraves.Show();
					};
				});

				// Once the gate is open, the return location is cleared and the ingame panel
				// re-evaluates its return button.
				m_returnLocationID = "";
				IngamePanel.instance.ShowReturnButtonIfNeeded(this);
			}
			else
			{
				// Repeat visits skip playback: Rewind is called with false and then true, and the
				// graves zone is shown immediately.
				m_animationGateOpen.Rewind(false);
				m_animationGateOpen.Rewind(true);
				m_zoneGraves.Show();
			}
		}

		// The door follows the same once-only pattern keyed on 07_door_is_opened, and the door
		// zone is hidden so the finished mini-game cannot be re-entered.
		if (GameState.Has("07_mg_wheels_complete"))
		{
			m_zoneDoor.Hide();

			if (!GameState.Has("07_door_is_opened"))
			{
				GameState.SetIfNot("07_door_is_opened", true);

				ZoomOut(m_animationDoorOpen.duration + 1);

				AddTimer(1, t => 
				{
					PlaySound("07/open_door");

					m_animationDoorOpen.Play();

					m_animationDoorOpen.onFinish = (a) =>
					{
						m_portalForward.Show();
					};
				});
			}
			else
			{
				m_animationDoorOpen.Rewind(true);
				m_portalForward.Show();
			}
		}

		// The wheel layer and wheel zone are hidden independently, by separate flags.
		if (GameState.Has("07_take_wheel"))
		{
			m_layerWheel.Hide();
		}

		if (GameState.Has("07_zoom_wheel_disable"))
		{
			m_zoneWheel.Hide();
		}
	}
}

/*
 * Runs the zoomed grave puzzle in two stages, each gated by GameState flags. Once 06_cable_show is
 * set, the player attaches a cable; that sets 06_grave_broken and reloads 06_cemetry after 1.5
 * seconds. On the next visit the iron-bar zone is exposed, and applying 09_iron_bar sets
 * 06_grave_opened and plays the opening animation. Awake hides every stage layer and zone, then
 * Start shows what the flags allow, registers both tasks and calls RecalcTasksFlag last.
 */
using System;

public class Scene_06_zoom_grave : ZoomScene
{
	[UnityEngine.SerializeField] private Sprite m_layerCableOff;
	[UnityEngine.SerializeField] private Sprite m_layerCableOn;
	[UnityEngine.SerializeField] private Sprite m_layerGraveBroken;

	[UnityEngine.SerializeField] private Sprite m_brokenPlita;
	[UnityEngine.SerializeField] private Sprite m_brokenPlita2;

	[UnityEngine.SerializeField] private ActiveZone m_zonePutCable;
	[UnityEngine.SerializeField] private ActiveZone m_zoneApplyIronBar;
	[UnityEngine.SerializeField] private ActiveZone m_zoneGravestone;
	[UnityEngine.SerializeField] private ActiveZone m_zonePlate;

	[UnityEngine.SerializeField] private CompositionSequence m_animationPlateKnock;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLoraHand;
	[UnityEngine.SerializeField] private CompositionSequence m_animationOpeningGrave;

	public override void Awake()
	{
		base.Awake();

		// The gravestone tip is only registered while 10_car_out is unset; once that flag exists
		// the zone is hidden instead.
		if (!GameState.Has("10_car_out"))
		{
			ShowTipOnClick(m_zoneGravestone, "06_gravestone");
		}
		else
		{
			m_zoneGravestone.Hide(); 
		}

		ShowTipOnClick(m_zonePutCable, "06_cable");
		ShowTipOnClick(m_zoneApplyIronBar, "06_apply_iron_bar");
		ShowTipOnClick(m_zonePlate, "06_plate");

		m_layerCableOn.Hide();
		m_layerCableOff.Hide();
		m_layerGraveBroken.Hide();
		m_zonePutCable.Hide();
		m_zoneApplyIronBar.Hide();

		m_animationLoraHand.Stop();
		m_animationLoraHand.Hide();

		m_brokenPlita.Hide();

		m_animationOpeningGrave.Stop();
		m_animationOpeningGrave.Hide();
		m_brokenPlita2.Hide();
	}

	public override void Start()
	{
		base.Start();

		// Each first-in flag is reset only when it reads true; Get falls back to false, so a
		// missing key is never written here.
		if ((bool)GameState.Get("06_grave_with_cable_first_in", false))
		{
			GameState.Set("06_grave_with_cable_first_in", false);
		}

		if ((bool)GameState.Get("06_grave_broken_first_in", false))
		{
			GameState.Set("06_grave_broken_first_in", false);
		}

		if (!GameState.Has("06_grave_broken"))
		{
			PlaySound("06/quake_stones_OnGrave", true);
		}

		// With the cable flag, the gravestone zone gets a second ShowTipOnClick call after the
		// Awake one, and the cable zone becomes clickable; without the flag that zone stays hidden
		// from Awake.
		if (GameState.Has("06_cable_show"))
		{
			ShowTipOnClick(m_zoneGravestone, "06_click_on_gravestone");
			m_layerCableOff.Show();
			m_zonePutCable.Show();
		}

		AddTriggerTask(m_zonePutCable, (task) => 
		{
			m_zonePutCable.Hide();

			// The false branch performs the cable action; the true branch only lays out the
			// broken-grave visuals and starts the hand animation, with no sound or state write.
			if (!task.complete)
			{
				PlaySound("06/apply_cable");
				m_layerCableOff.Hide();
				m_layerCableOn.Show();

				GameState.Set("06_grave_broken", true);

				// The reload of 06_cemetry runs 1.5 seconds later, after 06_grave_broken has
				// already been written above.
				AddTimer(1.5f, (t) => 
				{
					App.LoadLevel("06_cemetry"); 
				});
			}
			else
			{
				m_animationPlateKnock.Stop();
				m_animationPlateKnock.Hide();
				m_layerCableOff.Hide();
				m_layerCableOn.Hide();

				m_zoneApplyIronBar.Show();
				m_layerGraveBroken.Show();

				m_animationLoraHand.Show();
				m_animationLoraHand.Play();

				m_brokenPlita.Show();
			}
		},
		Cursor.Type.HandAnimated);

		AddApplyToolTask("09_iron_bar", m_zoneApplyIronBar, (task) =>
		{
			Profiles.current.journal.GoalsRemove("goals_006_after_intro");
			Profiles.current.journal.GoalsRemove("goals_006_when_grave_broken");

			PlaySound("06/apply_ironbar");

			m_zoneApplyIronBar.Hide();
			m_animationLoraHand.Hide();
			m_animationLoraHand.Stop();
			m_brokenPlita.Hide();
			m_zonePlate.Hide();

			// The removals, sound and hides above run in both branches; only this branch writes
			// 06_grave_opened, plays the opening and schedules DisableAt at 3 seconds.
			if (!task.complete)
			{
				PlaySound("06/06_grave_stone");
				GameState.Set("06_grave_opened", true);
				m_animationOpeningGrave.Show();
				m_animationOpeningGrave.Play();
				m_brokenPlita2.Show();
				DisableAt(3.0f);
			}
		},
		false);

		// Called after both tasks are registered, so every task of this zoom exists when it runs.
		RecalcTasksFlag();
	}
}

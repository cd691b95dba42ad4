/*
 * Corridor scene whose visible layers follow GameState flags. ValidateLayers re-derives them on
 * Start and again after every zoom closes. Until "20_opened_door" is set, the room is dark and the
 * return button leads to "19_father_room". The first validation after the door opens plays a flood
 * movie, then reveals the water, the portal, the pickup zones and two beholder eyes. The lamp
 * toggles on click, and the third time it is switched back on it burns out instead.
 */
using UnityEngine;
using System;

public class Scene_20_corridor : QuestScene
{
	[SerializeField]
	private Sprite m_layerWater;
	[SerializeField]
	private Sprite m_animationWaterFlow;
	[SerializeField]
	private Sprite m_layerRemoteControl;
	[SerializeField]
	private Sprite m_layerMilk;
	[SerializeField]
	private Sprite m_layerCaneHandle;
	[SerializeField]
	private Sprite m_layerPictureOnFloor;
	[SerializeField]
	private Sprite m_layerPictureOnSafe;
	[SerializeField]
	private Sprite m_layerSafeClose;
	[SerializeField]
	private Sprite m_layerSafeOpen;
	[SerializeField]
	private Sprite m_layerDoorClose;
	[SerializeField]
	private Sprite m_layerDoorOpen;
	[SerializeField]
	private Sprite m_layerDoorOpenLight;
	[SerializeField]
	private Sprite m_layerDarkFocus;

	[SerializeField]
	private CompositionSequence m_animationLampLight;
	[SerializeField]
	private CompositionSequence m_animationLampBlowing;
	[SerializeField]
	private CompositionSequence m_animationLightOpenDoor;

	[SerializeField]
	private ActiveZone m_zoneDoor;
	[SerializeField]
	private ActiveZone m_zoneFrame;
	[SerializeField]
	private ActiveZone m_zoneRemoteControl;
	[SerializeField]
	private ActiveZone m_zonePortalForward;
	[SerializeField]
	private ActiveZone m_zoneTakeMilk;
	[SerializeField]
	private ActiveZone m_zoneTakeCaneHandle;
	[SerializeField]
	private ActiveZone m_zoneSwitchLamp;
	[SerializeField]
	private ActiveZone m_zonePushBurntLamp;

	[SerializeField]
	private ActiveZone m_zoneEyeHide2;
	[SerializeField]
	private ActiveZone m_zoneEyeIdle2;
	[SerializeField]
	private CompositionSequence m_eyeCome2;
	[SerializeField]
	private CompositionSequence m_eyeHide2;
	[SerializeField]
	private CompositionSequence m_eyeIdle2;

	[SerializeField]
	private ActiveZone m_zoneEyeHide3;
	[SerializeField]
	private ActiveZone m_zoneEyeIdle3;
	[SerializeField]
	private CompositionSequence m_eyeCome3;
	[SerializeField]
	private CompositionSequence m_eyeHide3;
	[SerializeField]
	private CompositionSequence m_eyeIdle3;

	/// <summary>
	/// Eye ids passed to Beholder and also used to build the "show_big_beholder_" keys in
	/// ValidateLayers.
	/// </summary>
	private int eye2num = 46;
	private int eye3num = 47;

	public override void Awake()
	{
		base.Awake();

		if (!GameState.Has("20_opened_door")) {
			m_returnLocationID = "19_father_room";
		}

		AudioSystem.PlayInternoise("20/20_idle");

		CreateLevelLink(m_zonePortalForward, "21_laura_room", Cursor.Type.MoveLeft);
		CreateLevelLink("portal_back", "19_father_room", Cursor.Type.MoveRight);

		CreateZoomLink(m_zoneDoor, "20_zoom_door");
		CreateZoomLink(m_zoneFrame, "20_zoom_frame");
		CreateZoomLink(m_zoneRemoteControl, "20_zoom_remote_control");

		ShowTipOnClick(m_zonePushBurntLamp, "12_click_burnt_lamp");

		m_zonePortalForward.Hide();
		m_zoneFrame.Hide();
		m_zoneRemoteControl.Hide();
		m_zoneTakeMilk.Hide();
		m_zoneTakeCaneHandle.Hide();
		m_zoneSwitchLamp.Hide();
		m_zonePushBurntLamp.Hide();

		m_zoneSwitchLamp.onMouseClick = OnLampClick;

		m_layerWater.Hide();
		m_layerDoorOpen.Hide();
		m_layerDoorOpenLight.Hide();
		m_animationWaterFlow.Hide();
		m_layerPictureOnFloor.Hide();
		m_layerSafeClose.Hide();
		m_layerSafeOpen.Hide();
		m_layerDarkFocus.Hide();

		m_animationLightOpenDoor.Stop();
		m_animationLightOpenDoor.Hide();
		m_animationLampBlowing.StopAndHide();
		// The lamp flag defaults to true, so the light is hidden only once it has been explicitly
		// switched off.
		if (!(bool)GameState.Get("20_lamp_light", true)) {
			m_animationLampLight.Stop();
			m_animationLampLight.Hide();
		}

		m_zoneEyeHide2.Hide();
		m_eyeHide2.StopAndHide();
		m_zoneEyeHide3.Hide();
		m_eyeHide3.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		Beholder.AddBeholderEye(name, eye2num, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
		Beholder.AddBeholderEye(name, eye3num, m_zoneEyeHide3, m_eyeHide3, m_eyeCome3, m_zoneEyeIdle3, m_eyeIdle3);
		// The count of 2 matches the two eyes registered just above.
		Beholder.SetLevelBeholdersCount(name, 2);

		if (!GameState.Has("20_opened_door")) {
			m_layerDarkFocus.Show();
		}

		PlayIntro();
		// ValidateLayers runs after PlayIntro so that the layers match the saved flags on entry.
		ValidateLayers();

		// The take flags are set only on a first completion. ValidateLayers reads them to keep the
		// pickup zones hidden.
		AddFindToolTask("20_milk", m_layerMilk.gameObject, m_zoneTakeMilk, (task) => {
			if (!task.complete) {
				GameState.Set("20_take_milk", true);
			}
		});

		AddFindToolTask("20_cane_handle", m_layerCaneHandle.gameObject, m_zoneTakeCaneHandle, (task) => {
			if (!task.complete) {
				GameState.Set("20_take_cane_handle", true);
			}
		});
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// The zooms set flags such as the door, frame and safe ones, so the layers are re-synced
		// whenever a zoom closes.
		ValidateLayers();
	}

	private void ValidateLayers()
	{
		if (GameState.Has("20_opened_door")) {
			m_layerDarkFocus.Hide();
			// "20_water" is set before the timer starts, so later validations take the else branch
			// and the flood movie is not started again.
			if (!GameState.Has("20_water")) {
				GameState.Set("20_water", true);
				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				// The 0.3 s delay matches the 0.3 s zoom-out before the movie begins.
				AddTimer(0.3f, delegate {
					PlaySound("20/20_water_flood");
					PlayMovie("20_water_flood", 7f).onFinish = delegate {
						StopSound("20/20_water_flood");
						m_movieFade.FadeOutAndHide();
						m_layerDoorClose.Hide();
						m_layerWater.Show();
						m_animationWaterFlow.Show();
						m_animationWaterFlow.PlayAnimation(ChangeType.StartToEndCycled);
						m_animationLightOpenDoor.Show();
						m_animationLightOpenDoor.Play();
						m_zonePortalForward.Show();
						// Clearing the return id and refreshing the panel swaps the return button
						// for the portal now shown.
						m_returnLocationID = string.Empty;
						IngamePanel.instance.ShowReturnButtonIfNeeded(this);
						m_zoneFrame.Show();
						m_zoneRemoteControl.Show();
						m_zoneTakeMilk.Show();
						m_zoneTakeCaneHandle.Show();
						m_zoneSwitchLamp.Show();
						AddTimer(1f, delegate {
							ShowTip("20_open_door");
						});

						m_zoneEyeHide2.Show();
						m_eyeHide2.ShowAndPlay();
						m_zoneEyeHide3.Show();
						m_eyeHide3.ShowAndPlay();
					};
				});
			} else {
				// Restores the flooded room without the movie. Pickups reappear only if they have
				// not been taken, and each eye only if its big beholder flag is unset.
				m_layerDoorClose.Hide();
				m_layerWater.Show();
				m_animationWaterFlow.Show();
				m_animationWaterFlow.PlayAnimation(ChangeType.StartToEndCycled);
				m_animationLightOpenDoor.Show();
				m_animationLightOpenDoor.Play();
				m_zonePortalForward.Show();
				m_zoneFrame.Show();
				if (!GameState.Has("20_take_remote_control")) {
					m_zoneRemoteControl.Show();
				}
				if (!GameState.Has("20_take_milk")) {
					m_zoneTakeMilk.Show();
				}
				if (!GameState.Has("20_take_cane_handle")) {
					m_zoneTakeCaneHandle.Show();
				}
				m_zoneSwitchLamp.Show();

				if (!GameState.Has("show_big_beholder_" + eye2num)) {
					m_zoneEyeHide2.Show();
					m_eyeHide2.ShowAndPlay();
				}
				if (!GameState.Has("show_big_beholder_" + eye3num)) {
					m_zoneEyeHide3.Show();
					m_eyeHide3.ShowAndPlay();
				}
			}
		}

		// These checks run in order, so later flags override earlier ones. An opened safe hides
		// the closed-safe layer that the frame check just showed.
		if (GameState.Has("20_frame_take_off")) {
			m_layerPictureOnSafe.Hide();
			m_layerPictureOnFloor.Show();
			m_layerSafeClose.Show();
		}

		if (GameState.Has("20_safe_opened")) {
			m_layerSafeClose.Hide();
			m_layerSafeOpen.Show();
		}

		if (GameState.Has("20_lamp_blowing")) {
			m_zoneSwitchLamp.Hide();
			m_zonePushBurntLamp.Show();
		}

		// The drain flag from "21_laura_room" replaces the water with the open-door layers.
		if (GameState.Has("21_water_drain_off")) {
			m_layerWater.Hide();
			m_layerDoorOpen.Show();
			m_layerDoorOpenLight.Show();
			m_animationWaterFlow.StopAnimation();
			m_animationWaterFlow.Hide();
		}

		if (GameState.Has("20_take_remote_control")) {
			m_layerRemoteControl.Hide();
		}
	}

	private void PlayIntro()
	{
		// The intro plays once. Its fade starts fully opaque so the room is hidden until the movie
		// ends.
		if (!GameState.Has("20_first_in")) {
			GameState.Set("20_first_in", true);
			m_movieFade.Show();
			m_movieFade.opacity = 1;
			PlaySound("20/20_intro");
			PlayMovie("20_intro", 6f).onFinish = delegate {
				StopSound("20/20_intro");
				m_movieFade.FadeOutAndHide();
				ShowTip("12_first_time");
				m_layerDarkFocus.RunAction(Actions.FadeIn.Create(1f));
			};
		}
	}

	private void OnLampClick(MouseResponder m)
	{
		// A lit lamp is always switched off. Only switching it on counts toward burnout.
		if ((bool)GameState.Get("20_lamp_light", true)) {
			GameState.Set("20_lamp_light", false);
			PlaySound("20/20_lamp_off");
			m_animationLampLight.Stop();
			m_animationLampLight.Hide();
		} else {
			// The counter is stored as a float, so it is read through float before the int cast.
			int count = (int)(float)GameState.Get("20_lamp_on_off", 0f);
			++count;
			GameState.Set("20_lamp_on_off", (float)count);
			// Starting lit, the sequence off, on (1), off, on (2), off, then a third click reaches
			// 3 and burns the lamp.
			if (count == 3) {
				GameState.Set("20_lamp_blowing", true);
				m_zoneSwitchLamp.Hide();
				m_animationLampBlowing.ShowAndPlay();
				// The push zone and tip appear only after the blowing animation finishes.
				m_animationLampBlowing.onFinish = (CompositionSequence a) => {
					m_animationLampBlowing.Hide();
					m_zonePushBurntLamp.Show();
					ShowTip("12_lamp_burn");
				};
			} else {
				GameState.Set("20_lamp_light", true);
				PlaySound("20/20_lamp_on");
				m_animationLampLight.Show();
				m_animationLampLight.Play();
			}
		}
	}
}

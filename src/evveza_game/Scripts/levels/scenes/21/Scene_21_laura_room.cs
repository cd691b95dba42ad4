/*
 * Runs Laura's room in two states. Before GameState holds "21_water_drain_off", Laura cries, a
 * random shark animation loop runs and most zoom zones are hidden. After it, ValidateLayers plays
 * the ship movie on the first such load, and ShowNewLayers swaps in the sleeping Laura, the closed
 * shark and the zoom links. ValidateLayers runs at Start and after each zoom closes, so flags set
 * in zoom scenes show up here, such as the cane handle, shark parts and big button.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_21_laura_room : QuestScene
{
	
	[SerializeField] ActiveZone m_zoneShark;
	[SerializeField] ActiveZone m_zoneShip;
	[SerializeField] ActiveZone m_zoneTable;
	[SerializeField] ActiveZone m_zoneRabbit;
	[SerializeField] ActiveZone m_zoneBox;
	[SerializeField] ActiveZone m_zonePictureBenny;
	[SerializeField] ActiveZone m_zonePictureFamily;
	[SerializeField] ActiveZone m_zonePictureSandman;
	[SerializeField] ActiveZone m_zoneTableLightOn;
	
	[SerializeField] ActiveZone m_zoneLaura;
	[SerializeField] ActiveZone m_zoneTipLauraSleep;
	[SerializeField] ActiveZone m_zoneTipShark;
	[SerializeField] ActiveZone m_zoneTipBathroom;
	[SerializeField] ActiveZone m_zoneTakeNewspaper;
	
	[SerializeField] Sprite m_layerSharkClose;
	[SerializeField] Sprite m_layerSharkEye;
	[SerializeField] Sprite m_layerSharkFin;
	[SerializeField] Sprite m_layerSharkOpen;
	[SerializeField] Sprite m_layerSharkTeeth;
	[SerializeField] Sprite m_layerNoChain;
	[SerializeField] Sprite m_layerNewspaperBig;
	[SerializeField] Sprite m_layerNewspaper;
	
	[SerializeField] Sprite m_layerLauraSleep;
	[SerializeField] Sprite m_animationLauraHelp;	
	
	[SerializeField] Sprite m_layerBigButton;
	
	[SerializeField] Sprite m_layerLampLight1;
	[SerializeField] Sprite m_layerLampLight2;
	
	[SerializeField] CompositionSequence m_animationLauraScare;
	[SerializeField] CompositionSequence m_animationNoWater;
	[SerializeField] CompositionSequence m_animationObjects;
	[SerializeField] CompositionSequence m_animationWater;
	[SerializeField] CompositionSequence m_animationWaterLight;
	[SerializeField] CompositionElement m_layerShipWithCaneHandle;
	[SerializeField] CompositionElement m_layerShipWithoutCaneHandle;
	
	[SerializeField] Sprite m_animationShark1;
	[SerializeField] Sprite m_animationShark2;
	[SerializeField] CompositionSequence m_animationShark3;
	[SerializeField] CompositionSequence m_animationShark4;
	[SerializeField] CompositionSequence m_animationShark5;
	
	[SerializeField] ActiveZone m_zoneEyeWormHide;
	[SerializeField] ActiveZone m_zoneEyeWormIdle;
	
	[SerializeField] CompositionSequence m_eyeWormCome;
	[SerializeField] CompositionSequence m_eyeWormHide;
	[SerializeField] CompositionSequence m_eyeWormIdle;	
	
	[SerializeField] ActiveZone m_zoneEyeWormHide2;
	[SerializeField] ActiveZone m_zoneEyeWormIdle2;
	
	[SerializeField] CompositionSequence m_eyeWormHide2;
	[SerializeField] CompositionSequence m_eyeWormCome2;
	[SerializeField] CompositionSequence m_eyeWormIdle2;
	
	public override void Awake()
	{
		
		base.Awake();
		
		m_returnLocationID = "20_corridor";
		
		CreateLevelLink("portal_back", "20_corridor", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneTable, "21_zoom_table");
		CreateZoomLink(m_zoneShip, "21_zoom_ship");
		CreateZoomLink(m_zoneShark, "21_zoom_shark");
		CreateZoomLink(m_zoneRabbit, "21_zoom_rabbit");
		CreateZoomLink(m_zonePictureBenny, "21_zoom_picture_benny");
		CreateZoomLink(m_zonePictureFamily, "21_zoom_picture_family");
		CreateZoomLink(m_zonePictureSandman, "21_zoom_picture_sandman");
		CreateZoomLink(m_zoneBox, "21_zoom_box");
		
		// The flag is stored before the timer is added, so only the first load without it queues
		// the "21_first_in" tip.
		if (!GameState.Has("21_firt_in_tip"))
		{
			GameState.Set("21_firt_in_tip", true);
			AddTimer(1f, delegate(Timer t) {
				ShowTip("21_first_in");
			});
		}
		
		m_zoneLaura.onMouseClick = OnLauraClick;
		m_zoneLaura.cursor = Cursor.Type.Zoom;
		
		ShowTipOnClick(m_zoneTipShark, "21_shark_click", "21_shark_click1");
		ShowTipOnClick(m_zoneTipBathroom, "21_water_click", "21_water_click1");
		ShowTipOnClick(m_zoneTipLauraSleep, "21_laura_sleep");
		
		
		// These belong to the drained state. They come back through ShowNewLayers, or for the
		// shark parts through their flags in ValidateLayers.
		m_zoneShark.Hide();
		m_zoneTipLauraSleep.Hide();
		m_zoneTable.Hide();
		m_zoneTableLightOn.Hide();
		m_zoneRabbit.Hide();
		m_zoneBox.Hide();
		m_zonePictureBenny.Hide();
		m_zonePictureFamily.Hide();
		m_zonePictureSandman.Hide();
		
		m_layerNoChain.Hide();
		m_layerSharkClose.Hide();
		m_layerShipWithCaneHandle.Hide(); 
		m_layerLauraSleep.Hide();
		m_animationLauraHelp.Hide();
		
		m_layerSharkEye.Hide();
		m_layerSharkFin.Hide();
		m_layerSharkOpen.Hide();
		m_layerSharkTeeth.Hide();
		
		m_layerLampLight1.Hide();
		m_layerLampLight2.Hide();
		
		m_animationNoWater.StopAndHide();
		
		m_animationShark1.Hide();
		m_animationShark2.Hide();
		m_animationShark3.StopAndHide();
		m_animationShark4.StopAndHide();
		m_animationShark5.StopAndHide();
		
		m_layerNewspaperBig.Hide();
		List<GameElement> list = m_layerNewspaperBig.GetObjects<GameElement>(true);
		foreach(GameElement element in list)
		{
			element.Hide();
		}
		
	}
	
	public override void Start()
	{
		
		base.Start();	
		
		scrolled = true;
		BlinkScrollArrowsIfNeeded();
				
		m_scrollLeftDistance = 208f;
		m_scrollRightDistance = 208f;
		// Two eyes are registered under this scene's name, matching the count of 2 set next.
		Beholder.AddBeholderEye(name, 48, m_zoneEyeWormHide, m_eyeWormHide, m_eyeWormCome, m_zoneEyeWormIdle, m_eyeWormIdle);
		Beholder.AddBeholderEye(name, 49, m_zoneEyeWormHide2, m_eyeWormHide2, m_eyeWormCome2, m_zoneEyeWormIdle2, m_eyeWormIdle2);
		Beholder.SetLevelBeholdersCount(name, 2);
		
		AudioSystem.PlayInternoise("21/lora_room_idle");
		PlaySound("21/girl_cry", true);
		
		// A fresh take shows the big newspaper as a postcard. When it closes, a clone of the small
		// layer flies to the diary under "chapter_06", which leaves the room's own layer in place,
		// and the zone returns after 0.5 wired to OnZoneNewspaperClick. A completed task only
		// rewires that click and re-adds the journal page.
		AddTriggerTask(m_zoneTakeNewspaper, delegate(Task task) {
			if (!task.complete)
			{	
				m_zoneTakeNewspaper.Hide();
				x = 0f;
				GameState.Set("21_find_newspaper", true);
				ShowTip("19_numbers");		
				ShowPostCard(m_layerNewspaperBig, delegate() {
					
					FlyToDiary(m_layerNewspaper.Clone(), "chapter_06");
					m_zoneTakeNewspaper.onMouseClick += OnZoneNewspaperClick;
					AddTimer(0.5f, delegate(Timer t) {
						m_zoneTakeNewspaper.Show();
					});
				});				
			}
			else
			{
				m_zoneTakeNewspaper.onMouseClick += OnZoneNewspaperClick;
				Profiles.current.journal.AddPage("chapter_06");
			}
		}, Cursor.Type.HandAnimated);
		
		
		ValidateLayers();
		
		// Lighting the lamp swaps this zone for the table zoom link. "21_table_light_on" keeps
		// ShowNewLayers from offering the switch again.
		AddTriggerTask(m_zoneTableLightOn, delegate(Task task) {
			m_zoneTableLightOn.Hide();
			m_zoneTable.Show();
			m_layerLampLight1.Show();
			m_layerLampLight2.Show();
			
			if (!task.complete)
			{
				GameState.Set("21_table_light_on", true);
				PlaySound("21/lamp_on");
			}
		}, Cursor.Type.HandAnimated);
		
		PlayRandomAnimationShark();
		
	}
	
	/// <summary>
	/// The zone stays hidden while the postcard is open and returns 0.5 after it closes, so a
	/// second postcard cannot be opened over the first.
	/// </summary>
	void OnZoneNewspaperClick(MouseResponder m)
	{
		m_zoneTakeNewspaper.Hide();
		m_layerNewspaper.Hide();
		x = 0f;
		ShowPostCard(m_layerNewspaperBig, delegate() {
			m_layerNewspaper.Show();
			AddTimer(0.5f, delegate(Timer t) {
				m_zoneTakeNewspaper.Show();
			});
		});
		
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		ValidateLayers();
		base.OnZoomClose(zoom);
	}
	
	/// <summary>
	/// The zone is hidden while the help animation plays. Afterwards the crying and the scare loop
	/// resume and a random tip is shown; for example, a random value of 2 gives "21_laura_click_2".
	/// </summary>
	void OnLauraClick(MouseResponder m)
	{
		m_zoneLaura.Hide();
		StopSound("21/girl_cry");
		m_animationLauraScare.StopAndHide();
		PlaySound("21/girl_help");
		
		m_animationLauraHelp.Show();
		m_animationLauraHelp.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate() {
			m_animationLauraHelp.Hide();
			PlaySound("21/girl_cry", true);
			
			m_animationLauraScare.ShowAndPlay();
			
			m_zoneLaura.Show();
			int random = Randomizer.Int(0, 3);
			ShowTip("21_laura_click_" + random);
		};
	}
	
	/// <summary>
	/// Each PlayAnimationShark overload calls back here from onFinish. Shark animations therefore
	/// play one after another, each after a random delay, until "21_water_drain_off" is set.
	/// </summary>
	void PlayRandomAnimationShark()
	{
		if (!GameState.Has("21_water_drain_off"))
		{
			int var = Randomizer.Int(1, 5);
			AddTimer(Randomizer.Int(3, 8), delegate(Timer t) {				
				// A value of 1 picks the first shark animation, 2 the second, 3 the third and 4
				// the fourth; any other value picks the fifth.
				if (var <= 2)
				{
					if (var < 2)
						PlayAnimationShark(m_animationShark1);
					else
						PlayAnimationShark(m_animationShark2);
				}
				else
				if (var < 4)
				{					
					PlayAnimationShark(m_animationShark3);
				}
				else
				if (var < 5)
				{					
					PlayAnimationShark(m_animationShark4);
				}
				else
				{					
					PlayAnimationShark(m_animationShark5);
				}
			});
		}
	}
	
	/// <summary>
	/// Sprite animations play without sound, unlike the CompositionSequence overload. Both check
	/// the drain flag again, because it may be set while the delay runs.
	/// </summary>
	void PlayAnimationShark(Sprite anim)
	{
		if (!GameState.Has("21_water_drain_off"))
		{
			anim.Show();
			anim.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate() {
				anim.Hide();
				PlayRandomAnimationShark();
			};	
		}
	}
	
	void PlayAnimationShark(CompositionSequence anim)
	{
		if (!GameState.Has("21_water_drain_off"))
		{
			PlaySound("21/lora_room_shark");
			anim.ShowAndPlay();
			anim.onFinish = delegate(CompositionSequence a) {
				anim.Hide();
				PlayRandomAnimationShark();			
			};	
		}
	}
	
	void ValidateLayers()
	{	
		
		// The ship with the handle shows only while the water is still in.
		if (GameState.Has("21_cane_handle_used"))
		{
			m_layerShipWithoutCaneHandle.Hide();			
			
			if (!GameState.Has("21_water_drain_off"))
			{
				m_layerShipWithCaneHandle.Show();
			}
			
		}
		
		// The first drained load stores "21_ship_right" before playing, so the ship movie runs
		// once. The view zooms out and fades, the movie plays for 11.95, and the sleep tip and
		// ShowNewLayers follow. Later loads go straight to ShowNewLayers.
		if (GameState.Has("21_water_drain_off"))
		{	
			AudioSystem.StopInternoise();
			StopSound("21/girl_cry");
			StopSound("21/lora_room_shark");
			
			if (!GameState.Has("21_ship_right"))
			{
				GameState.Set("21_ship_right", true);
				x = 0f;
				ZoomOut(0.3f);
				m_movieFade.ShowAndFadeIn();
				AddTimer(0.3f, delegate(Timer t) {
					PlaySound("21/ship_right");
					PlayMovie("21_ship_right", 11.95f).onFinish = delegate() {
						StopSound("21/ship_right");
						m_movieFade.FadeOutAndHide();
						ShowTip("21_laura_sleep");
						ShowNewLayers();
					};
				});
			}
			else
			{	
				ShowNewLayers();
			}
		}
		
		// The flag is reset as soon as it reads true, so each failed try plays the loose-ship
		// movie once, followed by the "21_no_handle" tip.
		if ((bool)GameState.Get("21_try_without_handle", false))
		{
			GameState.Set("21_try_without_handle", false);
			x = 0f;
			ZoomOut(0.3f);
			m_movieFade.ShowAndFadeIn();
			AddTimer(0.3f, delegate(Timer t) {
					PlaySound("21/ship_loose");
					PlayMovie("21_ship_loose", 5.95f).onFinish = delegate() {
						StopSound("21/ship_loose");
						m_movieFade.FadeOutAndHide();
						ShowTip("21_no_handle");
					};
				});
		}
		
		if (GameState.Has("21_insert_eye"))
		{
			m_layerSharkEye.Show();
		}
		
		if (GameState.Has("21_insert_fin"))
		{
			m_layerSharkFin.Show();
		}
		
		if (GameState.Has("21_insert_teeth"))
		{
			m_layerSharkTeeth.Show();
		}
		
		
		// This comes after the part checks because an open shark replaces the closed layer and all
		// three parts.
		if (GameState.Has("21_shark_open"))
		{
			m_layerSharkEye.Hide();
			m_layerSharkFin.Hide();
			m_layerSharkTeeth.Hide();
			m_layerSharkClose.Hide();
			m_layerSharkOpen.Show();
		}
		
		if (GameState.Has("21_take_big_button"))
		{
			m_layerBigButton.Hide();
		}
		
		if (GameState.Has("21_finished"))
		{
			App.LoadLevel("16_dreamworld_3");
		}
	}
	
	/// <summary>
	/// The rabbit zoom is offered only until the big button is taken, and the lamp switch only
	/// until the lamp is lit.
	/// </summary>
	void ShowNewLayers()
	{
		m_layerLauraSleep.Show();
		m_layerNoChain.Show();
		m_layerSharkClose.Show();
		
		m_zoneShip.Hide();
		m_zoneLaura.Hide();
		m_zoneTipShark.Hide();
		m_zoneTipBathroom.Hide();
		m_zoneTakeNewspaper.Hide();
		
		m_zoneShark.Show();
		m_zoneTipLauraSleep.Show();
		
		if (!GameState.Has("21_table_light_on"))
		{
			m_zoneTableLightOn.Show();
		}
		
		if (!GameState.Has("21_take_big_button"))
			m_zoneRabbit.Show();
		
		m_zoneBox.Show();
		m_zonePictureBenny.Show();
		m_zonePictureFamily.Show();
		m_zonePictureSandman.Show();
		
		m_animationLauraScare.StopAndHide();
		m_animationObjects.StopAndHide();
		m_animationWater.StopAndHide();
		m_animationWaterLight.StopAndHide();
		m_animationNoWater.ShowAndPlay();
		
		// Only the first switch destroys the shark animations. On later loads they stay, hidden by
		// Awake, and never play because the drain flag stops PlayRandomAnimationShark.
		if (!GameState.Has("21_destroy_shark_animations"))
		{
			GameState.Set("21_destroy_shark_animations", true);
			m_animationShark1.Destroy();
			m_animationShark2.Destroy();
			m_animationShark3.Destroy();
			m_animationShark4.Destroy();
			m_animationShark5.Destroy();
		}
	}
	
}

/*
 * Drives the garage scene. Awake wires the click handlers and the zoom and level links, and hides
 * the optional zones, layers and animations. Start registers four beholder eyes and calls
 * ValidateLayers, which rebuilds what is visible from GameState flags and runs again whenever a
 * zoom closes. The door and trunk handlers write the 09_door_opened and 09_trunk_opened flags and
 * play the B animation set while 09_car_lift is absent, or the R set once it exists. They then
 * re-enable zones on a timer after the animation time has passed. The 10_car_out flag switches the
 * scene to its empty-garage state, hiding the car parts that ValidateLayers would otherwise show.
 */
using System;
using UnityEngine;

public class Scene_09_garage : QuestScene
{
	override public void Awake()
	{
		base.Awake();

		// if car-in and first time then zooming = null else zooming = 06_cemetry
		if (GameState.Has("10_car_out")){	
			m_returnLocationID = "06_cemetry";
		}else{
			if((bool)GameState.Get("09_door_opened", false) == true){
				m_returnLocationID = "";
			}else{
				m_returnLocationID = "06_cemetry";
			}
		}
 
		// Each mini quest is registered with this scene's name, the zone that starts it and the
		// GameState flag it is tied to.
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneDoorOpen.name, "09_door_opened", false);
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneTrunkOpen.name, "09_trunk_opened", false);

		ShowTipOnClick(m_zoneTipCar, "09_car");
		ShowTipOnClick(m_zoneTipTires, "09_tires");

		AudioSystem.PlayInternoise("09/09_idle");

		CreateFSZoomLink(m_portalForward, "10_car_inside", Cursor.Type.MoveLeftUp);
		CreateLevelLink("portal_back", "06_cemetry", Cursor.Type.MoveDown);

		CreateZoomLink(m_zoneTrunk, "09_zoom_trunk");
		CreateZoomLink(m_zoneWheel, "09_zoom_wheel");
		CreateZoomLink(m_zoneShelves, "09_zoom_shelves");

		// Each door and trunk handler hides its own zone first, so a second click cannot restart
		// the same animation while it plays.
		m_zoneDoorOpen.onMouseClick = OnZoneDoorOpenClick;
		m_zoneDoorClose.onMouseClick = OnZoneDoorCloseClick;
		m_zoneTrunkOpen.onMouseClick = OnZoneTrunkOpenClick;
		m_zoneTrunkClose.onMouseClick = OnZoneTrunkCloseClick;
		m_zonePushLamp.onMouseClick = OnZonePushLampClick;
		m_zonePushHook.onMouseClick = OnZonePushHookClick;

		// These zones only make sense with the door or trunk open, or after the car has left, so
		// they start hidden; ValidateLayers shows them from saved state.
		m_portalForward.Hide();
		m_zoneDoorClose.Hide();
		m_zoneTrunkClose.Hide();
		m_zoneShelves.Hide();
		m_zoneTrunk.Hide();

		m_animationLight.Stop();
		m_animationLight.Hide();
		m_animationPushLamp.Stop();
		m_animationPushLamp.Hide();
		m_animationPushLampWithCar.Stop();
		m_animationPushLampWithCar.Hide();
		m_animationPushHook.Stop();
		m_animationCarRepaired.Hide();

		m_animationOpenTrunkR.Stop();
		m_animationOpenTrunkR.Hide();
		m_animationCloseTrunkR.Stop();
		m_animationCloseTrunkR.Hide();
		m_animationOpenDoorR.Stop();
		m_animationOpenDoorR.Hide();
		m_animationCloseDoorR.Stop();
		m_animationCloseDoorR.Hide();

		// The B open animations are only stopped, not hidden, so they stay on screen until
		// ValidateLayers picks which of each open/close pair shows.
		m_animationOpenTrunkB.Stop();
		m_animationOpenDoorB.Stop();
		m_animationCloseTrunkB.Stop();
		m_animationCloseTrunkB.Hide();
		m_animationCloseDoorB.Stop();
		m_animationCloseDoorB.Hide();

		// The wheel and jack layers start hidden and are shown only through their GameState flags
		// in ValidateLayers.
		m_layerWheelBad.Hide();
		m_layerWheelWithoutDisk.Hide();
		m_layerDisk.Hide();
		m_layerWheelNew.Hide();
		m_layerLiftingJack.Hide();

	}

    override public void Start()
    {
        base.Start();

		// Each eye gets its own index, 14 to 17, with its hide and idle zones and its come, hide
		// and idle sequences; the count set next equals the number of eyes added here.
		Beholder.AddBeholderEye(name, 14, m_zoneEye1Hide, m_eye1Hide, m_eye1Come, m_zoneEye1Idle, m_eye1Idle);
		Beholder.AddBeholderEye(name, 15, m_zoneEye2Hide, m_eye2Hide, m_eye2Come, m_zoneEye2Idle, m_eye2Idle);
		Beholder.AddBeholderEye(name, 16, m_zoneEye3Hide, m_eye3Hide, m_eye3Come, m_zoneEye3Idle, m_eye3Idle);
		Beholder.AddBeholderEye(name, 17, m_zoneEye4Hide, m_eye4Hide, m_eye4Come, m_zoneEye4Idle, m_eye4Idle);
		Beholder.SetLevelBeholdersCount(name, 4);

		// This runs after Awake's hiding, so saved state overrides the defaults set there.
		ValidateLayers();
	}

	/// <summary>
	/// Open and close completions each add one, so a full open-and-close cycle counts 2.
	/// </summary>
	private int m_openCloseBootCount = 0; //тут хранится сколько раз открыли и закрыли багажник

	/// <summary>
	/// Shows the 09_save_girl tip once the counter reaches a threshold drawn anew from
	/// Randomizer.Int(3, 4) on each call, then counts from zero again; for example, open (1), close
	/// (2), open (3) shows the tip if the draw gives 3.
	/// </summary>
	private void ShowTipSaveGirlIfNeeded()
	{
		if (m_openCloseBootCount >= Randomizer.Int (3, 4)) {
			//tip
			ShowTip("09_save_girl");
			m_openCloseBootCount = 0; //будем считать снова сколько раз открыли и закрыли
		}		
	}

	void OnZonePushLampClick(MouseResponder m)
	{
		PlaySound("09/click_onLamp", false);

		// The WithCar pair is used while 10_car_out is absent and the plain pair once the car has
		// left, the same split ValidateLayers uses to start the idle light.
		if(GameState.Has("10_car_out") == false){		

			m_animationLightWithCar.Stop();
			m_animationLightWithCar.Hide();	

			m_animationPushLampWithCar.Show();
			m_animationPushLampWithCar.Play();
			// onFinish is assigned, not added, so repeated clicks replace the handler instead of
			// stacking it; the handler rewinds and hides the push animation and restarts the idle
			// light.
			m_animationPushLampWithCar.onFinish = (a) =>
			{
				m_animationPushLampWithCar.Rewind(false);
				m_animationPushLampWithCar.Stop();
				m_animationPushLampWithCar.Hide();
				
				m_animationLightWithCar.Show();
				m_animationLightWithCar.Play();
			};	 
		}else{
			m_animationLight.Stop();
			m_animationLight.Hide();	

			m_animationPushLamp.Show();
			m_animationPushLamp.Play();
			m_animationPushLamp.onFinish = (a) =>
			{
				m_animationPushLamp.Rewind(false);
				m_animationPushLamp.Stop();
				m_animationPushLamp.Hide();
				
				m_animationLight.Show();
				m_animationLight.Play();
			};	 
		}
	}

	void OnZonePushHookClick(MouseResponder m)
	{
		PlaySound("09/click_onHook", false);

		// The hook animation is never hidden; it is rewound when it finishes so a later click can
		// play it again.
		m_animationPushHook.Play();
		m_animationPushHook.onFinish = (a) =>
		{
			m_animationPushHook.Rewind(false);
		};
	}

	void OnZoneDoorOpenClick(MouseResponder m)
	{
		// Hidden at once so the zone cannot be clicked again while the door animates.
		m_zoneDoorOpen.Hide();

		// The flag is set immediately; Awake and ValidateLayers read it to restore the door state
		// on the next entry or zoom close.
		GameState.Set("09_door_opened", true);

		ZoomOut(0.7f);
		PlaySound("09/open_car_door", false);

		// When the open animation finishes it is hidden and its matching close animation is shown,
		// ready for OnZoneDoorCloseClick to play.
		if(GameState.Has("09_car_lift") == false){
			m_animationOpenDoorB.Play();	
			m_animationOpenDoorB.onFinish = (a) =>
			{
				m_animationOpenDoorB.Rewind(false);
				m_animationOpenDoorB.Hide();
				
				m_animationCloseDoorB.Show();
			};
		}else{
			m_animationOpenDoorR.Play();	
			m_animationOpenDoorR.onFinish = (a) =>
			{
				m_animationOpenDoorR.Rewind(false);
				m_animationOpenDoorR.Hide();
				
				m_animationCloseDoorR.Show();
			};	
		}

		// The 0.7 s delay equals the value passed to ZoomOut above; after it, the return location
		// is cleared, the panel is refreshed, and the forward portal and close zone become
		// clickable.
		AddTimer(0.7f, (t)=>{
			
			m_returnLocationID = "";
			IngamePanel.instance.ShowReturnButtonIfNeeded(this);

			m_portalForward.Show();
			m_zoneDoorClose.Show();		
			
		});		
	}

	void OnZoneDoorCloseClick(MouseResponder m)
	{		
		m_zoneDoorClose.Hide();
		m_portalForward.Hide();

		// This mirrors opening with a shorter 0.33 s delay, and the return location goes back to
		// 06_cemetry when the delay ends.
		GameState.Set("09_door_opened", false);
		
		ZoomOut(0.33f);
		PlaySound("09/close_car_door", false);

		if(GameState.Has("09_car_lift") == false){
			m_animationCloseDoorB.Play();	
			m_animationCloseDoorB.onFinish = (a) =>
			{
				m_animationCloseDoorB.Rewind(false);
				m_animationCloseDoorB.Hide();
				
				m_animationOpenDoorB.Show();
			};
		}else{
			m_animationCloseDoorR.Play();	
			m_animationCloseDoorR.onFinish = (a) =>
			{
				m_animationCloseDoorR.Rewind(false);
				m_animationCloseDoorR.Hide();
				
				m_animationOpenDoorR.Show();
			};
		}
				
		AddTimer(0.33f, (t)=>{

			m_returnLocationID = "06_cemetry";
			IngamePanel.instance.ShowReturnButtonIfNeeded(this);
					
			m_zoneDoorOpen.Show();		
		
		});			
	}

	void OnZoneTrunkOpenClick(MouseResponder m)
	{		
		m_zoneTrunkOpen.Hide();
		// The car tip zone is hidden while the trunk animates and is shown again when the timer
		// fires.
		m_zoneTipCar.Hide();

		GameState.Set("09_trunk_opened", true);
		
		ZoomOut(1.3f);
		PlaySound("09/open_boot", false);

		if(GameState.Has("09_car_lift") == false){
			m_animationOpenTrunkB.Play();	
			m_animationOpenTrunkB.onFinish = (a) =>
			{
				m_animationOpenTrunkB.Hide();
				m_animationCloseTrunkB.Show();
				m_animationCloseTrunkB.Rewind(false);
			};
		}else{
			m_animationOpenTrunkR.Play();	
			m_animationOpenTrunkR.onFinish = (a) =>
			{
				m_animationOpenTrunkR.Hide();
				m_animationCloseTrunkR.Show();
				m_animationCloseTrunkR.Rewind(false);
			};
		}

		// After 1.3 s the trunk zoom, the car tip and the close zone become active, and the
		// counter rises by one.
		AddTimer(1.3f, (t)=>{

			m_zoneTrunk.Show();
			m_zoneTipCar.Show();
			m_zoneTrunkClose.Show();
			m_openCloseBootCount++;	//+1 к счетчику открытия багажника. с 3 начнем показывать подсказку save that girl если проходят большие затраты по времени

			ShowTipSaveGirlIfNeeded();			
		});		
	}

	void OnZoneTrunkCloseClick(MouseResponder m)
	{		
		m_zoneTrunkClose.Hide();
		m_zoneTrunk.Hide();

		GameState.Set("09_trunk_opened", false);
			
		ZoomOut(0.33f);
		PlaySound("09/close_boot", false);

		if(GameState.Has("09_car_lift") == false){
			m_animationCloseTrunkB.Play();	
			m_animationCloseTrunkB.onFinish = (a) =>
			{
				m_animationCloseTrunkB.Hide();
				m_animationOpenTrunkB.Show();
				m_animationOpenTrunkB.Rewind(false);
			};
		}else{
			m_animationCloseTrunkR.Play();	
			m_animationCloseTrunkR.onFinish = (a) =>
			{
				m_animationCloseTrunkR.Hide();
				m_animationOpenTrunkR.Show();
				m_animationOpenTrunkR.Rewind(false);
			};
		}
				
		AddTimer(0.33f, (t)=>{
			
			m_zoneTrunkOpen.Show();
			m_openCloseBootCount++;	//+1 к счетчику открытия багажника. с 3 начнем показывать подсказку save that girl если проходят большие затраты по времени
			
			ShowTipSaveGirlIfNeeded();
		});			
	}

	/// <summary>
	/// Zoom scenes change flags and tools (the trunk zoom sets 09_coffin_opened, for example), so
	/// the garage is rebuilt from GameState whenever one closes.
	/// </summary>
	override public void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();

	}

    /// <summary>
    /// Show layers, animations and zones according to the game state.
    /// </summary>
    void ValidateLayers()
    {
        // When Tools.HaveAlive reports a tool, it is registered against the zone it applies to:
        // the jack, wrench and wheel on the wheel zone, and the keys on the forward portal.
        if (Tools.HaveAlive("07_lifting_jack")) {
			RegisterClosesApplyTool("07_lifting_jack", m_zoneWheel);
		}

		if (Tools.HaveAlive("06_wrench")) {
			RegisterClosesApplyTool("06_wrench", m_zoneWheel);
		}

		if (Tools.HaveAlive("07_wheel")) {
			RegisterClosesApplyTool("07_wheel", m_zoneWheel);
		}

		if (Tools.HaveAlive("09_keys")) {
			RegisterClosesApplyTool("09_keys", m_portalForward);
		}

		// Once the car is lifted, the repaired animation replaces the broken one and the R door
		// and trunk set replaces the B set; the open-trunk animation is rewound as well.
		if( GameState.Has("09_car_lift")) {
			m_animationCarBroken.Hide();
			m_animationCarRepaired.Show();

			m_layerWheelNew.Hide();

			m_animationOpenDoorB.Hide();
			m_animationCloseDoorB.Hide();
			m_animationOpenTrunkB.Hide();
			m_animationCloseTrunkB.Hide();

			m_animationOpenDoorR.Show();
			m_animationCloseDoorR.Show();
			m_animationOpenTrunkR.Show();
			m_animationOpenTrunkR.Rewind(false);
			m_animationCloseTrunkR.Show();

			// Only z changes, to -109; x and y are kept.
			m_layerCoffinClosed.transform.position = new Vector3(m_layerCoffinClosed.transform.position.x, m_layerCoffinClosed.transform.position.y, -109);
		}

		//Validate previous state
		if( (bool)GameState.Get("09_door_opened", false) ){
			// With the door open, the rewound close animation is shown and the forward portal and
			// close zone are active; the closed-door branch below is the reverse.
			if(GameState.Has("09_car_lift") == false){
				m_animationOpenDoorB.Rewind(false);
				m_animationOpenDoorB.Hide();
				
				m_animationCloseDoorB.Rewind(false);
				m_animationCloseDoorB.Show();
			}else{
				m_animationOpenDoorR.Rewind(false);
				m_animationOpenDoorR.Hide();
				
				m_animationCloseDoorR.Rewind(false);
				m_animationCloseDoorR.Show();
			}
			
			m_zoneDoorOpen.Hide();
			
			m_portalForward.Show();
			m_zoneDoorClose.Show();
		}else{
			
			if(GameState.Has("09_car_lift") == false){
				m_animationCloseDoorB.Rewind(false);
				m_animationCloseDoorB.Hide();
				
				m_animationOpenDoorB.Rewind(false);
				m_animationOpenDoorB.Show();
			}else{
				m_animationCloseDoorR.Rewind(false);
				m_animationCloseDoorR.Hide();
				
				m_animationOpenDoorR.Rewind(false);
				m_animationOpenDoorR.Show();
			}			

			m_zoneDoorClose.Hide();
			
			m_portalForward.Hide();
			m_zoneDoorOpen.Show();
		}
			
		if(!GameState.Has("09_zoom_trunk_disabled")) //если зум включен
		{
			// While the trunk zoom is enabled, the saved trunk flag decides which pair is shown
			// and whether the trunk zone can be entered.
			if( (bool)GameState.Get("09_trunk_opened", false) ){
				
				if(GameState.Has("09_car_lift") == false){
					m_animationOpenTrunkB.Hide();
				
					m_animationCloseTrunkB.Show();
					m_animationCloseTrunkB.Rewind(false);
				}else{
					m_animationOpenTrunkR.Hide();

					m_animationCloseTrunkR.Show();
					m_animationCloseTrunkR.Rewind(false);
				}			

				m_zoneTrunkOpen.Hide();
			
				m_zoneTrunkClose.Show();
				m_zoneTrunk.Show();
			}else{
			
				if(GameState.Has("09_car_lift") == false){
					m_animationCloseTrunkB.Hide();
				
					m_animationOpenTrunkB.Show();
					m_animationOpenTrunkB.Rewind(false);
				}else{
					m_animationCloseTrunkR.Hide();
				
					m_animationOpenTrunkR.Show();
					m_animationOpenTrunkR.Rewind(false);
				}
			
				m_zoneTrunkClose.Hide();
			
				m_zoneTrunkOpen.Show();
				m_zoneTrunk.Hide();
			}
		}else{ //если зум выключен
			
			// With the zoom disabled, both the open and close zones stay hidden, so the player can
			// no longer work the trunk.
			m_zoneTrunkClose.Hide();
			m_zoneTrunkOpen.Hide();

			// 09_trunk_unused marks that the closing has been played, so only the first validation
			// after the zoom is disabled animates the trunk shut after 1 s; later runs show it
			// closed at once.
			if(!GameState.Has("09_trunk_unused")){
				GameState.Set("09_trunk_unused", true);
				AddTimer(1.0f, (timer)=>{
					
					PlaySound("09/close_boot", false);

					if(GameState.Has("09_car_lift") == false){
						m_animationCloseTrunkB.Play();	//тут закрывается багажник плавно если зум вырубленn
						m_animationCloseTrunkB.onFinish = (a) =>
						{
							m_animationCloseTrunkB.Hide();
							m_animationOpenTrunkB.Show();
							m_animationOpenTrunkB.Rewind(false);
						};
					}else{
						m_animationCloseTrunkR.Play();	//тут закрывается багажник плавно если зум вырубленn
						m_animationCloseTrunkR.onFinish = (a) =>
						{
							m_animationCloseTrunkR.Hide();
							m_animationOpenTrunkR.Show();
							m_animationOpenTrunkR.Rewind(false);
						};
					}

				});
			}else{
				if(GameState.Has("09_car_lift") == false){
					m_animationCloseTrunkB.Hide();
					m_animationOpenTrunkB.Show();
					m_animationOpenTrunkB.Rewind(false);
				}else{
					m_animationCloseTrunkR.Hide();
					m_animationOpenTrunkR.Show();
					m_animationOpenTrunkR.Rewind(false);
				}
			}
		}			

		if(GameState.Has("09_coffin_opened")){
			m_layerCoffinClosed.Hide();

		}

		if(GameState.Has("09_show_lifting_jack")){
			m_layerLiftingJack.Show();
		}

		// Order matters here: the wheel_off check runs after disk_off, so with both flags set the
		// wheel-without-disk layer ends hidden while the disk layer stays shown.
		if(GameState.Has("09_disk_off")){
			m_layerWheelWithoutDisk.Show();
			m_layerDisk.Show();
		}

		if(GameState.Has("09_wheel_off")){
			m_layerWheelWithoutDisk.Hide();
			m_layerWheelBad.Hide();
		}

		if(GameState.Has("09_wheel_new")){
			m_layerWheelNew.Show();
		}

		// This is checked after 09_show_lifting_jack, so with both flags set the jack ends hidden.
		if(GameState.Has("09_hide_lifting_jack")){
			m_layerLiftingJack.Hide();
		}

		if((bool)GameState.Get("09_no_car_first_in", false) == true){
			GameState.Set("09_no_car_first_in", false);
		}


		// This block runs last so it overrides the door, portal and animation states set above;
		// with both 09_door_opened and 10_car_out set, the door zones and portal end hidden.
		if(GameState.Has("10_car_out")){

			if(!GameState.Has("09_zoom_shelves_disabled")){
				m_zoneShelves.Show();
			}

			// The after-car-out tip shows only once, guarded by 09_first_empty.
			if( !GameState.Has("09_first_empty")){
				ShowTip("09_after_car_out");
				GameState.Set("09_first_empty", true);
			}

			m_zoneTipCar.Hide();
			m_zoneDoorOpen.Hide();
			m_zoneDoorClose.Hide();
			m_portalForward.Hide();
			m_zoneWheel.Hide();
			
			m_animationCarRepaired.Hide();
			m_animationOpenDoorR.Hide();
			m_animationCloseDoorR.Hide();
			m_animationOpenTrunkR.Hide();
			m_animationCloseTrunkR.Hide();

			m_animationLightWithCar.Stop();
			m_animationLightWithCar.Hide();
			m_animationLight.Show();
			m_animationLight.Play();

			m_layerWheelNew.Hide();
			m_layerDisk.Hide();
			
			m_layerCoffinClosed.Hide();
		}
    }

    override public Vector2? HintCandidate()
    {
        // Falls back to the door-open zone's position when the base class offers no hint.
        if (base.HintCandidate() == null)
        {
            return m_zoneDoorOpen.globalPos;
        }
        return base.HintCandidate();
    }

	//Layers
	[SerializeField] Sprite m_layerWheelBad;
	[SerializeField] Sprite m_layerWheelWithoutDisk;
	[SerializeField] Sprite m_layerDisk;
	[SerializeField] Sprite m_layerWheelNew;
	[SerializeField] Sprite m_layerCoffinClosed;
	[SerializeField] Sprite m_layerLiftingJack;

    //Zone
    [SerializeField] ActiveZone m_zoneDoorOpen;
    [SerializeField] ActiveZone m_zoneDoorClose;
    [SerializeField] ActiveZone m_zoneTrunkOpen;
    [SerializeField] ActiveZone m_zoneTrunkClose;

    [SerializeField] ActiveZone m_portalForward;

	[SerializeField] ActiveZone m_zoneTrunk; //кнопки заглянуть внутрь и закрыть закрыть.  делаем неактивной пока закрываем
	[SerializeField] ActiveZone m_zoneWheel;
	[SerializeField] ActiveZone m_zoneShelves;
	[SerializeField] ActiveZone m_zonePushLamp;
    [SerializeField] ActiveZone m_zonePushHook;

	[SerializeField] ActiveZone m_zoneTipCar; //если коляска уже выехала скрываем подсказку при юезде
	[SerializeField] ActiveZone m_zoneTipTires;

	//анимации которые показываются поверх заднего фона
	[SerializeField] CompositionSequence m_animationLight;
	[SerializeField] CompositionSequence m_animationLightWithCar;
	[SerializeField] CompositionSequence m_animationPushLamp; //нажатие на лампу
	[SerializeField] CompositionSequence m_animationPushLampWithCar; //нажатие на лампу
	[SerializeField] CompositionSequence m_animationPushHook;
	[SerializeField] CompositionSequence m_animationCarBroken;
	[SerializeField] CompositionSequence m_animationCarRepaired; //анимация каляски без заднего стекла поверх.

	/// <summary>
	/// The B set is used while 09_car_lift is absent.
	/// </summary>
	[SerializeField] CompositionSequence m_animationOpenTrunkB;
	[SerializeField] CompositionSequence m_animationCloseTrunkB;
	[SerializeField] CompositionSequence m_animationOpenDoorB;
	[SerializeField] CompositionSequence m_animationCloseDoorB;

	/// <summary>
	/// The R set is used once 09_car_lift exists, and ValidateLayers then hides the B set.
	/// </summary>
	[SerializeField] CompositionSequence m_animationOpenTrunkR;
	[SerializeField] CompositionSequence m_animationCloseTrunkR;
	[SerializeField] CompositionSequence m_animationOpenDoorR;
	[SerializeField] CompositionSequence m_animationCloseDoorR;

	/// <summary>
	/// Each eye's zones and sequences are passed as a group to Beholder.AddBeholderEye in Start;
	/// eyes 2 to 4 follow the same layout.
	/// </summary>
	[SerializeField]
	ActiveZone m_zoneEye1Hide;
	[SerializeField]
	ActiveZone m_zoneEye1Idle;
	[SerializeField]
	CompositionSequence m_eye1Come;
	[SerializeField]
	CompositionSequence m_eye1Hide;
	[SerializeField]
	CompositionSequence m_eye1Idle;

	[SerializeField]
	ActiveZone m_zoneEye2Hide;
	[SerializeField]
	ActiveZone m_zoneEye2Idle;
	[SerializeField]
	CompositionSequence m_eye2Come;
	[SerializeField]
	CompositionSequence m_eye2Hide;
	[SerializeField]
	CompositionSequence m_eye2Idle;


	[SerializeField]
	ActiveZone m_zoneEye3Hide;
	[SerializeField]
	ActiveZone m_zoneEye3Idle;
	[SerializeField]
	CompositionSequence m_eye3Come;
	[SerializeField]
	CompositionSequence m_eye3Hide;
	[SerializeField]
	CompositionSequence m_eye3Idle;

	[SerializeField]
	ActiveZone m_zoneEye4Hide;
	[SerializeField]
	ActiveZone m_zoneEye4Idle;
	[SerializeField]
	CompositionSequence m_eye4Come;
	[SerializeField]
	CompositionSequence m_eye4Hide;
	[SerializeField]
	CompositionSequence m_eye4Idle;
}

using System;
using UnityEngine;

public class Scene_10_car_inside : QuestScene
{
    [SerializeField] private Sprite m_layerShelfClosed;         // Закрытый ящик на прицепном устройстве
    [SerializeField] private Sprite m_layerShelfOpened;         // Открытый ящик на прицепном устройстве
    [SerializeField] private Sprite m_layerCableIn;             // Кабель в ящике
    [SerializeField] private Sprite m_layerCable;               // Кабель
    [SerializeField] private Sprite m_layerKeys;                // Ключи от машины

    [SerializeField] private ActiveZone m_zoneShelfOpen;        // Зона кликов для открытия ящика
    [SerializeField] private ActiveZone m_zoneTakeCable;        // Зона взятия кабеля в руку
    
    [SerializeField] private ActiveZone m_zoneRadioTurnOff;     // Зона выключения радио
    [SerializeField] private ActiveZone m_zoneRadioTurnOn;      // Зона включения радио
    [SerializeField] private CompositionSequence m_animationRadio;   // Анимация радио
    
    [SerializeField] private ActiveZone m_zoneSteeringWheel;

    /*-----------------------------------*/
    public override void Awake()
	{
        base.Awake();

        m_returnLocationID = "09_garage";
		
        // Сделать активным инструмент ключи
        RegisterClosesApplyTool("09_keys", m_zoneSteeringWheel);
               
        // Кнопки радио
        m_zoneRadioTurnOff.onMouseClick = OnRadioTurnOffClick;
        m_zoneRadioTurnOff.Hide();
        m_zoneRadioTurnOn.onMouseClick = OnRadioTurnOnClick;

        // Возвраты и переходы   
        CreateLevelLink("portal_back", "09_garage", Cursor.Type.MoveDown);

        // Переходы на зум сцены
        CreateZoomLink(m_zoneSteeringWheel, "10_zoom_steering_wheel");

        // Скрываем все динамические элементы сцены
        m_zoneTakeCable.Hide();
        
        m_layerShelfOpened.Hide();
        m_layerCableIn.Hide();
        m_layerCable.Hide();

        m_layerKeys.Hide();

        m_animationRadio.Stop();
        m_animationRadio.Hide();        
    }

    /*-----------------------------------*/
    public override void Start()
    {
		base.Start ();
		
        // Провести проверку слоев
        ValidateLayers();

        // 1. Открыть ящик
        AddTriggerTask(m_zoneShelfOpen, (Task task) =>
        {
			PlaySound("10/down_visor");
			// Скрываем зону открытия ящика
			m_zoneShelfOpen.Hide();
            
            m_zoneTakeCable.Show();
            HideItemForTask(m_layerShelfClosed, task);
            ShowItemForTask(m_layerShelfOpened, task);
            ShowItemForTask(m_layerCableIn, task);
            ShowItemForTask(m_layerCable, task);
         }, Cursor.Type.HandAnimated);

        // 2. Взять насос на руку
        AddFindToolTask("10_pump_hose", m_layerCable.gameObject, m_zoneTakeCable, (Task task) =>
        {
            m_layerCableIn.Hide();
        });
    }

    /*-----------------------------------*/
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        ValidateLayers();        
    }

    /*-----------------------------------*/
    // Информация о состоянии сцены может прийти из вне. Обрабоать ее как событие закрытия зума от динамических слоев
    private void ValidateLayers()
    {
        // если были применены ключи
        if( GameState.Has("10_keys_inserted") )
        {
            m_layerKeys.Show();
        }

        // если ключи повёрнуты (машина уехала) сразу же переходить в кладбище
        if (GameState.Has("10_car_out"))
        {
            App.LoadLevel("06_cemetry");
        }

        // если включено радио
		if( (bool)GameState.Get("10_push_radio", false) == true )
        {
            m_zoneRadioTurnOn.Hide();
            m_zoneRadioTurnOff.Show();
			m_animationRadio.Show();
			m_animationRadio.Play();
			PlaySound("10/10_idle", true);
        }
        else
        {
            m_zoneRadioTurnOff.Hide();
            m_zoneRadioTurnOn.Show();
			m_animationRadio.Stop();
			m_animationRadio.Hide();
        }
    }

    /*-----------------------------------*/
    private void OnRadioTurnOnClick(MouseResponder m)
    {
        m_zoneRadioTurnOn.Hide();
        m_zoneRadioTurnOff.Show();

        if (GameState.Has("10_show_tip_on_radio") == false)
        {
            ShowTip("10_push_radio");
            GameState.Set("10_show_tip_on_radio");
        }
		m_animationRadio.Show();
		m_animationRadio.Play();
		AudioSystem.StopMusic();
		PlaySound("10/10_idle", true);
        GameState.Set("10_push_radio");
    }

    /*-----------------------------------*/
    private void OnRadioTurnOffClick(MouseResponder m)
    {
        m_zoneRadioTurnOff.Hide();
        m_zoneRadioTurnOn.Show();

        m_animationRadio.Stop();
        m_animationRadio.Hide();
		AudioSystem.ContinueMusic();
		StopSound("10/10_idle");
        GameState.Set("10_push_radio", false);
    }
}

/*
 * Zoomed ignition. Applying the keys tool leaves the keys in the slot and reveals the turn zone.
 * Turning the keys sets "10_car_out" and closes the zoom. The turn task exists only if the wheel
 * zoom has already set "09_hide_lifting_jack" by lowering the car; otherwise the turn zone just
 * shows the "10_remove_jack" tip.
 */
using System;
using UnityEngine;

public class Scene_10_zoom_steering_wheel : ZoomScene
{
    [SerializeField] private Sprite m_layerKeys;
    [SerializeField] private Sprite m_layerKeysTurn;

    [SerializeField] private ActiveZone m_zoneApplyKeys;
    [SerializeField] private ActiveZone m_zoneTurnKeys;

    /*-----------------------------------*/
    public override void Awake()
	{
        base.Awake();

        ShowTipOnClick(m_zoneApplyKeys, "10_zoom_need_key");

        // Скрываем все динамические элементы сцены
        m_layerKeys.Hide();
        m_layerKeysTurn.Hide();

        m_zoneTurnKeys.Hide();        
    }

    /*-----------------------------------*/
    public override void Start()
	{
		base.Start ();

        // Ties the turn zone to the "09_hide_lifting_jack" flag for the global hint system.
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneTurnKeys.name, "09_hide_lifting_jack", true);

        // Uses += so the goal is added on every click, alongside any other handlers on this zone.
        m_zoneApplyKeys.onMouseClick += (MouseResponder handler) =>
        {
			Profiles.current.journal.GoalsAdd("goals_010_steering_wheel");
		};

        // 1. Применяем особые ключи, ключи остаются в гнезде
        AddApplyToolTask("09_keys", m_zoneApplyKeys, (Task task) =>
        {
			PlaySound("10/apply_key");
			// Скрываем зону применения ключей
			m_zoneApplyKeys.Hide();
            
            m_zoneTurnKeys.Show();
            ShowItemForTask(m_layerKeys, task);

            if (task.complete == false)
			{
                // The car interior scene reads "10_keys_inserted" to show its keys layer.
                GameState.Set("10_keys_inserted");
            }
        }, false);

        // While the spare is not fitted, the turn zone also gets the "10_turn_key" tip.
        if (GameState.Has("09_wheel_new") == false)
        {
            ShowTipOnClick(m_zoneTurnKeys, "10_turn_key");
        }

        // 2. Если домкрат убран поворачиваем ключ на ходу
        if (GameState.Has("09_hide_lifting_jack"))
		{
		    AddTriggerTask(m_zoneTurnKeys, (Task task) =>
		    {
				PlaySound("10/Turn_Key");
				// Скрываем зону поворота ключей
				m_zoneTurnKeys.Hide();            

		        HideItemForTask(m_layerKeys, task);
                ShowItemForTask(m_layerKeysTurn, task);

                if (task.complete == false)
                {
                    GameState.Set("10_car_out"); // Поворот ключей и машина едет
                    // The car interior scene loads "06_cemetry" once it finds "10_car_out".
                    DisableAt(1f);
                }
                else
                {
					Disable();
                }

            }, Cursor.Type.HandAnimated);
        }
        else
        {
            ShowTipOnClick(m_zoneTurnKeys, "10_remove_jack");
        }

        RecalcTasksFlag();
    }
}

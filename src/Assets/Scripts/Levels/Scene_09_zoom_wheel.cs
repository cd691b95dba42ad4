/*
 * Runs the zoomed wheel change as a chain of tasks: jack, lift car, remove disk, wrench, remove
 * wheel, take keys, fit spare, lower car. Each step's callback hides its own click zone and the
 * previous step's animation, then reveals the zone for the next step, so the steps can only happen
 * in that order. Awake hides every later zone and stops the animations, and Start registers the
 * tasks in the same order. When the task is not yet complete, a step plays its animation and
 * sound, sets a GameState flag and shows the next zone after a timer. On the complete branch it
 * rewinds the animation to its end and shows the next zone at once, with no sound or delay.
 */
using System;
using UnityEngine;

public class Scene_09_zoom_wheel : ZoomScene
{
	[SerializeField] private Sprite m_layerKeys;
    [SerializeField] private Sprite m_layerBolts;

    /// <summary>
    /// This is the only step zone that Awake leaves visible, so it is where the chain starts.
    /// </summary>
    [SerializeField] private ActiveZone m_zoneApplyLiftingJack;
    [SerializeField] private ActiveZone m_zoneCarUp;
    [SerializeField] private ActiveZone m_zoneDiskOff;
    [SerializeField] private ActiveZone m_zoneApplyWrench;
    [SerializeField] private ActiveZone m_zoneWheelOff;
    [SerializeField] private ActiveZone m_zoneTakeKeys;
    [SerializeField] private ActiveZone m_zoneApplyWheel;
    [SerializeField] private ActiveZone m_zoneCarDown;
    /// <summary>
    /// Shown together with the key zone once the old wheel is off, and hidden again when the keys
    /// are taken; its click goes to WrongApplyWheel.
    /// </summary>
    [SerializeField] private ActiveZone m_zoneWrongApplyWheel;

    /// <summary>
    /// Each sequence is shown by its own step and hidden by the callback of the step after it, so
    /// at most one stage picture is on screen at a time.
    /// </summary>
    [SerializeField] private CompositionSequence m_animationGetDisk;
    [SerializeField] private CompositionSequence m_animationGetJack;
    [SerializeField] private CompositionSequence m_animationGetOldWheel;
    [SerializeField] private CompositionSequence m_animationInsertJack;
    [SerializeField] private CompositionSequence m_animationInsertNewWheel;
    [SerializeField] private CompositionSequence m_animationUntwisting;
    [SerializeField] private CompositionSequence m_animationUpCar;

    /*-----------------------------------*/
    public override void Awake()
	{
        base.Awake();
         
        // These hint keys are set on clicks in zones that also get tool tasks in Start.
        ShowTipOnClick(m_zoneApplyLiftingJack, "09_wheel_broke_1", "09_wheel_broke_2");
        ShowTipOnClick(m_zoneApplyWrench, "09_wheel_broke_1", "09_wheel_broke_2");
        ShowTipOnClick(m_zoneApplyWheel, "09_need_wheel");
        // Assigned with = rather than +=, so any handler already on this zone's click delegate is
        // replaced.
        m_zoneWrongApplyWheel.onMouseClick = WrongApplyWheel;

        // Скрываем все динамические элементы сцены
        m_layerBolts.Hide();
       
        m_zoneCarUp.Hide();
        m_zoneDiskOff.Hide();
        m_zoneApplyWrench.Hide();
        m_zoneWheelOff.Hide();

        m_zoneTakeKeys.Hide();
        m_zoneApplyWheel.Hide();
        m_zoneCarDown.Hide();
        m_zoneWrongApplyWheel.Hide();

        // Останавливам анимацию элементов
        m_animationInsertJack.Stop();
        
        // The jack insertion sequence above is only stopped, not hidden, because the first step
        // plays it without calling Show; every sequence from here on stays hidden until its step
        // shows it.
        m_animationGetDisk.Stop();
        m_animationGetDisk.Hide(); // Начальное состояние - диск на месте
        
        m_animationGetJack.Stop();
        m_animationGetJack.Hide();
        
        m_animationGetOldWheel.Stop();      
        m_animationGetOldWheel.Hide();
        
        m_animationInsertNewWheel.Stop();
        m_animationInsertNewWheel.Hide();
        
        m_animationUntwisting.Stop();
        m_animationUntwisting.Hide();
        
        m_animationUpCar.Stop();
        m_animationUpCar.Hide();						
    }

    /*-----------------------------------*/
    public override void Start()
    {
		base.Start ();

        // The goal is removed again when the spare wheel is applied.
        Profiles.current.journal.GoalsAdd("goals_009_click_wheel");

        // 1. Применить инструмент для подъема, показать  зону подъема
        AddApplyToolTask("07_lifting_jack", m_zoneApplyLiftingJack, (Task task) =>
        {
			// Скрываем зону кликов по домкрату
			m_zoneApplyLiftingJack.Hide();

            // An incomplete task gets the full playback: animation, sound, a delayed reveal and a
            // state flag.
            if (task.complete == false)
            {
                m_animationInsertJack.Play();
                PlaySound("09/zoom_apply_lift");
                // следующее действие через 0.6 сек (синхронизация со звуком)
                AddTimer(0.6f, (t) => m_zoneCarUp.Show());
                GameState.Set("09_show_lifting_jack");
            }
            else
            {
                // Rewind leaves the sequence in its final pose, so the scene looks as it does
                // after the animation has played.
                m_animationInsertJack.Rewind();
                m_zoneCarUp.Show();
            }
        }, false);

        // Поддомкратить автомобиль, показать зону кликов по диску
        AddTriggerTask(m_zoneCarUp, (Task task) =>
        {
			// Скрываем зону поддомкрачивания
			m_zoneCarUp.Hide();            
            // The lift animation takes the place of the jack insertion picture.
            m_animationInsertJack.Hide();            

            if (task.complete == false)
            {
                PlaySound("09/zoom_car_up");
                m_animationUpCar.Show();
                m_animationUpCar.Play();

                // следующее действие через 1.8 сек (синхронизация со звуком)
                AddTimer(1.8f, (t) => m_zoneDiskOff.Show());

                // Flags like this one record each finished stage in GameState, which outlives this
                // zoom.
                GameState.Set("09_car_lift");
            }
            else
            {
                m_animationUpCar.Show();
                m_animationUpCar.Rewind();
                m_zoneDiskOff.Show();
            }
        }, Cursor.Type.HandAnimated);

        // Снимаем диск, показать зону применения разводного ключа
        AddTriggerTask(m_zoneDiskOff, (Task task) =>
        {
			// Скрываем зону диска
			m_zoneDiskOff.Hide();            
            // The disk step hides the lift picture and shows its own sequence in its place.
            m_animationUpCar.Hide();            

            if (task.complete == false)
            {
                PlaySound("09/zoom_remove_cover");
                m_animationGetDisk.Show();
                m_animationGetDisk.Play();
                
                // следующее действие через 0.47 сек (синхронизация со звуком)
                AddTimer(0.47f, (t) => m_zoneApplyWrench.Show());

                GameState.Set("09_disk_off");
            }
            else
            {
                m_animationGetDisk.Show();
                m_animationGetDisk.Rewind();
                m_zoneApplyWrench.Show();
            }
        }, Cursor.Type.HandAnimated);

        // Применяем разводной ключ для откручивания колеса, показать  зону кликов по колесу
        AddApplyToolTask("06_wrench", m_zoneApplyWrench, (Task task) =>
        {
			// Скрываем зону применения разводного ключа 
			m_zoneApplyWrench.Hide();            
            m_animationGetDisk.Hide();
            
            if (task.complete == false)
            {
                m_animationUntwisting.Show();
                m_animationUntwisting.Play();

                PlaySound("09/zoom_apply_wrench");

                // следующее действие через 6.3 сек (синхронизация со звуком)
                AddTimer(6.3f, (t) => {
                    // The bolts layer appears only after the long 6.3 s unscrewing delay, together
                    // with the zone for removing the wheel.
                    ShowItemForTask(m_layerBolts, task);
                    m_zoneWheelOff.Show();
                });
            }
            else
            {
                m_animationUntwisting.Show();
                m_animationUntwisting.Rewind();
                // The complete branch shows the bolts layer directly, with no timer.
                m_layerBolts.Show();
                m_zoneWheelOff.Show();
            }
		}, false);

        // Снимаем старое колесо, показать ключ
        AddTriggerTask(m_zoneWheelOff, (Task task) =>
        {
			// Скрываем зону старого колеса
			m_zoneWheelOff.Hide();
            m_animationUntwisting.Hide();

            if (task.complete == false)
            {
                // Unlike the other steps, the flag is set here before the animation starts.
                GameState.Set("09_wheel_off");
                m_animationGetOldWheel.Show();
                m_animationGetOldWheel.Play();
                PlaySound("09/zoom_remove_wheel");

                // следующее действие через 1 сек (синхронизация со звуком)
                AddTimer(1f, (t) => {
                    m_zoneTakeKeys.Show();
                    // Both zones appear together: the keys can be taken, and until they are, the
                    // decoy zone catches an early attempt to fit the spare.
                    m_zoneWrongApplyWheel.Show();
                });
            }
            else
            {
                m_animationGetOldWheel.Show();
                m_animationGetOldWheel.Rewind();
                m_zoneTakeKeys.Show();
                m_zoneWrongApplyWheel.Show();
            }
        }, Cursor.Type.HandAnimated);

        // Взять ключи для запаски, показать зону применения запаски
        AddFindToolTask("09_keys", m_layerKeys.gameObject, m_zoneTakeKeys, (Task task) =>
        {
            // This callback has no complete check, so the goal swap and zone changes run the same
            // way every time it fires.
            Profiles.current.journal.GoalsRemove("goals_010_steering_wheel");
            Profiles.current.journal.GoalsAdd("goals_010_catafalque");

            m_zoneApplyWheel.Show();
            // The decoy is hidden only now, so the spare wheel has to be applied after the keys
            // are taken.
            m_zoneWrongApplyWheel.Hide();
        });

        // Применить запасное колесо, вернуться назад
        AddApplyToolTask("07_wheel", m_zoneApplyWheel, (Task task) =>
        {
            // Removes the goal that Start added for this zoom.
            Profiles.current.journal.GoalsRemove("goals_009_click_wheel");

            // Скрываем зону применения колеса
            m_zoneApplyWheel.Hide();
            m_animationGetOldWheel.Hide();

			if (task.complete == false)
			{
                // The bolts layer shown during the wrench step is hidden again through the task.
                HideItemForTask(m_layerBolts, task);
                m_animationInsertNewWheel.Show();
                m_animationInsertNewWheel.Play();
                PlaySound("09/zoom_apply_wheel");

                // следующее действие через 3.57 секунд (синхронизация со звуком)
                AddTimer(3.57f, (t) => m_zoneCarDown.Show());
                    
                // The steering-wheel zoom reads this flag: while it is missing, clicks on the key
                // turn zone show the "10_turn_key" tip.
                GameState.Set("09_wheel_new");
            }
            else
            {
                m_layerBolts.Hide();
                m_animationInsertNewWheel.Show();
                m_animationInsertNewWheel.Rewind();
                m_zoneCarDown.Show();
            }
		}, false);

        // Опустить машину ( запаска установлена)
        AddTriggerTask(m_zoneCarDown, (Task task) =>
        {
			// Скрываем зону опускания машины
			m_zoneCarDown.Hide();            
            m_animationInsertNewWheel.Hide();

            if (task.complete == false)
            {
                m_animationGetJack.Show();
                m_animationGetJack.Play();
                PlaySound("09/zoom_car_down");
                // The steering-wheel zoom registers its key turn task only when this flag is set.
                GameState.Set("09_hide_lifting_jack");
                // The first time, the zoom closes 2 s later while the jack removal plays; the
                // complete branch closes it at once.
                DisableAt(2f);

            }
            else
            {
                Disable();
            }
        }, Cursor.Type.HandAnimated);

        // Called after every task has been registered.
        RecalcTasksFlag();		
	}
	
    /// <summary>
    /// Any click on the decoy zone shows the no-key tip. If the active tool is the spare wheel
    /// "07_wheel", it is also dropped from the cursor with DropActiveTool(true, true).
    /// </summary>
    private void WrongApplyWheel(MouseResponder m)
    {
        ShowTip("09_zoom_wheel_try_set_wheel_without_key");
        if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "07_wheel")
        {
            ShowTip("09_zoom_wheel_try_set_wheel_without_key");
            InventoryPanel.instance.DropActiveTool(true, true);
        }               
    }
}

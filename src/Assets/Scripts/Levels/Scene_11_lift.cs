using System;
using UnityEngine;

public class Scene_11_lift : QuestScene
{
    [SerializeField] private Sprite m_layerStrip; // лента с краба
    
    [SerializeField] private ActiveZone m_zoneZoomHole;
    [SerializeField] private ActiveZone m_zoneZoomPanel;                // облегчающие клик

    [SerializeField] private ActiveZone m_zoneTipLaydown;				//только подсказки

    [SerializeField] private ActiveZone m_portalForwardDreamworld2;

    [SerializeField] private ActiveZone m_zonePushPanel;
    [SerializeField] private ActiveZone m_zoneTakeStrip;
    [SerializeField] private ActiveZone m_zoneTipStrip;					//только подсказки

    [SerializeField] private CompositionSequence m_animationTree;
    [SerializeField] private CompositionSequence m_animationTreeWithStrip;
    [SerializeField] private CompositionSequence m_animationTVRotation;
    [SerializeField] private CompositionSequence m_animationLift;

    [SerializeField] private CompositionSequence m_animationMGDone;
    [SerializeField] private CompositionSequence m_animationMGOff;

    [SerializeField] private ActiveZone m_zoneEyeHide;
    [SerializeField] private ActiveZone m_zoneEyeIdle;
    [SerializeField] private CompositionSequence m_eyeCome;
    [SerializeField] private CompositionSequence m_eyeHide;
    [SerializeField] private CompositionSequence m_eyeIdle;
    
    /*-----------------------------------*/
    public override void Awake()
	{
		base.Awake();

        if (GameState.Has("11_mg_electric_way_complete") == false)
        {
            m_returnLocationID = GameState.Has("06_finished") ? "03_dreamworld_green" : "03_dreamworld";
        }

		AudioSystem.PlayInternoise("11/11_idle");

        // Особые ключи
        RegisterClosesApplyTool("12_steel", m_zoneZoomHole);
        RegisterClosesApplyTool("06_electric_caps", m_zoneZoomPanel);

        // Возвраты и переходы
        CreateLevelLink("portal_back", GameState.Has("06_finished") ? "03_dreamworld_green" : "03_dreamworld", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForwardDreamworld2, GameState.Has("13_finished") ? "12_dreamworld_2_green" : "12_dreamworld_2", Cursor.Type.MoveUp);

        // Переходы на зум сцены
        CreateZoomLink(m_zoneZoomHole, "11_zoom_hole");
        CreateMGLink(m_zoneZoomPanel, "11_mg_electric_way", Cursor.Type.Zoom);

        ShowTipOnClick(m_zoneTipLaydown, GameState.Has("06_finished") ? "11_no_lift" : "11_no_lift_before_cemetry");
        ShowTipOnClick(m_zoneTipStrip, "11_tip_strip");

        // Скрываем все динамические элементы сцены
        m_portalForwardDreamworld2.Hide();
        m_zoneZoomPanel.Hide();         // облегчающий клик
        m_zoneTakeStrip.Hide();
        
        //Анимации начального состояния предметов
        m_animationTree.Stop();
        m_animationTree.Hide();         // Скрываем обычное дерево
        
		m_animationTVRotation.Stop();
        m_animationLift.Stop();
        
        //// Анимации в минзуме
        m_animationMGDone.Stop();
        m_animationMGDone.Hide();
        m_animationMGOff.Stop();
        m_animationMGOff.Hide();

        // Скрываем вырезанные слои
        m_layerStrip.Hide();
    }

    /*-----------------------------------*/
    public override void Start()
    {
		base.Start ();

        // Установка глаза
        Beholder.AddBeholderEye(name, 18, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
        Beholder.SetLevelBeholdersCount(name, 2);

        // Проверка состояния и вызывает соответствующие обновления сцены
        ValidateLayers();

        // 1. Брать полоску
        AddFindToolTask("11_strip", m_layerStrip.gameObject, m_zoneTakeStrip, (Task task) =>
        {
            // Повалить дерево
            m_animationTreeWithStrip.Stop();
            m_animationTreeWithStrip.Hide();
            m_animationTree.Show();
            m_animationTree.Play();
            
            // Показываем слой полоски
            if (task.complete == false)
            {
                GameState.Set("11_take_strip");
                m_layerStrip.Show();
            }
        });

        // 2. Включение подъемника
        AddTriggerTask(m_zonePushPanel, (Task task) =>
        {
            // как только кликнули на кнопку
            m_zonePushPanel.Hide();

            // Проигрываем анимации включения подъема
            if (task.complete == false)
			{
				PlaySound("11/lift");
				m_animationTVRotation.Play();

                // Показать зум только по окончании накрутки
                m_animationTVRotation.onFinish = (CompositionSequence a) =>
                {
                    m_zoneZoomPanel.Show();
                };
            }
            else
            {
                m_animationTVRotation.Rewind();
                if( GameState.Has("11_mg_electric_way_complete") == false)
                    m_zoneZoomPanel.Show();
            }
        }, Cursor.Type.HandAnimated);
    }

    /*-----------------------------------*/
    private void ValidateLayers()
    {
		// Если был правильный порядок включения лампочек в минизуме
        if (GameState.Has("11_mg_electric_way_complete") == true)
        {
            // Скрываем лишние слои и кнопки
            m_zoneTipLaydown.Hide();

			m_zonePushPanel.Hide();         // кнопку запуска подъема
			m_zoneZoomPanel.Hide();         // мини-зум

			// Только первый раз после завершения мини-игры
			if (GameState.Has("11_lift_done") == false )
			{
				GameState.Set("11_lift_done");
				PlaySound("11/lift_up");
				m_animationMGDone.Show();
				m_animationMGDone.Play();

				ZoomOut(m_animationLift.duration);

				// Играем анимацию подъема
				m_animationLift.Play();

				// После проигрыша общей анимации и возврата из зума
				m_animationLift.onFinish = (CompositionSequence a) =>
				{
                    ShowTip("11_after_lift_came");

					m_animationMGDone.Stop();
					m_animationMGDone.Hide();

					m_animationMGOff.Show();
					m_animationMGOff.Play();

					// теперь можно пройти в верхний мир
					m_portalForwardDreamworld2.Show();

					m_zoneTipStrip.Hide();

					m_zoneTakeStrip.Show();
				};
			}
			else
			{
				m_animationMGOff.Show();
				m_animationMGOff.Rewind();

				m_animationLift.Rewind();

				// можно пройти в верхний мир
				m_portalForwardDreamworld2.Show();

				m_zoneTipStrip.Hide();

				if( GameState.Has("11_take_strip") == false)
					m_zoneTakeStrip.Show();
			}
        }
    }
}

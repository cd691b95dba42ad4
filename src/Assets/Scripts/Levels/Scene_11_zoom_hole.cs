/*
 * Zoomed hole with three pickups. Taking the diary page reveals the medal. The hot probe appears
 * only after the steel tool is applied and its drop, lift and sway animations have played. The
 * medal and probe pickups form one composite task, and its completion sets "11_hole_take_all". The
 * zoom closes 1.5 s after the later of two events, that completion and finding the beholder eye:
 * the composite callback checks the eye flag, and the eye click handler checks the take-all flag.
 */
using System;
using UnityEngine;

public class Scene_11_zoom_hole : ZoomScene
{
    [SerializeField] private Sprite m_layerHotSteel;   // Горяая сталь щупа
    [SerializeField] private Sprite m_layerMedal;      // Медаль с дыры
    [SerializeField] private Sprite m_layerDiaryPage;  // Страница дневника

    [SerializeField] private ActiveZone m_zoneApplySteel;
    [SerializeField] private ActiveZone m_zoneTakeHotSteel;      // Взять горячий щуп
    [SerializeField] private ActiveZone m_zoneTakeMedal;         // Взять медаль
    [SerializeField] private ActiveZone m_zoneTakeDiaryPage;     // Взять страницу дневника

    [SerializeField] private CompositionSequence m_animationSteelUp;       // Подъем щупа
    [SerializeField] private CompositionSequence m_animationSteelDown;       // Опускание щупа
    [SerializeField] private CompositionSequence m_animationSteelSway;       // Качание щупа

    [SerializeField] private ActiveZone m_zoneEyeHide;
    [SerializeField] private ActiveZone m_zoneEyeIdle;
    [SerializeField] private Sprite m_eyeCome;
    [SerializeField] private CompositionSequence m_eyeHide;
    [SerializeField] private Sprite m_eyeIdle;

    /*-----------------------------------*/
    public override void Awake()
	{
        base.Awake();
		
		// Hint keys for clicks in the steel zone, which also gets the tool task in Start.
		ShowTipOnClick(m_zoneApplySteel, "11_infernal_hole", "11_click_on_fork", "11_click_on_fork1");

        // Скрываем все динамические элементы сцены
        m_layerHotSteel.Hide();
        // Only the diary page step reveals the medal zone, and the hot probe zone appears only at
        // the end of the probe animations; the diary page zone stays visible as the first step.
        m_zoneTakeHotSteel.Hide();
        m_zoneTakeMedal.Hide();
        
        // Останавливам анимацию элементов
        m_animationSteelUp.Stop();
        m_animationSteelUp.Hide();
        m_animationSteelDown.Stop();
        m_animationSteelDown.Hide();
        m_animationSteelSway.Stop();
        m_animationSteelSway.Hide();
	}


	/*-----------------------------------*/
	public override void Start()
    {
		base.Start ();

        // Номер глаза по порядку
        int eyeNum = 19;
        
        // Установка глаза
        Beholder.AddBeholderEye(name, 19, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
        
        //при завершении сцены отключаем зум
        m_zoneEyeIdle.onMouseClick += (MouseResponder a) => 
        {
            // This covers the case where the eye is clicked after both pickups are taken.
            if (GameState.Has("11_hole_take_all"))
            {
                DisableAt(1.5f);
            }
        };

		// The looping idle sound starts as soon as the zoom starts.
		PlaySound("11/zoom_hole_idle", true);
        
        // 1. Взять страницу дневника
        AddTriggerTask(m_zoneTakeDiaryPage, (Task task) =>
        {
			// Скрываем зону клика по странице 
            m_zoneTakeDiaryPage.Hide();
            
            if (task.complete == false)
            {
                // The page flies to the diary and the medal zone appears only after the postcard
                // callback runs.
                ShowPostCard("chapter_02", () =>
                {
                    FlyToDiary(m_layerDiaryPage, "chapter_02");
                    m_zoneTakeMedal.Show();
                });
            }
            else
            {
                // The complete branch skips the postcard, destroys the page object and adds the
                // page to the journal directly; the field is cleared so the destroyed object is
                // not used again.
                UnityEngine.Object.Destroy(m_layerDiaryPage.gameObject);
                m_layerDiaryPage = null;
                Profiles.current.journal.AddPage("chapter_02");
                m_zoneTakeMedal.Show();
            }
        }, Cursor.Type.HandAnimated);
        
        // 2. Применить щуп
        AddApplyToolTask("12_steel", m_zoneApplySteel, (Task task) =>
        {
			// Скрываем зону применения щупа
			m_zoneApplySteel.Hide();

            if (task.complete == false)
            {
				// Each sound starts in the onFinish of the one before it: drop, then lift, then
				// the lifted sound on loop.
				PlaySound("11/zoom_hole_dropping_chisel").onFinish = (AudioItem AudioItem) =>
				{
					PlaySound("11/zoom_hole_lifting_chisel").onFinish = (AudioItem AudioItem1) =>
					{
						PlaySound("11/zoom_hole_lifted_chisel", true);
					};
				};
                //Играем анимации опускания и подъема щупа
                m_animationSteelDown.Show();
                m_animationSteelDown.Play();
                m_animationSteelDown.onFinish = (CompositionSequence a) => 
                {
                    // A 1 s pause separates the end of the drop from the start of the lift.
                    AddTimer(1f, (t) => 
                    {
                        m_animationSteelDown.Hide();
                        m_animationSteelUp.Show();
                        m_animationSteelUp.Play();
                        
                        m_animationSteelUp.onFinish = (CompositionSequence b) => 
                        {    
                            m_animationSteelUp.Hide();
                            m_animationSteelSway.Show();
                            m_animationSteelSway.Play();
                            // The hot probe can be taken only once the sway has started.
                            m_zoneTakeHotSteel.Show();
                        };
                    });
                };
            }
            else
            {
				PlaySound("11/zoom_hole_lifted_chisel", true);

                m_animationSteelSway.Show();
                m_animationSteelSway.Play();
                m_zoneTakeHotSteel.Show();
            }
        }, false);

        // Both tasks come from the values returned by AddFindToolTask, so the composite is built
        // from the same tasks that drive the pickups.
        Task[] group = null;
        group = new Task[]
        {
            AddFindToolTask("03_medals#1", m_layerMedal.gameObject, m_zoneTakeMedal, (Task task) =>
            {
            }),
            AddFindToolTask("11_hot_steel", m_layerHotSteel.gameObject, m_zoneTakeHotSteel, (Task task) =>
            {
                m_animationSteelSway.Stop();
                m_animationSteelSway.Hide();

                // The hot steel layer is shown only when the task is not already complete.
                if (task.complete == false)
                {
                    m_layerHotSteel.Show();
                }
            })
        };

        MakeCompositeTask("11_hole_done", group).onComplete = (Task a) =>
        {
            GameState.Set("11_hole_take_all");
            // With eyeNum 19 the key is "find_beholder_19"; if the eye is not found yet, the eye
            // click handler closes the zoom later.
            if (GameState.Has("find_beholder_"+eyeNum))
            {
                DisableAt(1.5f);
            }
        };
    }    
}

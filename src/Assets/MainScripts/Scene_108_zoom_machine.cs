/*
 * Machine close-up: taking the diary page and the yellow key completes a composite task that
 * reveals the wheel zone. Applying 109_wheel sets 108_wheel_applied, which the clock room reacts
 * to when this zoom closes.
 */
using UnityEngine;


public class Scene_108_zoom_machine : ZoomScene
{
    [SerializeField] ActiveZone m_zoneApplyWheel;
    [SerializeField] ActiveZone m_zoneTakeKeyYellow;
    [SerializeField] ActiveZone m_zoneTakeDiaryPage;
    [SerializeField] Sprite m_layerKeyYellow;
    [SerializeField] Sprite m_layerWheel;
    [SerializeField] Sprite m_layerDiaryPage;


    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyWheel, "108_no_wheel");
        m_zoneApplyWheel.Hide();
        m_layerWheel.Hide();
    }


    public override void Start()
    {
        base.Start();

        MakeCompositeTask("108_all_taked",
            AddTriggerTask(m_zoneTakeDiaryPage, (task) =>
            {
                m_zoneTakeDiaryPage.Hide();

                if (!task.complete)
                {
                    GameState.Set("108_machine_take_diary_page", true);
                    
                    // First pickup shows the postcard, then the page flies to the diary. For an
                    // already completed task the page layer is hidden and the page is added
                    // straight to the journal.
                    ShowPostCard("CE_chapter_07", () =>
                    {
                        FlyToDiary(m_layerDiaryPage, "CE_chapter_07");
                    });
                }
                else
                {
                    m_layerDiaryPage.Hide();
                    Profiles.current.journal.AddPage("CE_chapter_07");
                }
            },
            Cursor.Type.HandAnimated),

            AddFindToolTask("108_key_yellow", m_layerKeyYellow.gameObject, m_zoneTakeKeyYellow, (task) =>
            {
            })

        ).onComplete += (a) =>
        {
            m_zoneApplyWheel.Show();
        };


        AddApplyToolTask("109_wheel", m_zoneApplyWheel, (task) =>
        {
            m_zoneApplyWheel.Hide();
            m_layerWheel.Show();

            if (!task.complete)
            {
                GameState.Set("108_wheel_applied", true);
                // The zoom is disabled 1 after the wheel is applied, so the wheel layer shown
                // above stays visible briefly; a completed task disables at once.
                DisableAt(1f);
            }
            else
            {
                Disable();
            }
        }, false);
    }
}

/*
 * Taking the diary page shows a postcard, flies the page to the diary and only then reveals the
 * dreamcatcher zone. The electric cap and the dreamcatcher form a composite task; when both are
 * done, 06_finished is set and the zoom closes, and the main scene's ValidateLayers loads the
 * dreamworld level. Completed tasks restore their end state without effects.
 */
using UnityEngine;

public class Scene_06_zoom_finish : ZoomScene
{
    [SerializeField] private Sprite m_layerElectricCap;
    [SerializeField] private Sprite m_layerDiaryPage;
    [SerializeField] private Sprite m_layerDreamcatcher;
    [SerializeField] private ActiveZone m_zoneTakeElectricCap;
    [SerializeField] private ActiveZone m_zoneTakeDiaryPage;
    [SerializeField] private ActiveZone m_zoneTakeDreamcatcher;

    public override void Awake()
    {
        base.Awake();
        // Зоны
        m_zoneTakeDreamcatcher.Hide();
    }

    public override void Start()
    {
        base.Start();

        // The dreamcatcher zone is hidden in Awake and is revealed only by this trigger, so the
        // composite task can only finish after the page is taken.
        AddTriggerTask(m_zoneTakeDiaryPage, (task) =>
        {
            m_zoneTakeDiaryPage.Hide();
            if (!task.complete)
            {
                GameState.Set("06_take_diary_page", true);
                ShowPostCard("chapter_08", () =>
                {
                    FlyToDiary(m_layerDiaryPage, "chapter_08");
                    m_zoneTakeDreamcatcher.Show();
                });
            }
            else
            {
                // The restore branch re-adds the page to the journal directly, without the
                // postcard.
                Profiles.current.journal.AddPage("chapter_08");
                m_layerDiaryPage.Hide();
                m_zoneTakeDreamcatcher.Show();
            }
        }, Cursor.Type.HandAnimated);

        // FindTool
        MakeCompositeTask("06_all_get", new Task[] {
            AddFindToolTask("06_electric_caps#1", m_layerElectricCap.gameObject, m_zoneTakeElectricCap, (task) =>
            {
                if (!task.complete)
                {
                }
            }),
            AddTriggerTask(m_zoneTakeDreamcatcher, (task) =>
            {
                m_zoneTakeDreamcatcher.Hide();
                if (!task.complete)
                {
                    // Stores the dreamcatcher part as 1f and flies the sprite to the panel at the
                    // fixed screen position given; the panel activates the dreamcatcher when the
                    // flight ends.
                    GameState.Set("dreamcatcher_part2", 1f);
                    this.PlaySound("common/dreamcatcher_fly");
                    ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985f, 135f, -5750f), (tfs) => {
                        IngamePanel.instance.ActivateDreamCatcher();
                    });
                }
                else
                {
                    // When the dreamcatcher task is already complete, the sprite is destroyed and
                    // the field cleared, so it never shows again.
                    Destroy(m_layerDreamcatcher.gameObject);
                    m_layerDreamcatcher = null;
                }
            }, Cursor.Type.HandAnimated)
        }).onComplete += (a) =>
        {
            GameState.Set("06_finished", true);
            DisableAt(1.5f);
        };

        RecalcTasksFlag();
    }
}

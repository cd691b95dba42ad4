/*
 * Zoom into the sand, opened from the hourglass scene after the professor's second talk. Three
 * find tasks are grouped into one composite task, and the diary page is taken through a plain
 * click handler. The zoom closes 1.5 s after whichever of the two finishes last, using
 * "104_take_all_tools" and "104_sand_take_diary_page" to record which one is done.
 */
using System;
using UnityEngine;

public class Scene_104_zoom_sand : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneTakeArrow;

    [SerializeField]
    private ActiveZone m_zoneTakeMedalPart;

    [SerializeField]
    private ActiveZone m_zoneTakeBenny1;

    [SerializeField]
    private ActiveZone m_zoneTakeDiaryPage;

    [SerializeField]
    private Sprite m_layerBenny1;

    [SerializeField]
    private Sprite m_layerArrow;

    [SerializeField]
    private Sprite m_layerMedalPart;

    [SerializeField]
    private Sprite m_layerDiaryPage;

    public override void Awake()
    {
        base.Awake();
        m_zoneTakeDiaryPage.cursor = Cursor.Type.HandAnimated;
        m_zoneTakeDiaryPage.onMouseClick = OnZoneTakeDiaryPageClick;
    }

    public override void Start()
    {
        base.Start();
        MakeCompositeTask("104_sand_unused", new Task[]
        {
            AddFindToolTask("104_benny_blind", m_layerBenny1.gameObject, m_zoneTakeBenny1, delegate(Task task)
            {
            }),
            AddFindToolTask("104_arrow", m_layerArrow.gameObject, m_zoneTakeArrow, delegate(Task task)
            {
            }),
            AddFindToolTask("104_medal_parts#1", m_layerMedalPart.gameObject, m_zoneTakeMedalPart, delegate(Task task)
            {
            })
        }).onComplete += delegate(Task a)
        {
            GameState.SetIfNot("104_take_all_tools", true);
            // If the page was taken first, finishing the last tool closes the zoom here; otherwise
            // OnZoneTakeDiaryPageClick closes it.
            if (GameState.Has("104_sand_take_diary_page"))
            {
                DisableAt(1.5f);
            }
        };
        // Page already taken: removes its zone and sprite and adds the journal page without
        // showing the postcard.
        if (GameState.Has("104_sand_take_diary_page"))
        {
            m_zoneTakeDiaryPage.Hide();
            m_layerDiaryPage.Destroy();
            Profiles.current.journal.AddPage("CE_chapter_11");
        }
    }

    private void OnZoneTakeDiaryPageClick(MouseResponder m)
    {
        m_zoneTakeDiaryPage.Hide();
        GameState.Set("104_sand_take_diary_page", true);
        ShowPostCard("CE_chapter_11", delegate
        {
            FlyToDiary(m_layerDiaryPage, "CE_chapter_11");
            // If all three tools were already found, taking the page is the last step and closes
            // the zoom.
            if (GameState.Has("104_take_all_tools"))
            {
                DisableAt(1.5f);
            }
        });
    }
}

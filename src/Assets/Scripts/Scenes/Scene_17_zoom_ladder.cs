/*
 * Drives the ladder close-up. Applying the ladder tool places the ladder, shows the portal to the
 * window level and reveals a diary page zone. Until the ladder is placed, the return location
 * points back to the street. Placing it sets 17_show_ladder, which the street scene reads to draw
 * its own ladder. The diary page is taken once and restored from its flag on later visits.
 */
using System;
using UnityEngine;

public class Scene_17_zoom_ladder : QuestScene
{
    [SerializeField]
    private ActiveZone m_portalForwardWindow;
    [SerializeField]
    private ActiveZone m_zoneApplyLadder;
    [SerializeField]
    private ActiveZone m_zoneTipWindow;
    [SerializeField]
    private ActiveZone m_zoneTakeDiaryPage;
    [SerializeField]
    private ActiveZone m_zoneTipDiaryPage;
    
    [SerializeField]
    private Sprite m_layerLadder;
    [SerializeField]
    private Sprite m_layerOpenWindow;
    [SerializeField]
    private Sprite m_layerDiaryPage;
    
    [SerializeField]
    private ActiveZone m_zoneEyeHide;
    [SerializeField]
    private ActiveZone m_zoneEyeIdle;
    
    [SerializeField]
    private CompositionSequence m_eyeCome;
    [SerializeField]
    private CompositionSequence m_eyeHide;
    [SerializeField]
    private CompositionSequence m_eyeIdle;

    public override void Awake()
    {
        base.Awake();

        // Before the ladder is placed, the return location is forced to the street scene. The
        // ladder task clears it the first time it completes.
        if (!GameState.Has("17_show_ladder"))
        {
            m_returnLocationID = "17_house_street";
        }

        CreateLevelLink("portal_back", "17_house_street", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForwardWindow, "18_window", Cursor.Type.MoveRightUp);

        ShowTipOnClick(m_zoneTipWindow, new string[] { "17_window_click_1" });
        ShowTipOnClick(m_zoneApplyLadder, new string[] { "17_window_click_2" });
        ShowTipOnClick(m_zoneTipDiaryPage, new string[] { "17_page_too_high" });

        // The window portal and the diary page zone stay hidden until the ladder task's callback
        // shows them.
        m_portalForwardWindow.Hide();
        m_zoneTakeDiaryPage.Hide();

        m_zoneTakeDiaryPage.cursor = Cursor.Type.HandAnimated;
        m_zoneTakeDiaryPage.onMouseClick = OnZoneTakeDiaryPageClick;

        m_layerLadder.Hide();
        m_layerOpenWindow.Hide();
    }

    public override void Start()
    {
        base.Start();

        Beholder.AddBeholderEye(name, 38, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
        Beholder.SetLevelBeholdersCount(name, 1); 

        // The tip-only zones give way to the diary page zone and the portal. GameState and the
        // return location change only on first completion, and ShowReturnButtonIfNeeded then
        // refreshes the panel for the cleared location.
        AddApplyToolTask("17_ladder", m_zoneApplyLadder, (Task task)=>
        {
            m_zoneApplyLadder.Hide();
            m_zoneTipWindow.Hide();
            m_zoneTipDiaryPage.Hide();
            
            m_zoneTakeDiaryPage.Show();
            m_portalForwardWindow.Show();
            
            ShowItemForTask(m_layerLadder, task); 
            if (!task.complete)
            {
                GameState.Set("17_show_ladder", true);
                m_returnLocationID = string.Empty;
                IngamePanel.instance.ShowReturnButtonIfNeeded(this);
            }
        }, false);

        if (GameState.Has("18_window_opened"))
        {
            m_layerOpenWindow.Show();
        }

        // On later visits the page layer is destroyed rather than hidden, so nothing in this scene
        // can show it again.
        if (GameState.Has("17_ladder_take_diary_page"))
        {
            m_zoneTakeDiaryPage.Hide();
            m_layerDiaryPage.Destroy();
            Profiles.current.journal.AddPage("chapter_05");
        }
    }

    /// <summary>
    /// The flag is set before the postcard appears, so the page counts as taken even if the scene
    /// is left before FlyToDiary runs. Start then adds the journal page on the next visit.
    /// </summary>
    private void OnZoneTakeDiaryPageClick(MouseResponder m)
    {
        m_zoneTakeDiaryPage.Hide();
        GameState.Set("17_ladder_take_diary_page", true);
        ShowPostCard("chapter_05", 
                     ()=>
                     {
                         FlyToDiary(m_layerDiaryPage, "chapter_05");
                     }
                     );
    }
}

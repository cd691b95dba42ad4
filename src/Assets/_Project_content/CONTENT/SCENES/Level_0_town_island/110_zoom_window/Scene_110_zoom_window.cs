/*
 * Runs the window close-up, where a squirrel guards a key. Giving the nut sets flags that the
 * house interior reads to play the squirrel leaving, then closes this scene. When the nut task is
 * already complete, the squirrel and nut are hidden and the key is shown to take. The scene
 * disables once the key and the diary page are both taken, whichever comes last.
 */
using UnityEngine;
using System;

public class Scene_110_zoom_window : ZoomScene
{
    //////////////////////////////////////////////////////////////////////////
    // properties

    // zoom zone
    [SerializeField] private ActiveZone m_zoneApplyNut;
    [SerializeField] private ActiveZone m_zoneTakeKey;
    [SerializeField] private ActiveZone m_zoneTipSquirrel;
    [SerializeField] private ActiveZone m_zoneTakeDiaryPage;

    // zoom graphic
    [SerializeField] private Sprite m_layerKey;
    [SerializeField] private Sprite m_layerNut;
    [SerializeField] private Sprite m_layerDiaryPage;
    [SerializeField] private CompositionSequence m_animationSquirrel;

    public override void Awake()
    {
        base.Awake();

        // mini quest info, key task
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneTakeKey.name, "110_can_take_key", true);

        // zoneTakeKey + layerNut + layerKey 
        m_zoneTakeKey.Hide();
        m_layerNut.Hide();
        m_layerKey.Hide();

        // zoneApplyNut
        ShowTipOnClick(m_zoneApplyNut, new string[] { "110_windowsill" });

        // zone tip squirrel
        ShowTipOnClick(m_zoneTipSquirrel, new string[] { "110_squirrel", "110_squirrel1", "110_squirrel2" });

        // Uses += so any click handler already on the squirrel zone stays attached.
        m_zoneTipSquirrel.onMouseClick += OnZoneSquirrelClick;

        // zoneTakeDiaryPage
        m_zoneTakeDiaryPage.cursor = Cursor.Type.HandAnimated;
        m_zoneTakeDiaryPage.onMouseClick = OnZoneTakeDiaryPageClick;
    }

    public override void Start()
    {
        base.Start();

        // The squirrel loop sound plays until the nut task callback stops it, in either branch.
        PlaySound("110/zoom_window_squirrel", true);

        // apply nut task
        AddApplyToolTask("108_nut", m_zoneApplyNut, delegate(Task task)
        {
            m_zoneApplyNut.Hide();
            StopSound("110/zoom_window_squirrel");

            // Giving the nut does not show the key here: the scene closes 1.0 later. The key
            // appears only on the complete branch, which also hides the squirrel and nut.
            if (!task.complete)
            {
                GameState.Set("110_squirrel_take_away_nut", true);
                GameState.Set("110_can_take_key", true);

                m_layerNut.Show();

                // close scene after nut
                CloseAt(1.0f);
            }
            else
            {
                m_animationSquirrel.StopAndHide();
                m_layerNut.Hide();

                m_layerKey.Show();
                m_zoneTakeKey.Show();
            }
        }, false);

        // key task
        AddFindToolTask("110_key", m_layerKey.gameObject, m_zoneTakeKey, delegate(Task task)
        {
            m_zoneTakeKey.Hide();

            // Last-goal check: with the diary page already taken, the key disables the scene after
            // 1.5, or at once when the task is already complete.
            if (!task.complete)
            {
                GameState.Set("110_take_key", true);
                GameState.Set("110_can_take_key", false);
                if (GameState.Has("110_window_take_diary_page"))
                {
                    DisableAt(1.5f);
                }
            }
            else
            {
                if (GameState.Has("110_window_take_diary_page"))
                {
                    Disable();
                }
            }
        });

        // diary page
        if (GameState.Has("110_window_take_diary_page"))
        {
            m_zoneTakeDiaryPage.Hide();
            m_layerDiaryPage.Destroy();
            Profiles.current.journal.AddPage("CE_chapter_05");
            if (GameState.Has("110_take_key"))
            {
                Disable();
            }
        }
    }

    private void OnZoneSquirrelClick(MouseResponder m)
    {
        // The null check covers having no active tool. Clicking the squirrel with the nut only
        // shows a tip and drops the tool; the nut task itself runs on m_zoneApplyNut.
        if(GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "108_nut")
        {
            ShowTip("110_squirrel_by_nut");
            GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
        }        
    }

    /// <summary>
    /// The flag is set at click time. After the postcard, the sprite flies to the diary and the
    /// scene disables if the key was already taken.
    /// </summary>
    private void OnZoneTakeDiaryPageClick(MouseResponder m)
    {
        m_zoneTakeDiaryPage.Hide();
        GameState.Set("110_window_take_diary_page", true);
        ShowPostCard("CE_chapter_05", () => 
        {
            FlyToDiary(m_layerDiaryPage, "CE_chapter_05");
            if (GameState.Has("110_take_key"))
            {
                DisableAt(1.5f);
            }
        });
    }
}

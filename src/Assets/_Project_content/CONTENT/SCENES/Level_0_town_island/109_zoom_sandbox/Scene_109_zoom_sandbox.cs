/*
 * Runs the sandbox close-up, which has three flagged goals: taking the heart sign that digging
 * with the shovel uncovers, launching the rocket with matches, and taking a diary page. Each goal
 * sets its own GameState flag and then checks the other two. Whichever goal finishes last sees
 * both other flags set and disables the scene. When goals remain, the rocket closes the scene
 * instead. Start rebuilds the look from task state and flags after Awake has hidden the startup
 * layers.
 */
using UnityEngine;
using System;

public class Scene_109_zoom_sandbox : ZoomScene
{
    //////////////////////////////////////////////////////////////////////////
    // properties

    // sandbox zone
    [SerializeField] private ActiveZone m_zoneApplyMatches;
    [SerializeField] private ActiveZone m_zoneApplyShovel;
    [SerializeField] private ActiveZone m_zoneTakeHeart;
    [SerializeField] private ActiveZone m_zoneTakeDiaryPage;

    // sandbox graphic
    [SerializeField] private Sprite m_layerHeart;
    [SerializeField] private Sprite m_layerDiaryPage;
    [SerializeField] private CompositionSequence m_animationRocket;
    [SerializeField] private CompositionSequence m_animationDig;

    [SerializeField] private CompositionSequence m_eyeCome1;
    [SerializeField] private CompositionSequence m_eyeHide1;
    [SerializeField] private CompositionSequence m_eyeIdle1;

    [SerializeField] private ActiveZone m_zoneEyeHide1;
    [SerializeField] private ActiveZone m_zoneEyeIdle1;
 
    public override void Awake()
    {
        base.Awake();

        // zoneApplyShovel
        ShowTipOnClick(m_zoneApplyShovel, new string[] { "109_sandbox", "109_sandbox1" });

        // zoneApplyMatches
        ShowTipOnClick(m_zoneApplyMatches, new string[] { "109_rocket" });

        // zoneTakeDiaryPage
        m_zoneTakeDiaryPage.cursor = Cursor.Type.HandAnimated;
        // The diary page is not a task, so its click handler sets the flag and files the page
        // itself.
        m_zoneTakeDiaryPage.onMouseClick = OnZoneTakeDiaryPageClick;

        // hide startup layers
        m_zoneTakeHeart.Hide();
        // Stop leaves the rocket on screen, while StopAndHide removes the dig animation until the
        // shovel task shows it.
        m_animationRocket.Stop();
        m_animationDig.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // Registers this scene's eye with Beholder under the scene name, passing the hide and idle
        // zones with their hide, come and idle sequences.
        Beholder.AddBeholderEye(name, 126, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);

        // apply shovel task
        AddApplyToolTask("110_shovel", m_zoneApplyShovel, delegate(Task task)
        {
            m_zoneApplyShovel.Hide();
            m_animationDig.Show();

            // On a new completion the dig plays with sound while m_inputBlocker swallows clicks,
            // and the heart zone appears only in onFinish, so it cannot be taken mid-animation.
            // For a task already complete, Rewind(true) is used and the heart zone shows at once.
            if (!task.complete)
            {
                PlaySound("109/digging");
                m_inputBlocker.Show();
                m_animationDig.Play();
                m_animationDig.onFinish = delegate(CompositionSequence finish)
                {
                    m_inputBlocker.Hide();
                    m_zoneTakeHeart.Show();
                };
            }
            else
            {
                m_animationDig.Rewind(true);
                m_zoneTakeHeart.Show();
            }
        });

        // heart sign task
        Task heartSignTask = AddFindToolTask("109_heart_sign", m_layerHeart.gameObject, m_zoneTakeHeart, delegate(Task task)
        {
            m_zoneTakeHeart.Hide();

            // The flag is set first and the other two are checked after. With rocket and page done
            // this was the last goal, so the scene disables after 1.5; an already complete task
            // disables at once.
            if (!task.complete)
            {
                GameState.Set("109_take_heart_sign", true);
                if (GameState.Has("109_rocket_launched") && GameState.Has("109_box_take_diary_page"))
                {
                    DisableAt(1.5f);
                }
            }
            else
            {
                if (GameState.Has("109_rocket_launched") && GameState.Has("109_box_take_diary_page"))
                {
                    Disable();
                }
            }
        });

        // apply matches task
        AddApplyToolTask("103_matches", m_zoneApplyMatches, delegate(Task task)
        {
            m_zoneApplyMatches.Hide();

            if (!task.complete)
            {
                PlaySound("109/rocket");

                GameState.Set("109_rocket_launched", true);
                m_inputBlocker.Show();
                m_animationRocket.Play();

                // The scene ends when the flight ends. For example, a 3-second rocket gives
                // DisableAt(3) if the heart and page are done, otherwise CloseAt(3), which closes
                // without disabling because goals remain.
                float time = m_animationRocket.duration;

                if (GameState.Has("109_take_heart_sign") && GameState.Has("109_box_take_diary_page"))
                {
                    DisableAt(time);
                }
                else
                {
                    CloseAt(time);
                }
            }
            else
            {
                m_animationRocket.Hide();
            }
        }, false);
                
        // Restores a page taken earlier: the zone and sprite are removed and the page is added to
        // the current profile's journal.
        if (GameState.Has("109_box_take_diary_page"))
        {
            m_zoneTakeDiaryPage.Hide();
            m_layerDiaryPage.Destroy();
            Profiles.current.journal.AddPage("CE_chapter_04");
        }
    }

    /// <summary>
    /// The flag is set at click time, before the postcard callback runs. The callback flies the
    /// sprite to the diary and disables the scene if the heart and rocket are both done.
    /// </summary>
    private void OnZoneTakeDiaryPageClick(MouseResponder m)
    {
        m_zoneTakeDiaryPage.Hide();
        GameState.Set("109_box_take_diary_page", true);
        ShowPostCard("CE_chapter_04", () => 
        {
            FlyToDiary(m_layerDiaryPage, "CE_chapter_04");
            if (GameState.Has("109_take_heart_sign") && GameState.Has("109_rocket_launched"))
            {
                DisableAt(1.5f);
            }
        });
    }
}

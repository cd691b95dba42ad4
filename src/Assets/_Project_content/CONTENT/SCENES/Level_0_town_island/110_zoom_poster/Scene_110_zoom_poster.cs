/*
 * Runs the poster close-up. The first look may unlock a clock hand flag, and pushing the calendar
 * reveals the mask layer and a club sign to take.
 */
using UnityEngine;
using System;

public class Scene_110_zoom_poster : ZoomScene
{
    //////////////////////////////////////////////////////////////////////////
    // properties

    // zoom graphic
    [SerializeField] private Sprite m_layerClubSign;
    [SerializeField] private GameContainer m_layerMask;

    // zoom zone
    [SerializeField] private ActiveZone m_zoneTakeClubSign;
    [SerializeField] private ActiveZone m_zonePushCalendar;
    [SerializeField] private ActiveZone m_zoneTipPoster;

    public override void Awake()
    {
        base.Awake();

        // zone tip poster
        ShowTipOnClick(m_zoneTipPoster, new string[] { "110_poster_time", "110_poster" });

        // graphic
        m_layerMask.Hide();
        m_zoneTakeClubSign.Hide();
    }

    public override void Start()
    {
        base.Start();

        // sign time
        if (!GameState.Has("110_time_looked"))
        {
            GameState.Set("110_time_looked", true);
            if (GameState.Has("105_ring_bell_applied"))
            {
                GameState.Set("105_clock_arrow_available", true);
            }
        }

        // zone push calendar
        AddTriggerTask(m_zonePushCalendar, delegate(Task task)
        {
            // The trigger swaps the calendar zone for the club sign zone, so the sign can only be
            // found after the push.
            m_zonePushCalendar.Hide();
            m_zoneTakeClubSign.Show();
            m_layerMask.Show();
            if (!task.complete)
            { 
            }
        }, Cursor.Type.HandAnimated);

        // club sign task
        AddFindToolTask("110_club_sign", m_layerClubSign.gameObject, m_zoneTakeClubSign, delegate(Task task)
        {
            if (!task.complete)
            { 
            
            }
        });

    }
}

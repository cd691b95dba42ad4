/*
 * Shows the logo until m_duration seconds pass or the screen is clicked. It then fades out and
 * loads the main menu half a second later.
 */
using UnityEngine;

public class LogoScreen : Screen
{
    const float s_finishTime = 0.5f;

    [SerializeField] protected Sprite m_logo;
    [SerializeField] protected float m_duration = 3f;

    protected Timer m_endTimer;
    protected bool m_finishing;

    public override void Start()
    {
        base.Start();
        onMouseClick += Finish;
        InitTimer();
    }

    protected void InitTimer()
    {
        m_endTimer = AddTimer(m_duration, timer =>
        {
            // Cleared when it fires, so a non-null timer means it is still pending.
            m_endTimer = null;
            Finish();
        });
    }

    protected virtual void Finish(MouseResponder mrsp = null)
    {
        // Stops the timer and a click, or two clicks, from each fading out and loading the menu.
        if (m_finishing)
        {
            return;
        }
        m_finishing = true;
        FadeOut();
        AddTimer(s_finishTime, timer => App.LoadLevel("main_menu"));
    }
}

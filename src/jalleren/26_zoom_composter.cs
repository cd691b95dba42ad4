/*
 * Handles the ticket validator close-up. Applying the ticket shows it in the slot and opens the
 * handle zone. Pushing the handle sets "26_grate_open", which the entrance scene's ValidateLayers
 * turns into the grate opening. A short chain of timers steps the handle through four sprites
 * before the zoom disables itself.
 */
using UnityEngine;

public class Scene_26_zoom_composter : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneApplyTicket = null;
    [SerializeField] private ActiveZone m_zonePushHandle = null;
    [SerializeField] private Sprite m_layerComposter = null;
    [SerializeField] private Sprite m_layerEyes = null;
    [SerializeField] private Sprite m_layerHandle1 = null;
    [SerializeField] private Sprite m_layerHandle2 = null;
    [SerializeField] private Sprite m_layerHandle3 = null;
    [SerializeField] private Sprite m_layerHandle4 = null;
    [SerializeField] private Sprite m_layerTicket = null;
    [SerializeField] private Sprite m_layerTicketSecond = null;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyTicket, "26_composter_1", "26_composter_2", "26_composter_3");
        m_zonePushHandle.Hide();
        m_layerEyes.Hide();
        m_layerHandle2.Hide();
        m_layerHandle3.Hide();
        m_layerHandle4.Hide();
        m_layerTicket.Hide();
        m_layerTicketSecond.Hide();
    }

    public override void Start()
    {
        base.Start();

        // The handler ignores task.complete, so a restored ticket gives the same layers as a live
        // one.
        AddApplyToolTask("26_ticket", m_zoneApplyTicket, (task) =>
        {
            m_zoneApplyTicket.Hide();
            m_zonePushHandle.Show();
            m_layerTicket.Show();
        }, false);

        AddTriggerTask(m_zonePushHandle, (task) =>
        {
            m_zonePushHandle.Hide();

            if (task.complete == false)
            {
                PlaySound("26/validate_ticked", false);
                // The flag is stored before the animation plays, so the grate still opens even if
                // the zoom is left partway through.
                GameState.Set("26_grate_open", true);
                m_layerComposter.MoveTo(new Vector2(513.0f, 288.0f), 0.75f);

                m_layerHandle1.FadeOutAndHide();
                m_layerHandle2.ShowAndFadeIn();

                // The handle shows frame 2 at 0 seconds, frame 3 at 0.25 and frame 4 with the eyes
                // at 0.5. The zoom disables itself at 0.5 + 1.5 = 2.0 seconds.
                AddTimer(0.25f, (t1) =>
                {
                    m_layerHandle2.FadeOutAndHide();
                    m_layerHandle3.ShowAndFadeIn();

                    AddTimer(0.25f, (t2) =>
                    {
                        m_layerHandle3.FadeOutAndHide();
                        m_layerHandle4.ShowAndFadeIn();
                        m_layerEyes.ShowAndFadeIn();

                        DisableAt(1.5f);
                    });
                });
            }
            else
                Disable();

        }, Cursor.Type.HandAnimated);
    }
}

/*
 * Safe close-up with four sign slots applied strictly in the order diamond, heart, club, spade. On
 * first use each apply handler sets its applied flag, plays the insert animation, reveals the next
 * slot and closes the zoom with CloseAt(0). The clock room's OnZoomClose then runs the matching
 * suit rotation. For an already completed task the handler jumps straight to the finished look.
 * After the spade, the open safe yields the red key, lift button and nut, and taking all three
 * disables this zoom.
 */
using UnityEngine;


public class Scene_108_zoom_safe : ZoomScene
{
    [SerializeField] ActiveZone m_zoneApplyClubSign;
    [SerializeField] ActiveZone m_zoneApplyDiamondSign;
    [SerializeField] ActiveZone m_zoneApplyHeartSign;
    [SerializeField] ActiveZone m_zoneApplySpadeSign;
    [SerializeField] ActiveZone m_zoneTakeKeyRed;
    [SerializeField] ActiveZone m_zoneTakeLiftButton;
    [SerializeField] ActiveZone m_zoneTakeNut;
    [SerializeField] Sprite m_layerNut;
    [SerializeField] Sprite m_layerKeyRed;
    [SerializeField] Sprite m_layerLiftButton;
    [SerializeField] Sprite m_layerSafeOpen;
    [SerializeField] CompositionSequence m_animationApplyClubSign;
    [SerializeField] CompositionSequence m_animationApplyDiamondSign;
    [SerializeField] CompositionSequence m_animationApplyHeartSign;
    [SerializeField] CompositionSequence m_animationApplySpadeSign;

    
    public override void Awake()
    {
        base.Awake();

        // Only the diamond slot is active at first. The heart, club and spade zones are unlocked
        // one by one by the previous sign's handler.
        m_zoneApplyClubSign.Hide();
        m_zoneApplyHeartSign.Hide();
        m_zoneApplySpadeSign.Hide();
        m_zoneTakeKeyRed.Hide();
        m_zoneTakeLiftButton.Hide();
        m_layerKeyRed.Hide();
        m_layerLiftButton.Hide();
        m_layerSafeOpen.Hide();
        m_animationApplyClubSign.StopAndHide();
        m_animationApplyDiamondSign.Stop();
        m_animationApplyHeartSign.StopAndHide();
        m_animationApplySpadeSign.StopAndHide();

        ShowTipOnClick(m_zoneApplyDiamondSign, "108_sign");
        ShowTipOnClick(m_zoneApplyHeartSign, "108_sign_insert");
        ShowTipOnClick(m_zoneApplyClubSign, "108_sign_insert");
        ShowTipOnClick(m_zoneApplySpadeSign, "108_sign_insert");
    }


    public override void Start()
    {
        base.Start();

        AddApplyToolTask("103_diamond_sign", m_zoneApplyDiamondSign, (task) =>
        {
            m_zoneApplyDiamondSign.Hide();

            if (!task.complete)
            {
                GameState.Set("108_diamond_sign_applied", true);

                PlaySound("108/diamonds", false);
                m_animationApplyDiamondSign.Play();

                m_animationApplyDiamondSign.onFinish = (a) =>
                {
                    m_zoneApplyHeartSign.Show();
                    // Closing right after the animation hands control to the room, which keeps the
                    // safe zoom zone hidden until its own rotation ends.
                    CloseAt(0);
                };
            }
            else
            {
                // Replay path for a completed task: hide this sign's insert animation and show the
                // next one's, so the next slot appears ready without sound. The heart and club
                // handlers follow the same pattern.
                m_animationApplyDiamondSign.Hide();
                m_animationApplyHeartSign.Show();
                m_zoneApplyHeartSign.Show();
            }
        }, false);


        AddApplyToolTask("109_heart_sign", m_zoneApplyHeartSign, (task) =>
        {
            m_zoneApplyHeartSign.Hide();

            if (!task.complete)
            {
                GameState.Set("108_heart_sign_applied", true);

                PlaySound("108/hearts", false);
                m_animationApplyHeartSign.Play();

                m_animationApplyHeartSign.onFinish = (a) =>
                {
                    m_zoneApplyClubSign.Show();
                    CloseAt(0);
                };
            }
            else
            {
                m_animationApplyHeartSign.Hide();
                m_animationApplyClubSign.Show();
                m_zoneApplyClubSign.Show();
            }
        }, false);


        AddApplyToolTask("110_club_sign", m_zoneApplyClubSign, (task) =>
        {
            m_zoneApplyClubSign.Hide();

            if (!task.complete)
            {
                GameState.Set("108_club_sign_applied", true);

                PlaySound("108/clubes", false);
                m_animationApplyClubSign.Play();

                m_animationApplyClubSign.onFinish = (a) =>
                {
                    m_zoneApplySpadeSign.Show();
                    CloseAt(0);
                };
            }
            else
            {
                m_animationApplyClubSign.Hide();
                m_animationApplySpadeSign.Show();
                m_zoneApplySpadeSign.Show();
            }
        }, false);


        AddApplyToolTask("108_spade_sign", m_zoneApplySpadeSign, (task) =>
        {
            m_zoneApplySpadeSign.Hide();

            if (!task.complete)
            {
                GameState.Set("108_spade_sign_applied", true);

                PlaySound("108/spades", false);
                m_animationApplySpadeSign.Play();

                m_animationApplySpadeSign.onFinish = (a) =>
                {
                    // Only the red key zone opens here. The lift button zone is shown by the red
                    // key handler, so the key must be taken first.
                    m_zoneTakeKeyRed.Show();
                    CloseAt(0);
                };
            }
            else
            {
                m_animationApplySpadeSign.Hide();
                m_layerSafeOpen.Show();

                // On revisits the safe interior is rebuilt from the take flags, so items already
                // picked up stay gone.
                if (!GameState.Has("108_take_lift_button"))
                    m_layerLiftButton.Show();

                if (!GameState.Has("108_take_key_red"))
                {
                    m_layerKeyRed.Show();
                    m_zoneTakeKeyRed.Show();
                }
            }
        }, false);


        MakeCompositeTask("108_safe_unused", 
            AddFindToolTask("108_key_red", m_layerKeyRed.gameObject, m_zoneTakeKeyRed, (task) =>
            {
                // Taking the red key unlocks the lift button, for both fresh and completed
                // pickups.
                m_zoneTakeLiftButton.Show();

                if (!task.complete)
                    GameState.Set("108_take_key_red", true);
            }),

            AddFindToolTask("108_lift_button", m_layerLiftButton.gameObject, m_zoneTakeLiftButton, (task) =>
            {
                if (!task.complete)
                    GameState.Set("108_take_lift_button", true);
            }),

            AddFindToolTask("108_nut", m_layerNut.gameObject, m_zoneTakeNut, (task) =>
            {
            })

        ).onComplete += (a) =>
        {
            // Runs once the key, the button and the nut are all taken.
            DisableAt(1.5f);
        };
    }
}

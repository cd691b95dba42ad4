/*
 * Clock close-up: applying 110_key plays the clock animation, sets 108_key_applied (which the room
 * reads to show the cuckoo) and then reveals the spade sign to take. The spade sign and crowbar
 * pickups form a composite task whose completion disables this zoom after 1.5.
 */
using UnityEngine;


public class Scene_108_zoom_clock : ZoomScene
{
    [SerializeField] ActiveZone m_zoneApplyKey;
    [SerializeField] ActiveZone m_zoneTakeSpadeSign;
    [SerializeField] ActiveZone m_zoneTakeCrowbar;
    [SerializeField] Sprite m_layerCrowbar;
    [SerializeField] CompositionElement m_layerSpadeSign;
    [SerializeField] CompositionSequence m_animationApplyKey;


    public override void Awake()
    {
        base.Awake();

        m_animationApplyKey.Stop();
        m_zoneTakeSpadeSign.Hide();
        ShowTipOnClick(m_zoneApplyKey, "108_clock");
    }


    public override void Start()
    {
        base.Start();

        AddApplyToolTask("110_key", m_zoneApplyKey, (task) =>
        {
            m_zoneApplyKey.Hide();

            // On first application the code records the flag and waits for the animation to end
            // before showing the spade zone. The else branch, for an already completed task,
            // rewinds and shows the zone at once.
            if (!task.complete)
            {
                GameState.Set("108_key_applied", true);

                PlaySound("108/zoom_clock", false);
                m_animationApplyKey.Play();

                m_animationApplyKey.onFinish = (a) =>
                {
                    m_zoneTakeSpadeSign.Show();
                };
            }
            else
            {
                m_animationApplyKey.Rewind(true);
                m_zoneTakeSpadeSign.Show();
            }
        }, false);

        MakeCompositeTask("108_clock_unused",
            AddFindToolTask("108_spade_sign", m_layerSpadeSign.gameObject, m_zoneTakeSpadeSign, (task) =>
            {
            }),

            AddFindToolTask("108_crowbar", m_layerCrowbar.gameObject, m_zoneTakeCrowbar, (task) =>
            {
                if (!task.complete)
                    GameState.Set("108_take_crowbar", true);
            })

        ).onComplete += (a) =>
        {
            DisableAt(1.5f);
        };
    }
}

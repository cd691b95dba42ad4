/*
 * A zoom view where the player first pushes the character in m_zonePushBenny, which reveals a
 * patch of ground. Applying the "14_scoop" tool there digs it up and exposes the lighter to take.
 * Each step is a task whose callback hides the zone that was used and shows the next one, so
 * progress moves through the zones in a fixed order. The zoom closes itself with DisableAt(1.5f)
 * once both the lighter is found and the eye registered here is dealt with, whichever happens
 * second.
 */
using UnityEngine;

public class Scene_13_zoom_snow : ZoomScene {
    [SerializeField] CompositionElement m_layerLighter;
    [SerializeField] Sprite m_layerGround;
    [SerializeField] ActiveZone m_zonePushBenny;
    [SerializeField] ActiveZone m_zoneApplyScoop;
    [SerializeField] ActiveZone m_zoneTakeLighter;
    [SerializeField] CompositionSequence m_animationDigging;
    [SerializeField] CompositionSequence m_animationBennyIdle;
    [SerializeField] CompositionSequence m_animationBennyDiving;
    [SerializeField] ActiveZone m_zoneEyeHide;
    [SerializeField] ActiveZone m_zoneEyeIdle;
    [SerializeField] CompositionSequence m_eyeCome;
    [SerializeField] CompositionSequence m_eyeHide;
    [SerializeField] CompositionSequence m_eyeIdle;

    /// <summary>
    /// Hides the ground, the scoop and lighter zones, and the digging and diving sequences, so that
    /// only the task callbacks in Start bring them into view.
    /// </summary>
    public override void Awake() {
        base.Awake();
        ShowTipOnClick(m_zoneApplyScoop, new string[] { "13_snow_digging", "13_snow_digging1" });
        m_layerGround.Hide();
        m_zoneApplyScoop.Hide();

        m_zoneTakeLighter.Hide();

        m_animationDigging.Stop();
        m_animationDigging.Hide();

        m_animationBennyDiving.Stop();
        m_animationBennyDiving.Hide();
    }

    public override void Start() {
        base.Start();
        // Passed to AddBeholderEye and reused below to build the "find_beholder_28" key, so the
        // two must stay equal.
        int eyeNum = 28;

        Beholder.AddBeholderEye(name, eyeNum, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
        // Handles the case where the lighter was found first. Clicking the idle eye afterwards
        // closes the zoom. The lighter task handles the opposite order.
        m_zoneEyeIdle.onMouseClick += delegate {
            if (GameState.Has("13_find_lighter")) {
                DisableAt(1.5f);
            }
        };

        // The idle tip and the looping idle sound run only until the push task has set
        // "13_benny_hide".
        if (!GameState.Has("13_benny_hide")) {
            ShowTip("13_zoom_snow");
            PlaySound("13/benny_idle", true);
        }
        ShowTipOnClick(m_zonePushBenny, new string[] { "13_zoom_snow_click_benny" });
        // Both branches remove the push zone and the idle animation. On the first run, the dive
        // plays and the ground and scoop zone appear when it finishes. When the task is already
        // complete, they are shown at once without sound or a state write.
        AddTriggerTask(m_zonePushBenny, delegate(Task task) {
            m_zonePushBenny.Hide();
            m_animationBennyIdle.Stop();
            m_animationBennyIdle.Hide();
            if (task.complete == false) {
                StopSound("13/benny_idle");
                PlaySound("13/benny_dive", false);
                GameState.Set("13_benny_hide", true);
                m_animationBennyDiving.Show();
                m_animationBennyDiving.Play();
                // Assigned with = rather than +=, so it replaces any handler set earlier on this
                // sequence.
                m_animationBennyDiving.onFinish = delegate(CompositionSequence a) {
                    m_animationBennyDiving.Hide();
                    m_layerGround.Show();
                    m_zoneApplyScoop.Show();
                };
            } else {
                m_layerGround.Show();
                m_zoneApplyScoop.Show();
            }
        });

        // Hides the scoop zone and the ground in both branches. A fresh dig schedules the three
        // digging sounds at fixed delays (0.633 s, 2.667 s and 4.533 s) alongside the animation,
        // and the lighter zone opens only when the animation finishes.
        AddApplyToolTask("14_scoop", m_zoneApplyScoop, delegate(Task task) {
            m_zoneApplyScoop.Hide();
            m_layerGround.Hide();
            if (task.complete == false) {
                AddTimer(0.633f, delegate { PlaySound("13/zoom_snow_digging1", false); });
                AddTimer(2.667f, delegate { PlaySound("13/zoom_snow_digging2", false); });
                AddTimer(4.533f, delegate { PlaySound("13/zoom_snow_digging3", false); });
                m_animationDigging.ShowAndPlay();
                m_animationDigging.onFinish = delegate(CompositionSequence a) {
                    m_zoneTakeLighter.Show();
                };
            } else {
                // For an already-completed task, the digging sequence is shown and rewound instead
                // of played, and the lighter zone opens immediately.
                m_animationDigging.Show();
                m_animationDigging.Rewind();
                m_zoneTakeLighter.Show();
            }
        }, false);

        AddFindToolTask("13_lighter", m_layerLighter.gameObject, m_zoneTakeLighter, delegate (Task task) {
            if (task.complete == false) {
                GameState.Set("13_find_lighter");
                // Closes the zoom only when the eye flag is already set. Otherwise the eye's click
                // handler above does it later.
                if (GameState.Has("find_beholder_" + eyeNum)) {
                    DisableAt(1.5f);
                }
            }
        });
    }
}

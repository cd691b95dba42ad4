/*
 * A zoom on the shelf, where a small key opens a lock in front of the objective. The tube and the
 * objective are picked up through two find tasks grouped into one composite task. Its completion
 * sets 101_zoom_shelf_unused, which hides the shelf zone in the laboratory.
 */
using UnityEngine;

public class Scene_101_zoom_shelf : ZoomScene {
    [SerializeField] private ActiveZone m_zoneTakeObjective;
    [SerializeField] private ActiveZone m_zoneTakeTube;
    [SerializeField] private ActiveZone m_zoneApplyKey;
    [SerializeField] private Sprite m_layerTube;
    [SerializeField] private Sprite m_layerTubeShadow;
    [SerializeField] private Sprite m_layerObjective;
    [SerializeField] private CompositionSequence m_animationOpenLock;

    public override void Awake() {
        base.Awake();

        ShowTipOnClick(m_zoneApplyKey, "101_click_bank");

        m_animationOpenLock.Stop();

        // The objective zone stays hidden until the lock is open.
        m_zoneTakeObjective.Hide();
    }

    public override void Start() {
        base.Start();

        AddApplyToolTask(
            "102_small_key",
            m_zoneApplyKey,
            delegate(Task task) {
                m_zoneApplyKey.Hide();

                // The first opening plays the sound and the animation and reveals the objective
                // zone from onFinish. A restored task rewinds the animation and reveals the zone
                // at once.
                if (!task.complete) {
                    PlaySound("101/open_lock", false);

                    m_animationOpenLock.Play();
                    m_animationOpenLock.onFinish = delegate(CompositionSequence finish) {
                        m_zoneTakeObjective.Show();
                    };
                } else {
                    m_animationOpenLock.Rewind(false);
                    m_animationOpenLock.Rewind(true);

                    m_zoneTakeObjective.Show();
                }
            },
            false
        );

        MakeCompositeTask(
            "101_shelf_unused",
            AddFindToolTask(
                "101_test_tube#1",
                m_layerTube.gameObject,
                m_zoneTakeTube,
                delegate(Task task) {
                    m_layerTubeShadow.Hide();
                }
            ),
            AddFindToolTask(
                "101_objective",
                m_layerObjective.gameObject,
                m_zoneTakeObjective,
                delegate(Task task) {
                }
            )
        ).onComplete += delegate(Task a) {
            // The flag is set first, and the zoom closes 1.5 s later.
            GameState.Set("101_zoom_shelf_unused", true);

            DisableAt(1.5f);
        };
    }
}

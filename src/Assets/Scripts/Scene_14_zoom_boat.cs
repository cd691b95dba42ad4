/*
 * A boat zoom with a short chain. Taking the weight reveals the cup, clicking the cup plays an
 * animation that exposes the mug of snow, and taking the mug sets "13_find_mug_of_snow". The zoom
 * closes with DisableAt(1.5f) once the mug is found and the eye numbered 30 is dealt with, in
 * either order.
 */
using UnityEngine;

public class Scene_14_zoom_boat : ZoomScene {
    #region layers
    [SerializeField] Sprite m_layerMugOfSnow;
    [SerializeField] Sprite m_layerWeight;
    #endregion layers
    #region zones
    [SerializeField] ActiveZone m_zoneTakeMugOfSnow;
    [SerializeField] ActiveZone m_zoneTakeCup;
    [SerializeField] ActiveZone m_zoneTakeWeight;
    #endregion zones

    [SerializeField] CompositionSequence m_animationTakeMugOfSnow;

    [SerializeField] ActiveZone m_zoneEyeHide;
    [SerializeField] ActiveZone m_zoneEyeIdle;
    [SerializeField] CompositionSequence m_eyeCome;
    [SerializeField] CompositionSequence m_eyeHide;
    [SerializeField] CompositionSequence m_eyeIdle;

    /// <summary>
    /// Hides the mug layer, the take animation and the two later zones, so the weight pickup is the
    /// only way in.
    /// </summary>
    public override void Awake() {
        base.Awake();
        m_layerMugOfSnow.Hide();
        m_animationTakeMugOfSnow.Stop();
        m_animationTakeMugOfSnow.Hide();
        m_zoneTakeMugOfSnow.Hide();
        m_zoneTakeCup.Hide();
    }

    public override void Start() {
        base.Start();
        int eyeNum = 30;

        Beholder.AddBeholderEye(name, eyeNum, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
        // Covers the order where the mug was taken before the eye was clicked.
        m_zoneEyeIdle.onMouseClick += delegate {
            if (GameState.Has("13_find_mug_of_snow")) {
                DisableAt(1.5f);
            }
        };

        #region tasks
        // This callback ignores task.complete, so the cup animation frame and cup zone are shown
        // on both a fresh pickup and a restore.
        AddFindToolTask("14_weight", m_layerWeight.gameObject, m_zoneTakeWeight, delegate(Task task) {
            m_animationTakeMugOfSnow.Show();
            m_zoneTakeCup.Show();
        });

        // A fresh run plays the cup sound and animation and opens the mug zone when it finishes. A
        // completed task rewinds the sequence and opens the zone directly.
        AddTriggerTask(m_zoneTakeCup, delegate(Task task) {
            m_zoneTakeCup.Hide();
            if (task.complete == false) {
                PlaySound("14/zoom_boat_take_cup", false);
                m_animationTakeMugOfSnow.Play();
                m_animationTakeMugOfSnow.onFinish = delegate(CompositionSequence a) {
                    m_zoneTakeMugOfSnow.Show();
                };
            } else {
                m_animationTakeMugOfSnow.Rewind();
                m_zoneTakeMugOfSnow.Show();
            }
        });
            
        // The flag is set only on a fresh pickup. The zoom closes only if the eye key built from
        // eyeNum is already set.
        AddFindToolTask("14_mug_of_snow", m_layerMugOfSnow.gameObject, m_zoneTakeMugOfSnow, delegate(Task task) {
            if (task.complete == false) {
                GameState.Set("13_find_mug_of_snow");
                if (GameState.Has("find_beholder_" + eyeNum)) {
                    DisableAt(1.5f);
                }
            }
        });
        #endregion tasks
    }
}

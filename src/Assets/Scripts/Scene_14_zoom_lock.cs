/*
 * A lock zoom with two steps. Pouring the boil ("14_boil") plays the pour and opens the pin zone,
 * and applying "13_pin" sets "14_open_door" and closes the zoom after its animation.
 * Scene_14_boat_station registers both tools against this zoom and plays the door opening when it
 * sees the flag on close.
 */
using UnityEngine;

public class Scene_14_zoom_lock : ZoomScene {
    #region zones
    [SerializeField] ActiveZone m_zoneApplyBoil;
    [SerializeField] ActiveZone m_zoneApplyPin;
    #endregion zones

    #region animations
    [SerializeField] CompositionSequence m_animationApplyBoil;
    [SerializeField] CompositionSequence m_animationApplyPin;
    #endregion animations

    public override void Awake() {
        base.Awake();

        // The pin zone's click tip is the same one shown after the boil is poured.
        ShowTipOnClick(m_zoneApplyBoil, new string[] { "14_zoom_lock_click_lock" });
        ShowTipOnClick(m_zoneApplyPin, new string[] { "14_zoom_lock_apply_boil" });

        #region hide colliders
        // The pin zone stays hidden until the boil task finishes, which enforces the boil-then-pin
        // order.
        m_zoneApplyPin.Hide();
        #endregion hide colliders

        #region stop and hide animations
        m_animationApplyBoil.Stop();
        m_animationApplyPin.Stop();
        m_animationApplyPin.Hide();
        #endregion stop and hide animations
    }

    public override void Start() {
        base.Start();

        AddApplyToolTask("14_boil", m_zoneApplyBoil, delegate(Task task) {
            m_zoneApplyBoil.Hide();
            if (task.complete == false) {
                // The pour sound is passed a 0.8 s offset, and the animation starts at 0.5 into
                // its sequence rather than at the beginning.
                PlaySoundAt("14/zoom_lock_pour_boil", 0.8f);
                m_animationApplyBoil.PlayFrom(0.5f);
                m_animationApplyBoil.onFinish = delegate(CompositionSequence a) {
                    m_animationApplyBoil.Hide();
                    m_zoneApplyPin.Show();
                    ShowTip("14_zoom_lock_apply_boil");
                };
            } else {
                m_animationApplyBoil.Rewind();
                m_zoneApplyPin.Show();
            }
        }, false);

        // A fresh run sets the flag and closes the zoom after the pin animation's duration. If the
        // task is already complete, the zoom is disabled at once, since nothing is left to do
        // here.
        AddApplyToolTask("13_pin", m_zoneApplyPin, delegate(Task task) {
            m_zoneApplyPin.Hide();
            if (task.complete == false) {
                GameState.Set("14_open_door");
                PlaySoundAt("14/tower", 0.8f);
                m_animationApplyPin.Show();
                m_animationApplyPin.Play();
                DisableAt(m_animationApplyPin.duration);
            } else {
                Disable();
            }
        }, false);

        RecalcTasksFlag();
    }
}

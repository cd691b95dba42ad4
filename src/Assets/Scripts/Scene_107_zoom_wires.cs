/*
 * Runs the wires view. The player takes a handle, then applies tape to the live wires. That swaps
 * the wire sprites, sets 107_cradle_lifted for the cradle and roof views, and destroys the four
 * spark animations. Until then, RandomSparks keeps a single chain going: a timer picks one spark
 * at random and plays it with a sound, and that spark's finish callback schedules the next timer.
 */
using Tasks;
using UnityEngine;

//Провода.
public class Scene_107_zoom_wires : ZoomScene {
    [SerializeField]
    private ActiveZone m_zoneTakeHandle;
    [SerializeField]
    private ActiveZone m_zoneApplyTape;
    [SerializeField]
    private Sprite m_layerHandle;
    [SerializeField]
    private Sprite m_layerWiresWithTape;
    [SerializeField]
    private Sprite m_layerWiresWithoutTape;
    [SerializeField]
    private CompositionSequence m_animationElectricSpark;
    [SerializeField]
    private CompositionSequence m_animationElectricSpark1;
    [SerializeField]
    private CompositionSequence m_animationElectricSpark2;
    [SerializeField]
    private CompositionSequence m_animationElectricSpark3;

    public override void Awake() {
        base.Awake();
        // The tape zone gets a tip for clicks, but it stays hidden until the handle is taken.
        ShowTipOnClick(m_zoneApplyTape, new[] { "107_wires" });
        m_animationElectricSpark.StopAndHide();
        m_animationElectricSpark1.StopAndHide();
        m_animationElectricSpark2.StopAndHide();
        m_animationElectricSpark3.StopAndHide();
        m_zoneApplyTape.Hide();
        m_layerWiresWithTape.Hide();
    }

    public override void Start() {
        base.Start();
        RandomSparks();
        AddFindToolTask("107_handle", m_layerHandle.gameObject, m_zoneTakeHandle,
                        task => {
                            // The zone swap runs on both paths, so the tape zone is reachable
                            // again after a restore. Only the flag depends on a fresh pickup.
                            m_zoneTakeHandle.Hide();
                            m_zoneApplyTape.Show();
                            if (!task.complete) {
                                GameState.Set("107_take_handle", true);
                            }});
        AddApplyToolTask(
            "104_tape", m_zoneApplyTape, task => {
                                             m_zoneApplyTape.Hide();
                                             m_layerWiresWithTape.Show();
                                             m_layerWiresWithoutTape.Hide();
                                             if (!task.complete) {
                                                 // 107_cradle_lifted is the flag the cradle view's
                                                 // ValidateLayers reacts to, playing its lift
                                                 // animation.
                                                 GameState.Set("107_cradle_lifted", true);
                                                 StopSound("107/wires");
                                                 // With the spark objects destroyed, Unity's
                                                 // overloaded null comparison treats these references
                                                 // as null, so a pending timer passes the null check
                                                 // in PlayAnimationSpark and plays nothing.
                                                 Destroy(m_animationElectricSpark.gameObject);
                                                 Destroy(m_animationElectricSpark1.gameObject);
                                                 Destroy(m_animationElectricSpark2.gameObject);
                                                 Destroy(m_animationElectricSpark3.gameObject);
                                                 DisableAt(1.5f);
                                             }
                                             else {
                                                 // On the completed path the view closes at once
                                                 // without the sound and spark clean-up.
                                                 Disable();
                                             }
                                         }, false);
    }

    void RandomSparks() {
        // When 107_cradle_rose is set, the else branch silences the wire sound and hides all
        // sparks instead of playing one, and it schedules no further timer.
        AddTimer(Randomizer.Byte(1, 3), timer => {
                                            if (!GameState.Has("107_cradle_rose")) {
                                                // Each case plays one of the four spark animations,
                                                // chosen by the value Randomizer.Byte returns.
                                                switch (Randomizer.Byte(0, 4)) {
                                                    case 0:
                                                        PlayAnimationSpark(m_animationElectricSpark);
                                                        break;
                                                    case 1:
                                                        PlayAnimationSpark(m_animationElectricSpark1);
                                                        break;
                                                    case 2:
                                                        PlayAnimationSpark(m_animationElectricSpark2);
                                                        break;
                                                    case 3:
                                                        PlayAnimationSpark(m_animationElectricSpark3);
                                                        break;
                                                }
                                            }
                                            else {
                                                StopSound("107/wires");
                                                m_animationElectricSpark.StopAndHide();
                                                m_animationElectricSpark1.StopAndHide();
                                                m_animationElectricSpark2.StopAndHide();
                                                m_animationElectricSpark3.StopAndHide();
                                            }
                                        });
    }

    void PlayAnimationSpark(CompositionSequence anim) {
        if (anim != null) {
            PlaySound("107/wires");
            anim.ShowAndPlay();
            // onFinish is reassigned on every play, replacing the previous handler. It hides the
            // spark and restarts the timer, which keeps the chain single.
            anim.onFinish = a => {
                                anim.Hide();
                                RandomSparks();
                            };
        }
    }
}

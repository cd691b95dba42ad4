/*
 * A zoom on the professor, where his hand must be lowered before the broken microscheme can be
 * taken. The hand trigger reveals m_zoneTakeMicrochip. The find task then sets
 * 101_take_broken_microsheme and returns to the laboratory. When their tasks are already complete,
 * both steps replay without animation or delay.
 */
using System;

using UnityEngine;

public class Scene_101_zoom_professor : QuestScene {
    [SerializeField] private Sprite m_layerBrokenMicroscheme;
    [SerializeField] private ActiveZone m_zoneTakeMicrochip;
    [SerializeField] private ActiveZone m_zoneTipProfessor;
    [SerializeField] private ActiveZone m_zoneClickHand;
    [SerializeField] private CompositionSequence m_animationShoulderRightDown;
    [SerializeField] private CompositionSequence m_animationShoulderRightMiddle;
    [SerializeField] private CompositionSequence m_animationShoulderRightUp;

    public override void Awake() {
        base.Awake();

        AudioSystem.PlayInternoise("101/101_idle");

        m_returnLocationID = "101_laboratory";

        CreateLevelLink("portal_back", "101_laboratory", Cursor.Type.MoveDown);

        ShowTipOnClick(m_zoneTipProfessor, "101_click_professor");

        m_animationShoulderRightDown.StopAndHide();
        m_animationShoulderRightMiddle.StopAndHide();

        // Hidden until the hand is down, so the microscheme cannot be taken first.
        m_zoneTakeMicrochip.Hide();
    }

    public override void Start() {
        base.Start();

        AddTriggerTask(
            m_zoneClickHand,
            delegate(Task task) {
                m_zoneClickHand.Hide();

                GameObject.Destroy(m_animationShoulderRightUp.gameObject);

                // First time: the flag is set, the sound and the middle animation play, and after
                // 0.733 s the middle object is destroyed, the lowered-hand animation starts and
                // the chip zone appears. The replay branch jumps straight to that final state.
                if (!task.complete) {
                    GameState.Set("101_professor_hand_down", true);

                    PlaySound("101/hand_down", false);

                    m_animationShoulderRightMiddle.ShowAndPlay();

                    AddTimer(
                        0.733f,
                        delegate(Timer t) {
                            GameObject.Destroy(m_animationShoulderRightMiddle.gameObject);
                            m_animationShoulderRightDown.ShowAndPlay();

                            m_zoneTakeMicrochip.Show();
                        }
                    );
                } else {
                    GameObject.Destroy(m_animationShoulderRightMiddle.gameObject);
                    m_animationShoulderRightDown.ShowAndPlay();

                    m_zoneTakeMicrochip.Show();
                }
            },
            Cursor.Type.HandAnimated
        );

        AddFindToolTask(
            "101_broken_microscheme",
            m_layerBrokenMicroscheme.gameObject,
            m_zoneTakeMicrochip,
            delegate(Task task) {
                // The 1.5 s wait before the laboratory loads applies only to the first take.
                if (!task.complete) {
                    GameState.Set("101_take_broken_microsheme", true);

                    AddTimer(
                        1.5f,
                        delegate(Timer t) {
                            App.LoadLevel("101_laboratory");
                        }
                    );
                } else {
                    App.LoadLevel("101_laboratory");
                }
            }
        );
    }
}

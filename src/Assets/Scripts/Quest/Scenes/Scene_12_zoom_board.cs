/*
 * Runs the board close-up. A swinging-board loop plays, and the green layer appears once
 * "13_finished" exists. Applying the "14_weight" tool always swaps the swinging sound for the
 * descending one and removes the zone. The first time, it also sets "12_board_down", which the
 * green scene reads to open the hole and portal, and it replaces the board animation with the
 * lowering one. When that animation ends, the zoom disables itself.
 */
using UnityEngine;

public class Scene_12_zoom_board : ZoomScene
{
    [SerializeField] private CompositionSequence m_animationBoard;
    [SerializeField] private CompositionSequence m_animationDown;
    [SerializeField] private ActiveZone m_zoneApplyWeight;
    [SerializeField] private Sprite m_layerGreen;

    public override void Awake()
    {
        base.Awake();
        m_animationDown.Stop();
        m_animationDown.Hide();
        m_layerGreen.Hide();
    }

    public override void Start()
    {
        base.Start();

        PlaySound("12/zoom_board_swinging_board", true);

        ShowTipOnClick(m_zoneApplyWeight, "12_zoom_board_click_board");


        if (GameState.Has("13_finished"))
        {
            m_layerGreen.Show();
        }

        AddApplyToolTask("14_weight", m_zoneApplyWeight, delegate(Task task) 
        { 
            StopSound("12/zoom_board_swinging_board");
            PlaySound("12/zoom_board_descending_board", false);

            m_zoneApplyWeight.Hide();
            if (!task.complete)
            {
                GameState.Set("12_board_down", true);
                m_animationBoard.Stop();
                m_animationBoard.Hide();
                m_animationDown.Show();
                m_animationDown.Play();
                m_animationDown.onFinish = ((CompositionSequence a) =>
                {
                    Disable();
                });
            }
        }, false);

        // Runs after the apply task is added, so the recalculated task state includes it.
        RecalcTasksFlag();
    }
}

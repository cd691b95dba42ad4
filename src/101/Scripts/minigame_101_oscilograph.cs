/*
 * Runs the oscillograph minigame. After the microchip is applied, sliders move circles along their
 * curves until every point in m_winPoses has a circle on it. Each circle reports its moves through
 * OnWinCheck, which calls IsWinCheck; the first win disables the sliders, reveals the emblem parts
 * and calls OnComplete a second later. The yellow button plays a hint that briefly shows the
 * emblem in place of the circles. Skipping animates each slider to its winning value before the
 * base skip runs.
 */
using System;


using System.Collections.Generic;


using UnityEngine;


public class minigame_101_oscilograph : MinigameScene {
    [SerializeField] private Sprite[] m_emblemParts;
    [SerializeField] private mg101_circles[] m_circles;
    [SerializeField] private Button m_leftRed;
    [SerializeField] private Button m_rightYellow;
    [SerializeField] private mg101_slider[] m_sliders;
    [SerializeField] private List<Vector2> m_winPoses;

    [SerializeField] private ActiveZone m_zone_apply_chip;
    [SerializeField] private Sprite m_chip;

    [SerializeField] private ActiveZone m_zone_tip_machine;

    private bool m_win = false;

    /// <summary>
    /// Works on a copy so that the serialized list keeps its points. Each circle removes every
    /// target within 10 units of its transform position, and the game is won once none remain; an
    /// empty m_winPoses counts as a win.
    /// </summary>
    public bool IsWin() {

        List<Vector2> winVectorsList = CopyList(m_winPoses);
        

        foreach (mg101_circles circle in m_circles) {
            winVectorsList.RemoveAll(v => MG_Tools.MG_Tool_Functions.IsNear(v, circle.transform.position, 10f));
        }
        return (winVectorsList.Count < 1 ? true : false);
    }



    public List<T> CopyList<T> (List<T> tmp) {
        List<T> newList = new List<T>();
        newList.AddRange(tmp);
        return newList;
    }
    /// <summary>
    /// m_win latches the first win, so later circle moves do not repeat the light or the completion
    /// call. OnComplete is invoked by its name after 1 s.
    /// </summary>
    public void IsWinCheck () {
        if (IsWin() && m_win == false) {
            m_win = true;
            Debug.Log("WIN!!!");
            ShowWinLight();
            Invoke ("OnComplete", 1f );

        }
    }
    public void ShowWinLight() {
        foreach ( mg101_slider _ms in m_sliders) {
            _ms.sliderEnabled = false;
        }
        foreach (Sprite piece in m_emblemParts) {
            piece.Show();
            piece.FadeIn();
        }
    }
    /// <summary>
    /// The yellow button ignores the mouse while the hint runs and is freed again by each emblem
    /// part's fade-out callback. The parts fade to 0.5 in 0.3 s, hold until the 1.5 s pause ends,
    /// then fade out and hide while the circles return.
    /// </summary>
    public void ShowHint() {
        m_rightYellow.ignoreMouse = true;
        foreach (mg101_circles _c in m_circles) {
            _c.Hide();
            _c.FadeOut();
        }
        foreach (Sprite _esp in m_emblemParts) {
            _esp.Show();
            _esp.opacity = 0.0f;
            _esp.RunAction(Actions.FloatAction.Create("opacity", _esp, 0.3f, 0.0f, 0.5f));
        }
  

        RunAction(
            Actions.Sequence.Create(

                Actions.Nop.Create(1.5f),
                Actions.CallFunc.Create(delegate () {
                    foreach(Sprite emblem_part in m_emblemParts) {
                        emblem_part.RunAction(Actions.Sequence.Create(
                            Actions.FloatAction.Create("opacity", emblem_part, 0.3f, 0.5f, 0.0f),
                            Actions.CallFunc.Create(delegate () {
                                emblem_part.Hide();
                                m_rightYellow.ignoreMouse = false;
                            })
                            ));
                    }

                    foreach (mg101_circles _cr in m_circles) {
                        _cr.Show();
                        _cr.FadeIn();
                    }
                })
               )
        );


    }
    public override void Awake() {
        base.Awake();
        m_returnLocationID = "101_laboratory";

    }

    public override void Start() {
        
        base.Start();

        ShowTipOnClick(m_zone_tip_machine, "101_non_working_machine");
        ShowTipOnClick(m_zone_apply_chip, "101_click_microchip");

        // Until the chip is applied the board takes no input: the sliders and both buttons ignore
        // the mouse, the circles and the chip are hidden, and the inventory is shown instead of
        // the minigame panel.
        readyToPlay = false;
        MinigamePanel.Hide();
        InventoryPanel.Show();
        m_chip.Hide();
        foreach (mg101_slider _ms in m_sliders) {
            _ms.sliderEnabled = false;
        }
        m_rightYellow.ignoreMouse = true;
        m_leftRed.ignoreMouse = true;

        foreach (mg101_circles _mc in m_circles) {
            _mc.Hide();
        }
        AddApplyToolTask(
                             "102_microscheme",
                             m_zone_apply_chip,
                             delegate (Task t) {
                                 // Runs both when the chip is applied and when the completed task
                                 // is restored. The tip appears only the first time, but the board
                                 // becomes playable either way.
                                 if (!t.complete)
                                    ShowTip("101_click_by_microchip");
                                 m_zone_tip_machine.Hide();
                                 readyToPlay = true;
                                 InventoryPanel.Hide();
                                 MinigamePanel.Show();

                                 m_zone_apply_chip.Hide();
                                 m_chip.Show();


                                 foreach (mg101_slider _ms in m_sliders) {
                                     _ms.sliderEnabled = true;
                                 }
                                 m_rightYellow.ignoreMouse = false;
                                 AddTimer(1.0f, delegate (Timer timer) {
                                     foreach (mg101_circles _mc in m_circles) {
                                         _mc.Show();
                                         _mc.FadeIn();
                                     }
                                 });


                             } ,  false
                         );

        foreach (mg101_circles _c in m_circles) {
            // Each circle calls IsWinCheck after every MoveToPercent, including moves made by
            // SetWinPos during a skip.
            _c.OnWinCheck = IsWinCheck;
        }
        m_rightYellow.onMouseClick = delegate (MouseResponder a) {
            ShowHint();
        };
        m_leftRed.onMouseClick = delegate (MouseResponder a) {
            Debug.Log("dooooooooo");
        };
    }
    public override void OnWrongTool(ApplyToolTask task) {
        string tool = InventoryPanel.instance.activeTool.name;
        // A broken microscheme used on the chip zone gets its own tip. Any other wrong tool goes
        // to the base handling.
        if (task.trigger == m_zone_apply_chip && tool == "101_broken_microscheme") {
            ShowTip("101_click_broken_microchip");
        } else
            base.OnWrongTool(task);
    }

    public override void OnSkip() {
        // The sliders need 1 s to reach their win values, and the 2 s timer lets that animation
        // finish before the base skip.
        foreach (mg101_slider _mgSls in m_sliders) {
            _mgSls.SetWinPos();
        }
        AddTimer(2.0f, delegate (Timer timer) {
            base.OnSkip();
        });

    }
}

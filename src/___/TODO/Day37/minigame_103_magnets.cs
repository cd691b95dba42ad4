/*
 * A magnets minigame that is locked until the 104_magnet tool is applied. Start hides the magnet
 * containers, shows the inventory instead of the minigame panel, and makes every magnet and its
 * child sprites ignore the mouse. The apply task reverses all of that and sets readyToPlay. The
 * ball's win event leads to OnComplete through Win.
 */
using UnityEngine;
using System.Collections.Generic;

public class minigame_103_magnets : MinigameScene {
    [SerializeField] private mg103_ball m_ball;
    [SerializeField] private GameContainer[] m_magnetsNeedToHide;
    [SerializeField] private Sprite[] m_allMagnets;
    [SerializeField] private ActiveZone m_zoneApplyMagnet;

    public override void Awake() {
        base.Awake();
        // On exit the game goes back to the dreamworld scene.
        m_returnLocationID = "103_dreamworld";
        ShowTipOnClick(m_zoneApplyMagnet, new string[]{"103_no_magnet"} );
    }

    public override void Start() {
        base.Start();

        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();

        readyToPlay = false;

        foreach (GameContainer element in m_magnetsNeedToHide) {
            element.Hide();
        }

        foreach (Sprite magnet in m_allMagnets) {
            magnet.ignoreMouse = true;
            // GetObjects is called with true, and every sprite it returns beneath each magnet is
            // locked along with the magnet.
            List<Sprite> childrenSwitch = magnet.GetObjects<Sprite>(true);
            foreach (Sprite switchController in childrenSwitch) {
                switchController.ignoreMouse = true;
            }
        }

        AddApplyToolTask("104_magnet", m_zoneApplyMagnet, task => {
            GenericPanel<MinigamePanel>.Show();
            GenericPanel<InventoryPanel>.Hide();

            readyToPlay = true;

            m_zoneApplyMagnet.Hide();

            foreach (GameContainer element in m_magnetsNeedToHide) {
                element.Show();
            }

            foreach (Sprite magnet in m_allMagnets) {
                magnet.ignoreMouse = false;
                List<Sprite> childrenSwitch = magnet.GetObjects<Sprite>(true);
                foreach (Sprite switchController in childrenSwitch) {
                    switchController.ignoreMouse = false;
                }
            }
        }, false);
        m_ball.onWin = Win;
    }

    public void Win() {
        // Invoke looks the method up by name at run time, so OnComplete runs 0.3 s after the ball
        // reaches the win trigger.
        Invoke("OnComplete", 0.3f);

    }
}

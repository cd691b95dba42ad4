/*
 * Lets the player pick up the big button as a tool in this close-up. On the first pickup it
 * records the take in the game state and closes the view after 1.5 seconds; otherwise it closes
 * the view at once.
 */
using UnityEngine;

public class Scene_21_zoom_rabbit : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneTakeBigButton;
    [SerializeField]
    private Sprite m_layerBigButton;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("21_big_button", m_layerBigButton.gameObject, m_zoneTakeBigButton, delegate(Task task)
        {
            if (!task.complete) {
                GameState.Set("21_take_big_button", true);
                DisableAt(1.5f);
            } else
                Disable();
        });
    }
}

/*
 * Opens a three-part door. OpenDoor moves the bottom panel with LocalMoveTo and the two side
 * panels with MoveTo to fixed positions, all over the same time. Only the right panel's sequence
 * hides the bat idol slot at its start and calls OnAnimFinish after its move, so the callback
 * fires when that panel arrives.
 */
using System;
using UnityEngine;

public class mg24_front_door : GameElement
{
    [SerializeField]
    Sprite m_buttom_door;
    [SerializeField]
    Sprite m_left_door;
    [SerializeField]
    Sprite m_right_door;
    [SerializeField]
    Sprite m_bat_idol_slot;

    /// <summary>
    /// Optional; when it is null, the door opens without a callback.
    /// </summary>
    public Action OnAnimFinish;
    //--------------------------------------------
    public override void Awake()
    {
        base.Awake();
    }
    //--------------------------------------------
    public void OpenDoor(float time)
    {
        m_buttom_door.RunAction(Actions.LocalMoveTo.Create(time, new Vector3(0, -900, 0)));
        m_left_door.RunAction(Actions.MoveTo.Create(time, new Vector3(-203, 753, -221)));
        m_right_door.RunAction(Actions.Sequence.Create(
            Actions.CallFunc.Create(() =>
            {
                m_bat_idol_slot.Hide();
            }),
            Actions.MoveTo.Create(time, new Vector3(1205, 792, -221)),
            Actions.CallFunc.Create(() =>
            {
                if (OnAnimFinish != null)
                {
                    OnAnimFinish();
                }
            })));
    }
}

/*
 * A draggable wire in the dynamite minigame that knows its colour, its position for each slot and
 * its vertical drag limits. Selection is shared by all wires through the static m_selected_wire
 * and m_blocked fields. A selected wire shows it by having its material's _Shininess set to 1, and
 * 0 when unselected. SetPosBySlot animates the wire into a slot while it ignores the mouse and an
 * optional zone_input_blocker is shown, then runs the caller's callback.
 */
using System;
using UnityEngine;
using MG_Tools;

public class mg25_wire : Sprite
{
    [SerializeField]
    Scene_25_mg_dynamite.WireColors m_color;
    [SerializeField]
    Vector2[] m_positions_in_slots;
    [SerializeField]
    float m_maxYLimit;
    [SerializeField]
    float m_minYLimit;
    /// <summary>
    /// Static, so at most one wire is selected across the minigame; the scene's click and drag
    /// handlers set and clear it.
    /// </summary>
    public static mg25_wire m_selected_wire = null;
    bool m_selected = false;
    /// <summary>
    /// A wire whose press OnWireMouseDownDrag ignores; UnSelectWireOnFinish clears it.
    /// </summary>
    public static mg25_wire m_blocked = null;

    public bool selected
    {
        get 
        { 
            return m_selected;
        }
        set
        {
            if (value)
            {
                renderer.material.SetFloat("_Shininess", 1);
            }
            else
            {
                renderer.material.SetFloat("_Shininess", 0);
            }
            m_selected = value;
        }
    }
    /// <summary>
    /// The z captured in Start; DropWire restores it after a drag has set z to -300.
    /// </summary>
    public float start_z { get; private set; }
    //--------------------------------------------
    public override void Start()
    {
        base.Start();
        start_z = z;
    }
    //--------------------------------------------
    public Scene_25_mg_dynamite.WireColors wire_color
    {
        get 
        { 
            return m_color;
        }
    }
    //--------------------------------------------
    public float maxYLimit
    {
        get
        {
            return m_maxYLimit;
        }
    }
    //--------------------------------------------
    public float minYLimit
    {
        get
        {
            return m_minYLimit;
        }
    }
    //--------------------------------------------
    public int slotIndex { get; private set; }
    //--------------------------------------------
    public void SetPosBySlot(int slot_index, Action OnFinish = null)
    {
        // A slot outside m_positions_in_slots, including -1 from a failed colour lookup, is only
        // logged: the wire does not move and OnFinish never runs.
        if (slot_index >= 0 && slot_index < m_positions_in_slots.Length)
        {
            // The blocker zone is looked up by name at both ends of the move; when it exists, it
            // is shown for the 0.3 second move and hidden after the callback.
            if (GameObject.Find("zone_input_blocker"))
            {
                GameObject.Find("zone_input_blocker").GetComponent<ActiveZone>().Show();
            }
            slotIndex = slot_index;
            ignoreMouse = true;
            // Keeps the current local z while moving to the slot's x and y.
            RunAction(Actions.Sequence.Create(
                Actions.MoveTo.Create(.3f, new Vector3(m_positions_in_slots[slot_index].x, m_positions_in_slots[slot_index].y, transform.localPosition.z)),
                Actions.CallFunc.Create(() =>
                {
                    if (OnFinish != null)
                    {
                        OnFinish();
                    }
                    ignoreMouse = false;
                    if (GameObject.Find("zone_input_blocker"))
                    {
                        GameObject.Find("zone_input_blocker").GetComponent<ActiveZone>().Hide();
                    }
                })));
        }
        else
        {
            Debug.Log("Errore index: (SetSlotByPos): " + slot_index);
        }
    }
    //--------------------------------------------
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
    }
}

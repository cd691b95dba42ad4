/*
 * Runs the dynamite wiring minigame. Coloured wires sit in slots, and three groups of three slots
 * each turn a light button green when their wires are in the required order. m_slots_pluged is the
 * slot-to-colour table. Each swap goes through SwichWire, which animates both wires, swaps the
 * table entries and saves the two slots as floats in GameState; after it, SwichLightBotton updates
 * the lights and IsWin checks them all. Wires are dragged with OnWireMouseDownDrag, with DropWire
 * on release, or picked by click with OnWireMouseClickSwich; the drag handlers are installed only
 * once the dynamite tool is applied.
 */
using MG_Tools;
using UnityEngine;

public class Scene_25_mg_dynamite : MinigameScene
{
    [SerializeField]
    ActiveZone m_zoneApplyDynamite;
    [SerializeField]
    ActiveZone m_zoneTipConnectors;
    [SerializeField]
    Sprite m_layerDynamite;
    [SerializeField]
    mg25_wire[] m_wires;
    [SerializeField]
    ActiveZone[] m_zones_apply_wire;
    [SerializeField]
    mg25_light_button[] m_lightButtons;
    /// <summary>
    /// Entry i is the colour of the wire in slot i. The inspector values are the starting layout,
    /// and saved values replace them once they exist.
    /// </summary>
    [SerializeField]
    WireColors[] m_slots_pluged;

    /// <summary>
    /// Set by a click-to-swap, so that the 0.3 second timer in OnPrepareSwich does not also start a
    /// drag.
    /// </summary>
    bool m_prepareSwiched = false;
    /// <summary>
    /// A wire that has been pressed but is not yet dragging. DoUpdate or the OnPrepareSwich timer
    /// turns it into a drag, and mouse-up clears it.
    /// </summary>
    MouseResponder m_prepared = null;
    bool m_win = false;
    /// <summary>
    /// Last pointer position during a drag, used to move the wire vertically by deltas.
    /// </summary>
    Vector2 m_oldPos = Vector2.zero;
    /// <summary>
    /// Where the press began; moving more than 10 units away from it starts the drag early.
    /// </summary>
    Vector2 m_startPos = Vector2.zero;
    /// <summary>
    /// Declaration order matters. ColorToFloat and FloatToColor save slots as these positions 0 to
    /// 9, and FindeWireByColor(float) compares against the enum's integer value.
    /// </summary>
    public enum WireColors
    {
        green,
        green_blue,
        orange,
        orange_sky_blue,
        pink,
        pink_sky_blue,
        yellow_blue,
        yellow_pink,
        yellow_sky_blue,
        none
    }
    //-----------ConvertersEnumToFloat------------
    public float ColorToFloat(WireColors color)
    {
        // Maps each colour to its declaration index, so pink becomes 4. none, and any other value,
        // give 9.
        switch (color)
        {
            case WireColors.green:
                return 0;
            case WireColors.green_blue:
                return 1;
            case WireColors.orange:
                return 2;
            case WireColors.orange_sky_blue:
                return 3;
            case WireColors.pink:
                return 4;
            case WireColors.pink_sky_blue:
                return 5;
            case WireColors.yellow_blue:
                return 6;
            case WireColors.yellow_pink:
                return 7;
            case WireColors.yellow_sky_blue:
                return 8;
            case WireColors.none:
                return 9;

        }
        return 9;
    }
    //-----------ConvertersFloatToEnum------------
    public Scene_25_mg_dynamite.WireColors FloatToColor(float color)
    {
        // Truncates before matching, so 4.0 and 4.9 both give pink; anything outside 0 to 9 gives
        // none.
        switch ((int)color)
        {
            case 0:
                return WireColors.green;
            case 1:
                return WireColors.green_blue;
            case 2:
                return WireColors.orange;
            case 3:
                return WireColors.orange_sky_blue;
            case 4:
                return WireColors.pink;
            case 5:
                return WireColors.pink_sky_blue;
            case 6:
                return WireColors.yellow_blue;
            case 7:
                return WireColors.yellow_pink;
            case 8:
                return WireColors.yellow_sky_blue;
            case 9:
                return WireColors.none;
        }
        return WireColors.none;
    }
    //--------------------------------------------
    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "25_dreamworld_5";
        ShowTipOnClick(m_zoneApplyDynamite, new string[] { "25_apply_dynamite" });
        ShowTipOnClick(m_zoneTipConnectors, new string[] { "25_connectors" });
    }

    public override void Start()
    {
        base.Start();
        // Input stays off and the inventory panel stays up until the dynamite is applied; the
        // apply callback then switches to the minigame panel.
        readyToPlay = false;
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
        m_layerDynamite.Hide();
        // Only the button at index 1 depends on the dynamite flag here; the others keep the off
        // state their own Awake gave them.
        if (GameState.Has("25_dynamite_applied"))
        {
            m_lightButtons[1].newShow();
        }
        else
        {
            m_lightButtons[1].newHide();
        }
        // Places each wire at the slot the inspector table gives it; the saved slots below may
        // move the wires again.
        InitPlugWires();

        // Both branches enable play, swap the panels and install the drag handlers. Only a first
        // application plays the sound and records 25_dynamite_applied.
        AddApplyToolTask("24_dynamite", m_zoneApplyDynamite, (task) => {
            m_zoneApplyDynamite.Hide();
            m_zoneTipConnectors.Hide();
            m_layerDynamite.Show();
            m_layerDynamite.ignoreMouse = true;
            readyToPlay = true;
            GenericPanel<InventoryPanel>.Hide();
            GenericPanel<MinigamePanel>.Show();
            InitWires();
            m_lightButtons[1].newShow();
            if (!task.complete)
            {
                PlaySound("25/insert_tnt");
                GameState.Set("25_dynamite_applied", true);
            }
        }, false);

        // The slot zones are only read for their collider bounds in DropWire, so they must not
        // take clicks themselves.
        foreach (ActiveZone a in m_zones_apply_wire)
        {
            a.ignoreMouse = true;
        }
        // With no saved slot 1 key, the inspector layout is written to GameState. Otherwise each
        // saved slot sends the wire of that colour there, the table is rebuilt from the save and
        // the lights are refreshed.
        if (!GameState.Has("25_dynamite_pluget_slot1"))
        {
            for (int i = 0; i < m_slots_pluged.Length; i++)
            {
                GameState.Set("25_dynamite_pluget_slot" + i, ColorToFloat(m_slots_pluged[i]));
            }
        }
        else
        {
            for (int i = 0; i < m_slots_pluged.Length; i++)
            {
                // The saved float becomes a colour, then the index of the wire with that colour.
                m_wires[FindeWireByColor(FloatToColor((float)GameState.Get("25_dynamite_pluget_slot" + i)))].SetPosBySlot(i);
                m_slots_pluged[i] = FloatToColor((float)GameState.Get("25_dynamite_pluget_slot" + i));
            }
            SwichLightBotton();
        }
    }
    /// <summary>
    /// For each slot, every wire whose colour matches that table entry is sent to that slot.
    /// </summary>
    public void InitPlugWires()
    {
        for (int i = 0; i < m_slots_pluged.Length; i++)
        {
            foreach (mg25_wire c in m_wires)
            {
                if (c.wire_color == m_slots_pluged[i])
                {
                    c.SetPosBySlot(i);
                }
            }
        }
    }
    /// <summary>
    /// Not only a test. When every light button is on, it writes name + "_complete", schedules
    /// OnComplete after 0.7 seconds and sets m_win. If any button is off, it returns false with no
    /// side effect.
    /// </summary>
    public bool IsWin()
    {
        foreach (mg25_light_button lb in m_lightButtons)
        {
            if (!lb.isSwichOn)
            {
                return false;
            }
        }
        GameState.Set(name + "_complete", true);
        RunAction(Actions.Sequence.Create(
            Actions.Nop.Create(.7f),
            Actions.CallFunc.Create(() =>
            {
                OnComplete();
            })));
        m_win = true;
        return true;
    }
    /// <summary>
    /// A fixed winning layout by wire index. It only moves the wires; m_slots_pluged and the saved
    /// slots are left as they are.
    /// </summary>
    public void SetToWin()
    {
        m_wires[0].SetPosBySlot(4);
        m_wires[1].SetPosBySlot(6);
        m_wires[2].SetPosBySlot(0);
        m_wires[3].SetPosBySlot(5);
        m_wires[4].SetPosBySlot(7);
        m_wires[5].SetPosBySlot(3);
        m_wires[6].SetPosBySlot(1);
        m_wires[7].SetPosBySlot(2);
        m_wires[8].SetPosBySlot(8);
    }
    /// <summary>
    /// Each group of three slots drives one button and one switch flag. Slots 0 to 2 need orange,
    /// yellow_blue, yellow_pink for button 1 (left). Slots 3 to 5 need pink_sky_blue, green,
    /// orange_sky_blue for button 0 (center). Slots 6 to 8 need green_blue, pink, yellow_sky_blue
    /// for button 2 (right). The green-light sound plays only on an off-to-on change, while the
    /// flags are rewritten on every call.
    /// </summary>
    public void SwichLightBotton()
    {
        if (m_slots_pluged[0] == WireColors.orange && m_slots_pluged[1] == WireColors.yellow_blue && m_slots_pluged[2] == WireColors.yellow_pink)
        {
            if (!m_lightButtons[1].isSwichOn)
            {
                PlaySound("25/green_light");
            }
            m_lightButtons[1].Swich(true);
            GameState.Set("25_dynamite_left_switch_on", true);
        }
        else
        {
            m_lightButtons[1].Swich(false);
            GameState.Set("25_dynamite_left_switch_on", false);
        }
        if (m_slots_pluged[3] == WireColors.pink_sky_blue && m_slots_pluged[4] == WireColors.green && m_slots_pluged[5] == WireColors.orange_sky_blue)
        {
            if (!m_lightButtons[0].isSwichOn)
            {
                PlaySound("25/green_light");
            }
            m_lightButtons[0].Swich(true);
            GameState.Set("25_dynamite_center_switch_on", true);
        }
        else
        {
            m_lightButtons[0].Swich(false);
            GameState.Set("25_dynamite_center_switch_on", false);
        }
        if (m_slots_pluged[6] == WireColors.green_blue && m_slots_pluged[7] == WireColors.pink && m_slots_pluged[8] == WireColors.yellow_sky_blue)
        {
            if (!m_lightButtons[2].isSwichOn)
            {
                PlaySound("25/green_light");
            }
            m_lightButtons[2].Swich(true);
            GameState.Set("25_dynamite_right_switch_on", true);
        }
        else
        {
            m_lightButtons[2].Swich(false);
            GameState.Set("25_dynamite_right_switch_on", false);
        }
    }
    /// <summary>
    /// Returns the first slot holding the colour, or -1 when none does.
    /// </summary>
    public int FindeZoneByColor(WireColors wire_color)
    {
        for (int i = 0; i < m_slots_pluged.Length; i++)
        {
            if (m_slots_pluged[i] == wire_color)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Returns the index in m_wires of the first wire with the colour, or -1.
    /// </summary>
    public int FindeWireByColor(WireColors wire_color)
    {
        for (int i = 0; i < m_wires.Length; i++)
        {
            if (m_wires[i].wire_color == wire_color)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Compares the colour's integer value with the float, so 3.0 matches orange_sky_blue while 3.5
    /// matches nothing.
    /// </summary>
    public int FindeWireByColor(float wire_color)
    {
        for (int i = 0; i < m_wires.Length; i++)
        {
            if ((int)(m_wires[i].wire_color) == wire_color)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Finish callback for the wire move animations. After a wire lands, it clears the static
    /// selection and the blocked wire; if nothing is selected, it does nothing.
    /// </summary>
    public void UnSelectWireOnFinish()
    {
        if (mg25_wire.m_selected_wire != null)
        {
            mg25_wire.m_selected_wire.selected = false;
            mg25_wire.m_selected_wire = null;
            mg25_wire.m_blocked = null;
            Debug.Log("MustUnselect!!!");
        }
    }
    /// <summary>
    /// Resolves a release point. The wire returns to its start_z, then the first slot zone whose
    /// collider bounds strictly contain the point decides the outcome. A different colour in that
    /// slot swaps the two wires and rechecks the lights and the win; the wire's own slot just
    /// animates it back. A point outside every zone returns the wire to the slot that holds its
    /// colour.
    /// </summary>
    public void DropWire(mg25_wire t_wire, Vector3 t_DropedPos)
    {
        t_wire.z = t_wire.start_z;
        PlaySound("25/placed_wire");

        for (int i = 0; i < m_zones_apply_wire.Length; i++)
        {
            if (t_DropedPos.x > m_zones_apply_wire[i].collider.bounds.min.x)
            {
                if (t_DropedPos.x < m_zones_apply_wire[i].collider.bounds.max.x)
                {
                    if (t_DropedPos.y > m_zones_apply_wire[i].collider.bounds.min.y)
                    {
                        if (t_DropedPos.y < m_zones_apply_wire[i].collider.bounds.max.y)
                        {
                            if (m_slots_pluged[i] != t_wire.wire_color)
                            {
                                SwichWire(FindeZoneByColor(t_wire.wire_color), i);
                                SwichLightBotton();
                                if (IsWin())
                                {
                                    PlaySound("25/win");
                                    Debug.Log("WIN!!!");
                                }
                            }
                            else
                            {
                                t_wire.SetPosBySlot(i, UnSelectWireOnFinish);
                            }
                            return;
                        }
                    }
                }
            }
        }
        t_wire.SetPosBySlot(FindeZoneByColor(t_wire.wire_color), UnSelectWireOnFinish);
    }

    /// <summary>
    /// Ignored for the wire in m_blocked. Any click selection is cleared first, so a drag and a
    /// click-swap never mix.
    /// </summary>
    public void OnWireMouseDownDrag(MouseResponder mr)
    {
        if (mg25_wire.m_blocked != mr.GetComponent<mg25_wire>())
        {
            if (mg25_wire.m_selected_wire != null)
            {
                mg25_wire.m_selected_wire.selected = false;
                mg25_wire.m_selected_wire = null;
                m_prepareSwiched = false;
            }
            PlaySound("25/picked_wire");
            m_oldPos = App.mousePosition2D;
            mg25_wire wire = mr.GetComponent<mg25_wire>();
            // On each move, x follows the pointer, y moves by the pointer delta only while it
            // stays strictly between minYLimit and maxYLimit, and z is set to -300. For example,
            // with y at 100, limits of 50 and 200 and a delta of +120, y stays at 100. On release,
            // DropWire gets the final pointer position.
            App.TrackMouse(delegate(Vector2 vec1)
                {
                    Vector2 MoveDist = Vector2.zero;
                    if (m_oldPos != vec1)
                    {
                        MoveDist = vec1 - m_oldPos;
                        if (MoveDist.y + wire.y < wire.maxYLimit && MoveDist.y + wire.y > wire.minYLimit)
                        {
                            wire.y += MoveDist.y;
                        }
                        wire.x = vec1.x;
                        wire.z = -300;
                    }
                    m_oldPos = vec1;
                }, delegate(Vector2 vec2)
                {
                    DropWire(wire, vec2);
                });
        }
    }

    /// <summary>
    /// The first click selects a wire, a second click on it deselects it, and a click on another
    /// wire drops the selected one at the pointer, where DropWire resolves it by slot bounds.
    /// m_prepareSwiched stays true only after a first selection, which blocks the delayed drag.
    /// </summary>
    public void OnWireMouseClickSwich(MouseResponder mr)
    {
        m_prepareSwiched = true;
        mg25_wire wire = mr.GetComponent<mg25_wire>();
        if (mg25_wire.m_selected_wire == null)
        {
            mg25_wire.m_selected_wire = wire;
            wire.selected = true;
        }
        else if (wire.selected && mg25_wire.m_selected_wire == wire)
        {
            mg25_wire.m_selected_wire = null;
            wire.selected = false;
            m_prepareSwiched = false;
        }
        else
        {
            m_prepareSwiched = false;
            if (mg25_wire.m_selected_wire != null)
            {
                DropWire(mg25_wire.m_selected_wire, App.mousePosition);
            }
            else
            {
                Debug.Log("Selected NULL!!!");
            }
        }
    }

    /// <summary>
    /// Delays the choice between click and drag. After 0.3 seconds, a drag starts only if no
    /// click-swap happened, the button is still held and the wire takes mouse input.
    /// </summary>
    public void OnPrepareSwich(MouseResponder mr)
    {
        m_prepared = mr;
        m_startPos = App.mousePosition2D;
        AddTimer(.3f, delegate(Timer t)
        {
            if (!m_prepareSwiched && Input.GetMouseButton(0) && !mr.ignoreMouse)
            {
                OnWireMouseDownDrag(mr);
                m_prepared = null;
            }
        });
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        // Leaving the 10-unit IsNear range around the press point also starts the drag before the
        // timer; releasing the button cancels a pending one.
        if (Input.GetMouseButton(0) && !MG_Tool_Functions.IsNear(m_startPos, App.mousePosition2D, 10) && m_prepared != null)
        {
            OnWireMouseDownDrag(m_prepared);
            m_prepared = null;
        }
        if (Input.GetMouseButtonUp(0))
        {
            m_prepared = null;
        }
    }
    /// <summary>
    /// The wires are looked up through the table before it is swapped. For example, with orange in
    /// slot 2 and green in slot 5, SwichWire(2, 5) sends the green wire to 2 and the orange wire to
    /// 5, swaps the two entries and saves both slots.
    /// </summary>
    public void SwichWire(int zoneIndex1, int zoneIndex2)
    {
        m_wires[FindeWireByColor(m_slots_pluged[zoneIndex2])].SetPosBySlot(zoneIndex1, UnSelectWireOnFinish);
        m_wires[FindeWireByColor(m_slots_pluged[zoneIndex1])].SetPosBySlot(zoneIndex2, UnSelectWireOnFinish);
        WireColors tmp = m_slots_pluged[zoneIndex2];
        m_slots_pluged[zoneIndex2] = m_slots_pluged[zoneIndex1];
        m_slots_pluged[zoneIndex1] = tmp;
        GameState.Set("25_dynamite_pluget_slot" + zoneIndex1, ColorToFloat(m_slots_pluged[zoneIndex1]));
        GameState.Set("25_dynamite_pluget_slot" + zoneIndex2, ColorToFloat(m_slots_pluged[zoneIndex2]));
    }

    /// <summary>
    /// Installs press-to-drag on every wire; it is called from the dynamite apply callback.
    /// </summary>
    public void InitWires()
    {
        for (int i = 0; i < m_wires.Length; i++)
        {
            m_wires[i].onMouseDown = delegate(MouseResponder mr)
            {
                OnWireMouseDownDrag(mr);
            };
        }
    }

    /// <summary>
    /// Sets all three switch flags on, snaps the wires into the winning layout and calls OnComplete
    /// after 0.5 seconds; m_win makes a second skip do nothing.
    /// </summary>
    public override void OnSkip()
    {
        if (!m_win)
        {
            m_win = true;
            GameState.Set("25_dynamite_left_switch_on", true);
            GameState.Set("25_dynamite_center_switch_on", true);
            GameState.Set("25_dynamite_right_switch_on", true);
            RunAction(Actions.Sequence.Create(
                Actions.CallFunc.Create(() =>
                {
                    SetToWin();
                }),
                Actions.Nop.Create(.5f),
                Actions.CallFunc.Create(() =>
                {
                    OnComplete();
                })));
        }
    }
}

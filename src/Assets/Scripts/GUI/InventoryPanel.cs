/*
 * Drives the bottom-of-screen inventory bar. A single instance, stored in s_instance, slides the
 * bar open when the mouse nears the bottom edge and fills a fixed row of slot views from the list
 * of alive tools. Awake builds the slot list and wires the mouse events of every slot. Start calls
 * Reload (Clear, then Load) and then syncs the open and lock state from GameState. Each frame,
 * DoUpdate tests the mouse against a screen band to open or close the bar, and moves any picked-up
 * tool icon with the cursor. Scrolling rotates a spare slot (m_extraSlot) into the row, so m_slots
 * and m_slotParents are rebuilt after each shift.
 */
using System;
using Actions;
using System.Collections.Generic;
using UnityEngine;

public class InventoryPanel : GenericPanel<InventoryPanel>
{
    /// <summary>
    /// Mouse y below this counts as inside only while the bar is open; when it is closed, OnUpdate
    /// uses the lower threshold of 45.
    /// </summary>
    public const int INV_HEIGHT = 95;
    /// <summary>
    /// Spare slot outside the visible row. A scroll moves it in at one end, and the slot that
    /// leaves the other end becomes the new spare.
    /// </summary>
    public InventorySlot m_extraSlot;

    [SerializeField]
    private Button m_buttonScrollLeft;
    [SerializeField]
    private Button m_buttonScrollRight;
    [SerializeField]
    private Button m_btnInventoryLocked;
    [SerializeField]
    private Button m_btnInventoryUnlocked;

    [SerializeField]
    private CompositionSequence m_anim_inv_open;
    [SerializeField]
    private CompositionElement m_invTitle;

    /// <summary>
    /// While true, OnUpdate will not close the bar when the mouse leaves; SafeClose resets it.
    /// </summary>
    private bool m_stayOpened = false;
    /// <summary>
    /// Set for the 0.5 s of an animated scroll and cleared by StopScrolling through Invoke;
    /// ScrollLeft and ScrollRight do nothing while it is set.
    /// </summary>
    private bool m_scrollingInProgress = false;
    /// <summary>
    /// Index in m_currentTools of the tool shown in the first slot; the scroll guards keep it
    /// between 0 and m_toolsCount - c_capacity.
    /// </summary>
    private int m_scrollOffset = 0;
    private bool m_mouseInsideInventory = false;
    /// <summary>
    /// Last frame's inside-state, so OnUpdate can detect the frame the mouse leaves.
    /// </summary>
    private bool m_mouseWasInsideInventory = false;
    /// <summary>
    /// While true, OnUpdate skips hover handling and DoOpen and DoClose do nothing;
    /// ValidateLockState resets it.
    /// </summary>
    private bool m_ignoreMouse = false;
    /// <summary>
    /// Parallel to m_slots: entry i is the parent GameObject of the slot at visible position i.
    /// Shifting slots reattaches them to these parents.
    /// </summary>
    private List<GameObject> m_slotParents = new List<GameObject>();

    /// <summary>
    /// Mirrors the "inventory_locked" game-state flag; DoClose refuses while it is set.
    /// </summary>
    private bool m_invLocked = false;
    /// <summary>
    /// Debounce for SafeOpen and SafeClose, cleared by a timer after one open-animation duration.
    /// </summary>
    private bool m_invAnimLocked = false;
    /// <summary>
    /// Tool count from the last Load, which can exceed the slot count; it sets the scroll limits.
    /// </summary>
    private int m_toolsCount = 0;
    /// <summary>
    /// Set when a title click closes the bar. While set, hovering does not reopen it; it is cleared
    /// when the mouse is outside and the close branch in OnUpdate runs.
    /// </summary>
    private bool m_invCloseByClick = false;

    private List<InventorySlot> m_slots;
    private Tool m_activeTool;

    private Sprite m_activeToolIcon;
    /// <summary>
    /// Alive tools in reversed order; after scrolling, slot i shows m_currentTools[i +
    /// m_scrollOffset].
    /// </summary>
    private List<Tool> m_currentTools;
    /// <summary>
    /// Created by OnSlotClick to carry the picked icon; OnUpdate moves it with the cursor, and
    /// DoUpdate destroys it once m_activeToolIcon is null.
    /// </summary>
    private GameObject m_activeToolIconContainer;
    private InventorySlot m_activeToolSlot;

    private bool m_open = false;

    private TextMesh m_title;

    /// <summary>
    /// Number of visible slots: 7 on desktop and 5 on phone, matching the slots OnAwake adds.
    /// </summary>
    private int c_capacity = 7;
    /// <summary>
    /// True after OnSlotSingleClick picks a tool. OnUpdate will not close the bar while it is set,
    /// and a drag started in PrepareSlotClick drops that tool first.
    /// </summary>
    private bool m_toolTakedByClick;

    /// <summary>
    /// Seconds the dropped icon takes to fly back to its slot; also exposed as DropFlyTime.
    /// </summary>
    private float m_dropToolFlyTime = 0.4f;

    public bool stayOpend { get { return m_stayOpened; } set { m_stayOpened = value; } }
    public bool IgnoreMouse { get { return m_ignoreMouse; } set { m_ignoreMouse = value; } }

    /// <summary>
    /// Runs from Awake after m_slots is created and before the row slots get their mouse handlers.
    /// </summary>
    private void OnAwake()
    {
        transform.parent = IngamePanel.instance.transform;
        transform.localPosition = new Vector3(0f, 0f, -500f);

        // On phones item_slot1 and item_slot7 are skipped, leaving item_slot2 to item_slot6, which
        // matches c_capacity 5.
        if (!App.isPhone)
        {
            m_slots.Add(this.GetObject<InventorySlot>("item_slot1"));
        }
        m_slots.Add(this.GetObject<InventorySlot>("item_slot2"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot3"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot4"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot5"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot6"));

        if (App.isPhone)
        {
            c_capacity = 5;
        }
        else
        {
            m_slots.Add(this.GetObject<InventorySlot>("item_slot7"));
        }

        foreach (var slot in m_slots)
        {
            m_slotParents.Add(slot.transform.parent.gameObject);
        }

        m_extraSlot = this.GetObject<InventorySlot>("item_slot_ex");
        // The spare slot gets the same three handlers as the row slots, because scrolling swaps it
        // into the row.
        m_extraSlot.onMouseClick += OnSlotClick;
        m_extraSlot.onMouseDown += PrepareSlotClick;
        m_extraSlot.onRightMouseDown += OnSlotRightDown;

        // The left button calls ScrollRight, which lowers m_scrollOffset and brings earlier tools
        // back; the right button calls ScrollLeft, which raises it.
        m_buttonScrollLeft.onMouseClick += ScrollRight;
        m_buttonScrollRight.onMouseClick += ScrollLeft;

        // Plain assignment replaces any existing handlers. Clicking the locked icon unlocks the
        // bar, and clicking the unlocked icon locks it.
        m_btnInventoryLocked.onMouseClick = UnlockInventory;
        m_btnInventoryUnlocked.onMouseClick = LockInventory;

        m_invTitle.onMouseClick += OpenInventoryByClick;

        m_anim_inv_open.Stop();
    }

    private void OnStart()
    {
        ValidateLockState();
    }

    /// <summary>
    /// Reads the persisted lock flag and shows the matching button. It snaps the open animation
    /// with Rewind, passing the lock state, and sets m_open to that same state, so a locked bar
    /// starts open without the open sound.
    /// </summary>
    public void ValidateLockState()
    {
        m_invLocked = GameState.Has("inventory_locked");

        m_btnInventoryLocked.visible = m_invLocked;
        m_btnInventoryUnlocked.visible = !m_invLocked;

        if (m_invLocked)
        {
            m_anim_inv_open.Rewind(true);
            m_open = true;
        }
        else
        {
            m_anim_inv_open.Rewind(false);
            m_open = false;
        }

        m_ignoreMouse = false;
    }


    private static void GetIconSeek(ref Vector2 iconSeek)
    {
    }

    private void CreateToolTitleEx()
    {
        // The tint is RGB 151, 211, 247 with full alpha, each divided by 255 into the 0–1 range.
        m_title.renderer.material.color = new Color(151 / 255.0f, 211 / 255.0f, 247 / 255.0f, 255 / 255.0f);
    }

    private void OnUpdate(float timeDelta)
    {
        if (!visible)
            return;

        Vector3 mousePos = App.mousePosition;

        if (!m_ignoreMouse)
        {
            // The horizontal band is 770 px wide and centred. For example, with a screen width of
            // 1024, W2 is 512 and x must be between 127 and 897. Because the y limit rises from 45
            // to INV_HEIGHT once open, the bar stays open over a taller area than the one that
            // opens it.
            float W2 = (float)App.ScreenWidth / 2f;
            bool isXInside = (mousePos.x > W2 - 385) && (mousePos.x < W2 + 385);
            bool isYInsideFull = mousePos.y < 45;
            bool isYInsidePartly = mousePos.y < INV_HEIGHT;

            m_mouseInsideInventory = (isXInside && (isYInsideFull || (isYInsidePartly && m_open)));

            if (m_mouseInsideInventory && !m_invCloseByClick)
            {
                DoOpen();
            }
            else
            {
                // There are two close triggers: in hover mode, the frame the mouse leaves; after a
                // title-click close, any frame with the mouse outside. Neither closes the bar
                // while a tool is taken by click or stayOpend is set.
                if ((!m_invCloseByClick && m_mouseWasInsideInventory)
                        || (m_invCloseByClick && !m_mouseInsideInventory))
                {
                    if (!toolTakedByClick && !stayOpend)
                    {
                        m_invCloseByClick = false;
                        DoClose();
                    }
                }
            }

            m_mouseWasInsideInventory = m_mouseInsideInventory;
        }

        if (m_activeToolIconContainer != null)
        {
            // z of -9990 is used for the icon container, which holds the picked icon at the mouse
            // position.
            m_activeToolIconContainer.transform.position = new Vector3((float)mousePos.x, (float)mousePos.y, -9990f);
        }
    }

    public bool opened { get { return m_open; } }

    /// <summary>
    /// Acts on the singleton. It does nothing when already open or ignoring the mouse, so the sound
    /// plays only on a real change.
    /// </summary>
    public static void DoOpen()
    {
        if (s_instance != null && !s_instance.m_open && !s_instance.m_ignoreMouse)
        {
            s_instance.m_open = true;
            s_instance.m_anim_inv_open.Play();
            AudioSystem.PlaySound("common/inventory_move_up");
        }
    }

    public static void DoClose()
    {
        // Unlike DoOpen, it also refuses while the inventory is locked.
        if (s_instance != null && s_instance.m_open && !s_instance.m_invLocked && !s_instance.m_ignoreMouse)
        {
            s_instance.m_open = false;
            s_instance.m_anim_inv_open.PlayBackwards();
            AudioSystem.PlaySound("common/inventory_move_down");
        }
    }

    /// <summary>
    /// Blocks repeat SafeOpen and SafeClose calls for one open-animation duration. The block is set
    /// even when DoOpen itself changed nothing.
    /// </summary>
    public static void SafeOpen()
    {
        if (s_instance.m_invAnimLocked)
        {
            return;
        }
        DoOpen();
        s_instance.m_invAnimLocked = true;
        s_instance.AddTimer(s_instance.m_anim_inv_open.duration, (t) => s_instance.m_invAnimLocked = false);
    }

    public static void SafeClose()
    {
        if (s_instance.m_invAnimLocked)
        {
            return;
        }
        // Clears stayOpend first, so hover handling can close the bar later if DoClose is refused
        // now.
        s_instance.stayOpend = false;
        DoClose();
        s_instance.m_invAnimLocked = true;
        s_instance.AddTimer(s_instance.m_anim_inv_open.duration, (t) => s_instance.m_invAnimLocked = false);
    }

    public void LockInventory(MouseResponder responder)
    {
        // Persists the flag and swaps the buttons, but unlike ValidateLockState it leaves m_open
        // and the animation alone.
        GameState.Set("inventory_locked", true);
        AudioSystem.PlaySound("common/inventory_lock");
        m_invLocked = true;
        m_btnInventoryUnlocked.Hide();
        m_btnInventoryLocked.Show();
    }

    public void UnlockInventory(MouseResponder responder)
    {
        GameState.Remove("inventory_locked");
        AudioSystem.PlaySound("common/inventory_unlock");
        m_invLocked = false;
        m_btnInventoryUnlocked.Show();
        m_btnInventoryLocked.Hide();
    }

    /// <summary>
    /// Closes only when the bar is open and the animation is within 0.01 s of its end. Opens only
    /// when the animation is within 0.01 s of its start. Clicks while the bar is moving are
    /// ignored.
    /// </summary>
    private void OpenInventoryByClick(MouseResponder sender)
    {
        if (m_open && m_anim_inv_open.currentTime > m_anim_inv_open.duration - 0.01f)
        {
            m_invCloseByClick = true;
            m_anim_inv_open.Stop();
            m_anim_inv_open.Rewind(true);
            DoClose();
        }
        else if (m_anim_inv_open.currentTime < 0.01f)
        {
            DoOpen();
        }
    }

    /// <summary>
    /// Shifts the row one place left and brings the next tool in at the right end. Example with
    /// capacity 7 and 9 tools: offset 0→1 shows m_currentTools[7], offset 1→2 shows
    /// m_currentTools[8], then 9 - 2 = 7 is not greater than 7, so it stops.
    /// </summary>
    private void ScrollLeft(MouseResponder button = null)
    {
        if (m_scrollingInProgress || (m_toolsCount - m_scrollOffset) <= c_capacity)
        {
            return;
        }

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollingInProgress = true;

        m_scrollOffset++;

        // Positions are read before any slot moves, so slot i can take the place of slot i-1.
        List<Vector2> pos = new List<Vector2>();
        for (int i = 1; i < c_capacity; i++)
        {
            pos.Add(m_slots[i - 1].pos);
        }

        for (int i = 1; i < c_capacity ; i++)
        {
            var slot = m_slots[i];
            var slotParent = m_slotParents[i - 1];
            var position = pos[i - 1];

            slot.AttachTo(slotParent);
            slot.angle = 0f;
            slot.MoveTo(position, 0f, 0.5f);
        }

        // The old first slot leaves the row and is parked under the animation transform at a fixed
        // spot; ReenumerateSlotsLeft then makes it the spare.
        InventorySlot hiddenSlot = m_slots[0];
        hiddenSlot.Detach();
        hiddenSlot.transform.parent = m_anim_inv_open.transform;

        hiddenSlot.gameObject.AddComponent<LocalPositionChanger>().Change(
            new Vector3(-312f, -484f, hiddenSlot.z),
            0f,
            0.5f,
            LocalPositionChanger.ChangeType.StartToEnd);

        m_extraSlot.AttachTo(m_slotParents[c_capacity - 1]);
        m_extraSlot.pos = new Vector2(50f, -150f);
        m_extraSlot.angle = 0f;
        m_extraSlot.MoveTo(pos[c_capacity - 2], 0f, 0.5f);
        // Index c_capacity + offset - 1 is the tool just past the old last visible one: with
        // capacity 7 and new offset 1 it is m_currentTools[7].
        m_extraSlot.tool = m_currentTools[c_capacity + m_scrollOffset - 1];

        // The lists must be rebuilt before the next scroll, because all index math assumes m_slots
        // is in visible order.
        ReenumerateSlotsLeft();

        // Fires after the same 0.5 s as the moves, then re-enables the buttons and allows
        // scrolling again.
        Invoke("StopScrolling", 0.5f);
    }

    /// <summary>
    /// Same shift as ScrollLeft, but positions are set at once, the m_scrollingInProgress check is
    /// skipped and the buttons are revalidated immediately. Returns false when no tool lies beyond
    /// the right end, so a caller can repeat it until false.
    /// </summary>
    public bool FastScrollLeft()
    {
        if ((m_toolsCount - m_scrollOffset) <= c_capacity)
        {
            return false;
        }

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollOffset++;

        List<Vector2> pos = new List<Vector2>();
        for (int i = 1; i < c_capacity; i++)
        {
            pos.Add(m_slots[i - 1].pos);
        }

        for (int i = 1; i < c_capacity; i++)
        {
            var slot = m_slots[i];
            var slotParent = m_slotParents[i - 1];
            var position = pos[i - 1];

            slot.AttachTo(slotParent);
            slot.angle = 0f;
            slot.transform.localPosition = new Vector3(position.x, position.y, 0f);
        }

        InventorySlot hiddenSlot = m_slots[0];
        hiddenSlot.Detach();
        hiddenSlot.transform.parent = m_anim_inv_open.transform;
        hiddenSlot.transform.localPosition = new Vector3(-312f, -484f, hiddenSlot.z);

        m_extraSlot.AttachTo(m_slotParents[c_capacity - 1]);
        m_extraSlot.pos = new Vector2(50f, -150f);
        m_extraSlot.angle = 0f;
        m_extraSlot.transform.localPosition = new Vector3(pos[c_capacity - 2].x, pos[c_capacity - 2].y, 0f);
        m_extraSlot.tool = m_currentTools[c_capacity + m_scrollOffset - 1];

        ReenumerateSlotsLeft();

        ValidateScrollButtons();

        return true;
    }

    /// <summary>
    /// Mirror of ScrollLeft: it needs an offset of at least 1 and brings the previous tool in at
    /// the left end. Example: offset 2→1 puts m_currentTools[1] in the first slot.
    /// </summary>
    private void ScrollRight(MouseResponder button = null)
    {
        if (m_scrollingInProgress || m_scrollOffset < 1)
        {
            return;
        }

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollingInProgress = true;
        m_scrollOffset--;

        List<Vector2> pos = new List<Vector2>();
        // All c_capacity positions are stored here, because slot i moves to where slot i+1 was.
        for (int i = 0; i < c_capacity; i++)
        {
            pos.Add(m_slots[i].pos);
        }

        m_extraSlot.AttachTo(m_slotParents[0]);
        m_extraSlot.pos = new Vector2(-50f, -150f);
        m_extraSlot.angle = 0f;
        m_extraSlot.MoveTo(pos[0], 0f, 0.5f);
        m_extraSlot.tool = m_currentTools[m_scrollOffset];

        for (int i = 0; i < c_capacity - 1; i++)
        {
            var slot = m_slots[i];
            var slotParent = m_slotParents[i + 1];
            var position = pos[i + 1];

            slot.AttachTo(slotParent);
            slot.angle = 0f;
            slot.MoveTo(position, 0f, 0.5f);
        }

        // The old last slot is parked at (288, -484), on the opposite side from ScrollLeft's
        // (-312, -484).
        InventorySlot hiddenSlot = m_slots[c_capacity - 1];
        hiddenSlot.Detach();
        hiddenSlot.transform.parent = m_anim_inv_open.transform;

        hiddenSlot.gameObject.AddComponent<LocalPositionChanger>().Change(
            new Vector3(288f, -484f, hiddenSlot.z),
            0f,
            0.5f,
            LocalPositionChanger.ChangeType.StartToEnd);

        ReenumerateSlotsRight();

        Invoke("StopScrolling", 0.5f);
    }

    /// <summary>
    /// Instant version of ScrollRight, with the same return rule as FastScrollLeft.
    /// </summary>
    public bool FastScrollRight()
    {
        if (m_scrollOffset < 1)
        {
            return false;
        }

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollOffset--;

        List<Vector2> pos = new List<Vector2>();
        for (int i = 0; i < c_capacity; i++)
        {
            pos.Add(m_slots[i].pos);
        }

        m_extraSlot.AttachTo(m_slotParents[0]);
        m_extraSlot.pos = new Vector2(-50f, -150f);
        m_extraSlot.angle = 0f;
        m_extraSlot.transform.localPosition = new Vector3(pos[0].x, pos[0].y, 0f);
        m_extraSlot.tool = m_currentTools[m_scrollOffset];

        for (int i = 0; i < c_capacity - 1; i++)
        {
            var slot = m_slots[i];
            var slotParent = m_slotParents[i + 1];
            var position = pos[i + 1];

            slot.AttachTo(slotParent);
            slot.angle = 0f;
            slot.transform.localPosition = new Vector3(position.x, position.y, 0f);
        }

        InventorySlot hiddenSlot = m_slots[c_capacity - 1];
        hiddenSlot.Detach();
        hiddenSlot.transform.parent = m_anim_inv_open.transform;
        hiddenSlot.transform.localPosition = new Vector3(288f, -484f, hiddenSlot.z);

        ReenumerateSlotsRight();

        ValidateScrollButtons();

        return true;
    }

    /// <summary>
    /// After a left shift, the row becomes old slots 1 to c_capacity-1 followed by the spare, and
    /// the old first slot becomes the spare. Example with 5 slots: [A,B,C,D,E] plus spare X becomes
    /// [B,C,D,E,X] with spare A. Parents are re-read because AttachTo changed them.
    /// </summary>
    private void ReenumerateSlotsLeft()
    {
        InventorySlot hiddenSlot = m_slots[0];
        m_slots = new List<InventorySlot>(m_slots.GetRange(1, c_capacity - 1));
        m_slots.Add(m_extraSlot);
        m_slotParents.Clear();
        foreach (var slot in m_slots)
        {
            m_slotParents.Add(slot.transform.parent.gameObject);
        }
        m_extraSlot = hiddenSlot;
    }

    /// <summary>
    /// After a right shift, [A,B,C,D,E] plus spare X becomes [X,A,B,C,D] with spare E.
    /// </summary>
    private void ReenumerateSlotsRight()
    {
        InventorySlot hiddenSlot = m_slots[c_capacity - 1];
        m_slots = new List<InventorySlot>(m_slots.GetRange(0, c_capacity - 1));
        m_slots.Insert(0, m_extraSlot);
        m_slotParents.Clear();
        foreach (var slot in m_slots)
        {
            m_slotParents.Add(slot.transform.parent.gameObject);
        }
        m_extraSlot = hiddenSlot;
    }

    /// <summary>
    /// Plays a right shift with an empty spare slot entering at the front, without changing
    /// m_scrollOffset or checking m_scrollingInProgress.
    /// </summary>
    public void PlayScrollingAnimation()
    {
        m_scrollingInProgress = true;

        List<Vector2> pos = new List<Vector2>();
        for (int i = 0; i < c_capacity; i++)
        {
            var slot = m_slots[i];
            // A slot still moving is counted at its destination, so this shift targets where the
            // slot will end rather than its mid-flight position.
            pos.Add(slot.destination.HasValue ? slot.destination.Value : slot.pos);
        }

        m_extraSlot.AttachTo(m_slotParents[0]);
        m_extraSlot.pos = new Vector2(-50f, -150f);
        m_extraSlot.angle = 0f;
        m_extraSlot.MoveTo(pos[0], 0f, 0.5f);
        m_extraSlot.tool = null;

        for (int i = 0; i < c_capacity - 1; i++)
        {
            var slot = m_slots[i];
            var slotParent = m_slotParents[i + 1];
            var position = pos[i + 1];

            slot.AttachTo(slotParent);
            slot.angle = 0f;
            slot.MoveTo(position, 0f, 0.5f);
        }

        InventorySlot hiddenSlot = m_slots[c_capacity - 1];
        hiddenSlot.Detach();
        hiddenSlot.transform.parent = m_anim_inv_open.transform;
        hiddenSlot.MoveTo(new Vector2(288f, -484f), 0.5f);

        ReenumerateSlotsRight();
        Invoke("StopScrolling", 0.5f);
    }

    /// <summary>
    /// The left button (ScrollRight) is enabled when earlier tools exist; the right button
    /// (ScrollLeft) is enabled when tools remain past the end. Example with 9 tools, capacity 7 and
    /// offset 2: left is enabled; right is disabled because 9 - 2 = 7.
    /// </summary>
    private void ValidateScrollButtons()
    {
        m_buttonScrollLeft.enabled = (m_scrollOffset > 0);
        m_buttonScrollRight.enabled = (m_toolsCount - m_scrollOffset) > c_capacity;
    }

    private void StopScrolling()
    {
        ValidateScrollButtons();

        m_scrollingInProgress = false;
    }

    private void OnClear()
    {
        // Resets the offset so the next Load fills from the first tool again.
        m_scrollOffset = 0;
        m_extraSlot.tool = null;
    }

    private void OnLoad()
    {
        m_toolsCount = m_currentTools.Count;

        ValidateScrollButtons();
    }

    private void OnActiveToolClick()
    {
        AudioSystem.PlaySound("common/take_item_from_inv");
    }

    private void OnIncompleteToolClick()
    {
        IngamePanel.ShowTip(Localization.GetString("incomplete_tool", "tips"));
    }

    public InventorySlot activeToolSlot { get { return m_activeToolSlot; } }

    public static Vector2 iconSeek
    {
        get
        {
            Vector2 iconSeek = Vector2.zero;
            GetIconSeek(ref iconSeek);
            return iconSeek;
        }
    }

    public static Vector3 titleSeek
    {
        get
        {
            return Vector3.zero;
        }
    }

    public Tool activeTool
    {
        get
        {
            return m_activeTool;
        }
    }

    public Sprite activeToolIcon
    {
        get
        {
            return m_activeToolIcon;
        }
    }
    public List<InventorySlot> slots
    {
        get
        {
            return m_slots;
        }
    }

    public bool open
    {
        get
        {
            return m_open;
        }
    }

    /// <summary>
    /// Sets the singleton first so the static methods work, and creates m_slots before OnAwake
    /// fills it. Handlers are attached only after OnAwake has added all the row slots.
    /// </summary>
    void Awake()
    {
        s_instance = this;

        m_slots = new List<InventorySlot>();

        OnAwake();

        foreach (var slot in m_slots)
        {
            slot.onMouseClick += OnSlotClick;
            slot.onMouseDown += PrepareSlotClick;
            slot.onRightMouseDown += OnSlotRightDown;
        }
    }

    /// <summary>
    /// Reload fills the slots before ValidateLockState sets the open state; the HD texture swap
    /// comes last.
    /// </summary>
    void Start()
    {
        Reload();

        OnStart();

        SubstituteHDTextures.SubstituteIfHDDevice(this);
    }

    public override void DoUpdate(float timeDelta)
    {
        // Removes the cursor container once the held icon has been cleared, as DropActiveTool
        // does.
        if (m_activeToolIconContainer != null && m_activeToolIcon == null)
        {
            DestroyObject(m_activeToolIconContainer);
            m_activeToolIconContainer = null;
        }

        OnUpdate(timeDelta);
    }

    /// <summary>
    /// Builds a standalone copy of the slot's title that matches its text, font, anchor, size,
    /// scale, texture and shader. The copy is placed at the icon's position plus the title's offset
    /// from the slot plus titleSeek, then tinted by CreateToolTitleEx.
    /// </summary>
    void CreateToolTitle(InventorySlot slot, Transform parent, Vector3 titleSeek)
    {
        TextMesh originalTitle = slot.title;

        m_title = new GameObject("toolTitle").AddComponent<TextMesh>();
        m_title.gameObject.AddComponent<MonoBehaviourEx>();
        m_title.transform.parent = parent;
        // Converting to Vector2 drops z, so the copy's z is the icon's z plus titleSeek.z.
        Vector2 titleOffset = slot.title.transform.position - slot.transform.position;
        m_title.transform.position = slot.toolIcon.transform.position + new Vector3(titleOffset.x + titleSeek.x, titleOffset.y + titleSeek.y, titleSeek.z);
        m_title.text = originalTitle.text;
        m_title.font = originalTitle.font;
        m_title.anchor = originalTitle.anchor;
        m_title.characterSize = originalTitle.characterSize;
        m_title.transform.localScale = originalTitle.transform.localScale;
        var rendr = m_title.gameObject.AddComponent<MeshRenderer>();
        rendr.castShadows = false;
        rendr.receiveShadows = false;
        rendr.material = m_title.font.material;
        rendr.material.mainTexture = originalTitle.renderer.material.mainTexture;
        rendr.material.shader = originalTitle.renderer.material.shader;

        CreateToolTitleEx();
    }

    /// <summary>
    /// A right mouse press on any slot sends a held tool back to its slot.
    /// </summary>
    private void OnSlotRightDown(MouseResponder slot)
    {
        DropActiveTool(true, true);
    }

    public bool toolTakedByClick { get { return m_toolTakedByClick; } }

    /// <summary>
    /// If a tool is held, the click only drops it. Otherwise it picks up the slot's tool in click
    /// mode: there is no cursor container, m_toolTakedByClick is set, and a title copy is made
    /// beside the slot.
    /// </summary>
    public void OnSlotSingleClick(MouseResponder slotObject)
    {
        if (!DropActiveTool(true, true))
        {
            if (m_activeTool == null || m_activeTool != (slotObject as InventorySlot).tool)
            {
                InventorySlot slot = (InventorySlot)slotObject;
                m_activeTool = slot.tool;

                if (m_activeTool != null)
                {
                    // An incomplete multi-piece tool cannot be taken. Example: pieces 3 with 2
                    // found shows the tip; a single-piece tool always passes.
                    if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces)
                    {
                        OnIncompleteToolClick();
                        m_activeTool = null;
                    }
                    else
                    {
                        OnActiveToolClick();
                        m_toolTakedByClick = true;
                        m_activeToolSlot = slot;
                        m_activeToolIcon = slot.toolIcon;
                        Scene.m_dontDropTool = true;

                        CreateToolTitle(slot, slot.transform.parent, titleSeek);
                    }
                }
                else
                {
                    m_toolTakedByClick = false;
                }
            }
        }
    }

    /// <summary>
    /// Pending 0.2 s delay between a mouse press on a slot and the start of a drag; it is static,
    /// so all instances share it.
    /// </summary>
    static Timer s_prepareDragTimer = null;

    /// <summary>
    /// If the left button is still held 0.2 s after the press, this is treated as a drag: a
    /// click-taken tool is dropped, then OnSlotClick picks up the slot's tool. A second press while
    /// the delay is pending restarts it instead of adding a timer.
    /// </summary>
    private void PrepareSlotClick(MouseResponder slotObject)
    {
        if (s_prepareDragTimer != null)
        {
            s_prepareDragTimer.timeToFire = 0.2f;
            return;
        }
        s_prepareDragTimer = AddTimer(0.2f, (t) =>
        {
            s_prepareDragTimer = null;
            if (slotObject != null && Input.GetMouseButton(0))
            {
                if (toolTakedByClick)
                {
                    DropActiveTool();
                }
                OnSlotClick(slotObject);
            }
        });
    }

    /// <summary>
    /// Used both as the click handler and as the drag start. A held tool is only dropped. Otherwise
    /// the icon moves into a new container that OnUpdate keeps under the cursor, and the hand
    /// cursor is shown.
    /// </summary>
    private void OnSlotClick(MouseResponder slotObject)
    {
        if (!DropActiveTool(true, true))
        {
            InventorySlot slot = (InventorySlot)slotObject;
            m_activeTool = slot.tool;

            if (m_activeTool != null)
            {
                if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces)
                {
                    OnIncompleteToolClick();
                    m_activeTool = null;
                }
                else
                {
                    OnActiveToolClick();
                    m_activeToolSlot = slot;
                    m_activeToolIcon = slot.toolIcon;
                    m_activeToolIconContainer = new GameObject("activeToolIconContainer");
                    // The container starts at the icon's world position, and the icon is zeroed
                    // inside it, so there is no visible jump.
                    m_activeToolIconContainer.transform.position = m_activeToolIcon.transform.position;
                    m_activeToolIcon.transform.parent = m_activeToolIconContainer.transform;
                    m_activeToolIcon.transform.localPosition = Vector3.zero;

                    App.OverrideCursor(Cursor.Type.Hand);
                    Scene.m_dontDropTool = true;
                }

                // Removes any fly-back animation still running on the icon, so it does not fight
                // the cursor.
                if (m_activeToolIcon != null)
                {
                    LocalPositionChanger[] components = m_activeToolIcon.GetComponents<LocalPositionChanger>();
                    foreach (LocalPositionChanger comp in components)
                    {
                        Destroy(comp);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when a tool was held. With goBack and an icon, the icon returns to its
    /// slot at local (0, 0, -25): it flies over m_dropToolFlyTime with tool.flying set until done,
    /// or snaps there when not dynamic. Otherwise the whole inventory is reloaded, unless the tool
    /// is an incomplete multi-piece one. All active-tool state and the cursor are then reset.
    /// </summary>
    public bool DropActiveTool(bool goBack = true, bool dynamically = true)
    {
        if (m_activeTool != null)
        {
            if (goBack && m_activeToolIcon != null)
            {
                m_activeToolIcon.transform.parent = m_activeToolSlot.transform;
                m_activeToolIcon.transform.localRotation = Quaternion.identity;

                LocalPositionChanger lpc;

                if (dynamically)
                {
                    // A local copy is captured so the finish callback still clears the right tool
                    // after m_activeTool is nulled below.
                    Tool tool = m_activeTool;
                    tool.flying = true;
                    lpc = m_activeToolIcon.gameObject.AddComponent<LocalPositionChanger>().Change(
                        new Vector3(0f, 0f, -25f),
                    0f,
                    m_dropToolFlyTime,
                    LocalPositionChanger.ChangeType.StartToEnd );
                    lpc.onFinish += () =>
                        {
                            tool.flying = false;
                        };
                }
                else
                {
                    m_activeToolIcon.transform.localPosition = new Vector3(0f, 0f, -25f);
                }
                ActionManager actionManager = m_activeToolIcon.GetComponent<ActionManager>();
                if (actionManager != null)
                {
                    Destroy(actionManager);
                }
            }
            else if (m_activeTool.pieces <= 1
                || m_activeTool.piecesFound >= m_activeTool.pieces)
            {
                Reload();
            }

            // The icon is nulled only after this check, so when the icon was returned to its slot
            // the empty container is removed by DoUpdate on the next frame.
            if (m_activeToolIconContainer != null && m_activeToolIcon == null)
            {
                DestroyObject(m_activeToolIconContainer);
                m_activeToolIconContainer = null;
            }

            m_activeTool = null;
            m_activeToolIcon = null;
            m_activeToolSlot = null;
            m_toolTakedByClick = false;
            App.OverrideCursor(null);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Snaps any held tool back without animation, empties every visible slot, and resets the
    /// offset and the spare slot.
    /// </summary>
    public void Clear()
    {
        DropActiveTool(true, false);

        foreach (var slot in m_slots)
        {
            slot.tool = null;
        }

        OnClear();
    }

    public void Load(bool withFlyingTools = true)
    {
        // Returns early if called before Awake has created the slots.
        if (m_slots.Count == 0)
        {
            Debug.Log("slots not ready");
            return;
        }
        if (withFlyingTools)
        {
            m_currentTools = Tools.GetAllAlive();
        }
        else
        {
            // Without flying tools, only tools that are not flying, or multi-piece tools with more
            // than one piece found, are kept.
            m_currentTools.Clear();
            foreach (var tool in Tools.GetAllAlive())
            {
                if (!tool.flying ||
                    (tool.pieces > 1 && tool.piecesFound > 1))
                {
                    m_currentTools.Add(tool);
                }
            }
        }
        // After the reversal, the last tool returned by Tools.GetAllAlive appears in the first
        // slot.
        m_currentTools.Reverse();

        int i = 0;

        foreach (Tool tool in m_currentTools)
        {
            // Stops at the slot count. With 9 tools and 7 slots, tools 0 to 6 are shown, while
            // m_toolsCount stays 9 so scrolling is enabled.
            if (i == m_slots.Count)
            {
                break;
            }
            m_slots[i].tool = tool;
            i++;
        }

        OnLoad();
    }

    public void ResetToolsFlyingState()
    {
        foreach (Tool tool in Tools.GetAllAlive())
        {
            tool.flying = false;
        }
    }

    /// <summary>
    /// Does nothing before Awake has set the instance.
    /// </summary>
    public static void Reload(bool withFlyingTools = true)
    {
        if (s_instance != null)
        {
            s_instance.Clear();
            s_instance.Load(withFlyingTools);
        }
    }

    public Vector3 getFirstSlot()
    {
        return getPosForSlot(m_slots[0]);
    }

    /// <summary>
    /// Returns the world position of the first empty slot, with z lowered by 25; if every slot is
    /// full, it returns the fixed point (512, 25, -5750).
    /// </summary>
    public Vector3 getFreeSlot()
    {
        foreach (InventorySlot slot in m_slots)
        {
            if (slot.tool == null)
            {
                return getPosForSlot(slot);
            }
        }
        return new Vector3(512, 25, -5750);
    }

    /// <summary>
    /// The first slot whose tool has that name wins; pos stays zero when it returns false.
    /// </summary>
    public bool getSlotForTool(string toolName, out Vector3 pos)
    {
        pos = Vector3.zero;
        foreach (InventorySlot slot in m_slots)
        {
            if (slot.tool != null && slot.tool.name == toolName)
            {
                pos = getPosForSlot(slot);
                return true;
            }
        }
        return false;
    }

    private Vector3 getPosForSlot(InventorySlot slot)
    {
        // z is lowered by 25, the same amount DropActiveTool gives a returned icon in local space.
        var res = slot.transform.position;
        res.z -= 25f;
        return res;
    }

    public float DropFlyTime { get { return m_dropToolFlyTime; } }

    /// <summary>
    /// In the editor, draws the screen outline that the mouse tests in OnUpdate are measured
    /// against.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(new Vector3(0, 0, 0), new Vector3(App.ScreenWidth, 0, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0, 0), new Vector3(App.ScreenWidth, App.ScreenHeight, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight, 0), new Vector3(0, App.ScreenHeight, 0));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight, 0), new Vector3(0, 0, 0));
    }
}

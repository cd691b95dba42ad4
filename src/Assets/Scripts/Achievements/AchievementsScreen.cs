/*
 * Runs a screen where the player reassembles a figure from parts that are found elsewhere in the
 * game, and provides static helpers that record and announce newly found parts. The saved state
 * keys "find_achievements_part_N" and "part_in_right_pos_N" mark a part as found and as placed.
 * Start builds m_findParts from the parts that are found but not yet placed, and shows up to three
 * of them in a left panel that slides in when the mouse nears the screen edge. Only the centre
 * entry can be dragged, and dropping it inside its zone places it. Afterwards the list,
 * m_mainIndex and the panel slots are rebuilt.
 */
using System;
using UnityEngine;
using Actions;
using System.Collections.Generic;

public class AchievementsScreen : Screen
{
    /// <summary>
    /// The panel slides open when the mouse enters a strip at the left edge. It slides shut when
    /// the mouse leaves. These flags hold that state between frames.
    /// </summary>
    private bool m_panelOpen = false;
    private bool m_panelIgnoreMouse = false;
    private bool m_mouseInsidePanel = false;
    private bool m_mouseWasInsidePanel = false;

    [SerializeField] private Sprite m_layerPanelLeft;
    [SerializeField] private Button m_btnRight;
    [SerializeField] private Button m_buttonDown;
    [SerializeField] private Button m_buttonUp;
    [SerializeField] private Button m_buttonClose;

    [SerializeField] private GameObject m_bennyRoot;
    [SerializeField] private Sprite[] m_layersBenny;
    [SerializeField] private ActiveZone[] m_zonesBenny;
    [SerializeField] private Vector2[] m_inPanelPartsPos;
    [SerializeField] private Vector2[] m_inPanelPartsScale;

    /// <summary>
    /// Indices into m_layersBenny of parts that are found but not placed, in ascending order.
    /// m_mainIndex selects which of them sits in the centre slot of the panel.
    /// </summary>
    private List<int> m_findParts = new List<int>();

    private Vector2 m_bennyStartPos = new Vector2(-100f, 350f);

    private Sprite m_inPanelUpBenny;
    private Sprite m_inPanelCenterBenny;
    private Sprite m_inPanelDownBenny;

    private TextMesh m_bennyMessage;

    private int m_mainIndex;

    /// <summary>
    /// Where each layer sat in the scene before unplaced layers were moved away. A correctly
    /// dropped part is put back at this position.
    /// </summary>
    private Vector3[] m_bennyRightPos;

    public AchievementsScreen()
        : base()
    {
    }

    override public void Awake()
    {
        base.Awake();
        // -30 matches the closed x used by HidePanel, so the panel starts shut.
        m_layerPanelLeft.x = -30f;
        m_btnRight.Hide();
        m_buttonUp.onMouseClick = (MouseResponder a) => { RewindPanelUp(); };
        m_buttonDown.onMouseClick = (MouseResponder a) => { RewindPanelDown(); };
        // Close leaves for the main menu. The up and down buttons go through the timed rewind
        // methods so the slots can fade between steps.
        m_buttonClose.onMouseClick = (MouseResponder a) => { App.LoadLevel("main_menu"); };
    }

    override public void Start()
    {
        base.Start();
        AchievementsLogic();
        AddTutorial();
    }

    private void AchievementsLogic()
    {
        // Positions must be read before the loop below moves unplaced layers to m_bennyStartPos.
        // Otherwise those layers would record the start position as their target.
        m_bennyRightPos = new Vector3[m_layersBenny.Length];
        for (int i = 0; i < m_layersBenny.Length; i++)
        {
            m_bennyRightPos[i] = m_layersBenny[i].transform.position;

            if (GameState.Has("part_in_right_pos_" + i))
            {
                // Placed parts stay where they are and no longer react to the mouse.
                m_layersBenny[i].ignoreMouse = true;
            }
            else
            {
                if (GameState.Has("find_achievements_part_" + i))
                {
                    m_findParts.Add(i);
                }
                m_layersBenny[i].pos = m_bennyStartPos;
            }
        }

        for (int i = 0; i < m_zonesBenny.Length; i++)
        {
            m_zonesBenny[i].onMouseEnter = OnZoneEnter;
            m_zonesBenny[i].onMouseLeave = OnZoneLeave;
        }

        if (GameState.Has("achievements_main_index"))
        {
            // The index is stored as a float, so it is unboxed as float before the int cast.
            m_mainIndex = (int)(float)GameState.Get("achievements_main_index");
        }
        else
        {
            // With no saved index, three or more found parts start at index 1, so one part shows
            // above the centre and one below. For example, four found parts give index 1. With two
            // parts the index is 0.
            m_mainIndex = m_findParts.Count < 3 ? 0 : 1;
        }

        ValidateInPanelLayers();
    }

    private void OnBennyInPanelClick(MouseResponder m)
    {
        // Drag handler for the centre slot only. The first callback gets the drop point and
        // returns true when the part was placed.
        TutorialAfterFirstTake();
        m.transform.localScale = Vector3.one;
        App.DragItem(m as GameElement,
            delegate(Vector2 v1)
            {
                int index = m_findParts[m_mainIndex];
                // A hit needs the drop point strictly inside the target zone's collider bounds on
                // both axes. A drop exactly on an edge counts as a miss.
                if (v1.x > m_zonesBenny[index].collider.bounds.min.x)
                {
                    if (v1.x < m_zonesBenny[index].collider.bounds.max.x)
                    {
                        if (v1.y > m_zonesBenny[index].collider.bounds.min.y)
                        {
                            if (v1.y < m_zonesBenny[index].collider.bounds.max.y)
                            {
                                GameState.Set("part_in_right_pos_" + index, true);
                                m.ignoreMouse = true;
                                m.transform.parent = m_bennyRoot.transform;
                                m.transform.localPosition = new Vector3(m_bennyRightPos[index].x, m_bennyRightPos[index].y, m_bennyRightPos[index].z);
                                m.transform.localScale = Vector3.one;
                                // If the placed part was the last entry, the index steps back one
                                // so that it stays valid after the removal. For example, with
                                // parts [2,5,7] at index 2, placing part 7 leaves [2,5] at index
                                // 1. The index is saved before the list shrinks. This matches the
                                // next start, which rebuilds the list without the placed part.
                                if (m_mainIndex != 0 && m_mainIndex == m_findParts.Count - 1)
                                {
                                    m_mainIndex--;
                                }
                                GameState.Set("achievements_main_index", (float)m_mainIndex);
                                m_findParts.Remove(index);
                                ValidateInPanelLayers();
                                return true;
                            }
                        }
                    }
                }
                (m as Sprite).RunAction(ScaleTo.Create(0.25f, new Vector3(m_inPanelPartsScale[1].x, m_inPanelPartsScale[1].y, 1f)));
                (m as Sprite).MoveTo(m_inPanelPartsPos[1], 0.25f);
                return false;
            },
            delegate(Vector2 v2)
            {
            }
        );
    }

    private void SetZoneMessage(MouseResponder m, Transform parent, Vector3 pos)
    {
        // Builds a text label with the zone's localized name, parented to the given transform. It
        // is stored in m_bennyMessage so the leave and click handlers can destroy it.
        GameObject text = new GameObject("message");
        text.transform.parent = parent;
        text.transform.localPosition = pos;
        m_bennyMessage = text.AddComponent<TextMesh>();
        m_bennyMessage.text = Localization.GetString(m.gameObject.name, "achievements");
        m_bennyMessage.font = (Font)Resources.Load("gui/font/times");

        // Zones left of x = 680 get text that grows to the right, and the others get text that
        // grows to the left, which keeps the label on the zone's side.
        if (m.transform.localPosition.x < 680f)
        {
            m_bennyMessage.anchor = TextAnchor.UpperLeft;
            m_bennyMessage.alignment = TextAlignment.Left;
        }
        else
        {
            m_bennyMessage.anchor = TextAnchor.UpperRight;
            m_bennyMessage.alignment = TextAlignment.Right;
        }

        m_bennyMessage.characterSize = 7f;
        m_bennyMessage.lineSpacing = 0.8f;

        MeshRenderer meshRenderer = text.AddComponent<MeshRenderer>();
        meshRenderer.castShadows = true;
        meshRenderer.receiveShadows = true;

        meshRenderer.material = m_bennyMessage.font.material;
        meshRenderer.material.color = new Color32(118, 248, 255, 255);

        m_bennyMessage.AlignWords(300f);
    }

    private void OnZoneEnter(MouseResponder m)
    {
        // The hover label follows the active cursor sprite. On left-side zones it is pushed right
        // by the cursor's width so it does not sit under the cursor.
        Sprite cursor = App.cursors[App.currentCursor.Value].GetComponent<Sprite>();
        SetZoneMessage(m, cursor.transform, new Vector3(0f, 0f, 1f));
        if (m.transform.localPosition.x < 680f)
        {
            m_bennyMessage.transform.localPosition += new Vector3(cursor.width, 0f, 0f);
        }
    }

    private void OnZoneLeave(MouseResponder m)
    {
        // Relies on OnZoneEnter having created the label for this hover.
        Destroy(m_bennyMessage.gameObject);
    }

    private void OnZoneClick(MouseResponder m)
    {
        // Replaces any hover label with one fixed to the zone itself. That label fades after 2 s
        // and is destroyed 0.25 s later, once the fade has run.
        if (m_bennyMessage != null) Destroy(m_bennyMessage.gameObject);
        SetZoneMessage(m, m.transform, new Vector3(0f, 0f, -100f));

        GameElement ge = m_bennyMessage.gameObject.AddComponent<GameElement>();
        ge.AddTimer(2f,
            delegate(Timer t)
            {
                ge.FadeOut();
                Destroy(m_bennyMessage.gameObject, 0.25f);
            }
        );
    }

    private void ValidateInPanelButtons()
    {
        // Up increases m_mainIndex and down decreases it. Each button is therefore disabled at the
        // end of the list it would move past, and both are disabled with fewer than two parts.
        if (m_findParts.Count < 2)
        {
            m_buttonUp.Disable();
            m_buttonDown.Disable();
        }
        else if (m_mainIndex == 0)
        {
            m_buttonUp.Enable();
            m_buttonDown.Disable();
        }
        else if (m_mainIndex == m_findParts.Count - 1)
        {
            m_buttonUp.Disable();
            m_buttonDown.Enable();
        }
        else
        {
            m_buttonUp.Enable();
            m_buttonDown.Enable();
        }
    }

    private void ValidateInPanelLayers()
    {
        // Rebuilds the up, centre and down slots from m_mainIndex. This must run after any change
        // to m_findParts or the index, because slot references would otherwise point at stale
        // layers.
        if (m_findParts.Count > 0)
        {
            for (int i = 0; i < m_layersBenny.Length; i++)
            {
                if (!GameState.Has("part_in_right_pos_" + i))
                {
                    // First returns every unplaced layer to the figure root at the start position
                    // at full opacity. This undoes the panel parenting and any fade from the
                    // previous arrangement before the three slots are reassigned.
                    m_layersBenny[i].transform.parent = m_bennyRoot.transform;
                    m_layersBenny[i].transform.position = m_bennyStartPos;
                    m_layersBenny[i].opacity = 1f;
                }
            }

            // A single part takes the centre slot. At either end of the list, the neighbour that
            // does not exist leaves its slot null.
            if (m_findParts.Count < 2)
            {
                m_inPanelCenterBenny = m_layersBenny[m_findParts[0]];
                m_inPanelUpBenny = null;
                m_inPanelDownBenny = null;
            }
            else if (m_mainIndex == 0)
            {
                m_inPanelCenterBenny = m_layersBenny[m_findParts[m_mainIndex]];
                m_inPanelDownBenny = m_layersBenny[m_findParts[m_mainIndex + 1]];
                m_inPanelUpBenny = null;
            }
            else if (m_mainIndex == m_findParts.Count - 1)
            {
                m_inPanelUpBenny = m_layersBenny[m_findParts[m_mainIndex - 1]];
                m_inPanelCenterBenny = m_layersBenny[m_findParts[m_mainIndex]];
                m_inPanelDownBenny = null;
            }
            else
            {
                m_inPanelUpBenny = m_layersBenny[m_findParts[m_mainIndex - 1]];
                m_inPanelCenterBenny = m_layersBenny[m_findParts[m_mainIndex]];
                m_inPanelDownBenny = m_layersBenny[m_findParts[m_mainIndex + 1]];
            }
            SetInPanelTransform();
            ValidateInPanelButtons();
        }
        else
        {
            Debug.Log("no achievements");
            m_buttonUp.Disable();
            m_buttonDown.Disable();
        }
    }

    private void SetInPanelTransform()
    {
        // Each slot takes its position and scale from entries 0, 1 and 2 of the in-panel arrays.
        // Only the centre part gets the hand cursor and the click handler. The other slots clear
        // both, because a layer may have held the centre slot before.
        if (m_inPanelUpBenny != null)
        {
            m_inPanelUpBenny.transform.parent = m_layerPanelLeft.transform;
            m_inPanelUpBenny.z = -1f;
            m_inPanelUpBenny.pos = m_inPanelPartsPos[0];
            m_inPanelUpBenny.scale = m_inPanelPartsScale[0];
            m_inPanelUpBenny.cursor = Cursor.Type.Default;
            m_inPanelUpBenny.onMouseClick = null;
        }

        if (m_inPanelCenterBenny != null)
        {
            m_inPanelCenterBenny.transform.parent = m_layerPanelLeft.transform;
            m_inPanelCenterBenny.z = -1f;
            m_inPanelCenterBenny.pos = m_inPanelPartsPos[1];
            m_inPanelCenterBenny.scale = m_inPanelPartsScale[1];
            m_inPanelCenterBenny.cursor = Cursor.Type.HandAnimated;
            m_inPanelCenterBenny.onMouseClick = OnBennyInPanelClick;
        }

        if (m_inPanelDownBenny != null)
        {
            m_inPanelDownBenny.transform.parent = m_layerPanelLeft.transform;
            m_inPanelDownBenny.z = -1f;
            m_inPanelDownBenny.pos = m_inPanelPartsPos[2];
            m_inPanelDownBenny.scale = m_inPanelPartsScale[2];
            m_inPanelDownBenny.cursor = Cursor.Type.Default;
            m_inPanelDownBenny.onMouseClick = null;
        }
    }

    private void RewindPanelUp()
    {
        // Both buttons ignore the mouse until the fade out, the index change and the fade in have
        // all finished, which is 0.25 s each. This prevents a second click from changing the index
        // mid-animation.
        m_buttonUp.ignoreMouse = true;
        m_buttonDown.ignoreMouse = true;
        InPanelBennyFadeOut();
        AddTimer(0.25f,
            delegate(Timer t)
            {
                m_mainIndex++;
                ValidateInPanelLayers();
                InPanelBennyFadeIn();
                AddTimer(0.25f,
                    delegate(Timer t2)
                    {
                        m_buttonUp.ignoreMouse = false;
                        m_buttonDown.ignoreMouse = false;
                    }
                );
            }
            );
    }

    private void RewindPanelDown()
    {
        m_buttonUp.ignoreMouse = true;
        m_buttonDown.ignoreMouse = true;
        InPanelBennyFadeOut();
        AddTimer(0.25f,
            delegate(Timer t)
            {
                m_mainIndex--;
                ValidateInPanelLayers();
                InPanelBennyFadeIn();
                AddTimer(0.25f,
                    delegate(Timer t2)
                    {
                        m_buttonUp.ignoreMouse = false;
                        m_buttonDown.ignoreMouse = false;
                    }
                );
            }
            );
    }

    private void InPanelBennyFadeIn()
    {
        if (m_inPanelUpBenny != null) m_inPanelUpBenny.FadeIn();
        if (m_inPanelCenterBenny != null) m_inPanelCenterBenny.FadeIn();
        if (m_inPanelDownBenny != null) m_inPanelDownBenny.FadeIn();
    }

    private void InPanelBennyFadeOut()
    {
        if (m_inPanelUpBenny != null) m_inPanelUpBenny.FadeOut();
        if (m_inPanelCenterBenny != null) m_inPanelCenterBenny.FadeOut();
        if (m_inPanelDownBenny != null) m_inPanelDownBenny.FadeOut();
    }

    override public void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // SetPanelIgnoreMause can freeze the panel in its current state.
        if (!m_panelIgnoreMouse)
        {
            float centerHeight = App.ScreenHeight / 2f;
            Vector3 mousePos = App.mousePosition;
            // With a screen height of 768 the centre is 384, so the active band runs from y 154 to
            // 674.
            bool mouseInHeight = mousePos.y > (centerHeight - 230f) && mousePos.y < (centerHeight + 290f);
            bool mouseInFull = mousePos.x < 40f;
            bool mouseInShort = mousePos.x < 170f;
            // The panel opens only within 40 px of the left edge. Once it is open it stays open
            // while x < 170, which lets the player reach the panel contents.
            m_mouseInsidePanel = mouseInHeight && (mouseInFull || (mouseInShort && m_panelOpen));

            if (m_mouseInsidePanel)
            {
                ShowPanel();
            }
            else
            {
                // Closing is triggered only on the frame the mouse leaves the area. Without this
                // check, a panel opened by OnButtonRightClick would be shut on the next frame.
                if (m_mouseWasInsidePanel)
                {
                    HidePanel();
                }
            }

            m_mouseWasInsidePanel = m_mouseInsidePanel;
        }
    }

    private void ShowPanel()
    {
        // The guard stops the slide action from restarting every frame while the mouse stays
        // inside.
        if (!m_panelOpen)
        {
            m_panelOpen = true;
            m_layerPanelLeft.RunAction(LocalMoveTo.Create(0.5f, new Vector3(96f, 412f, -200f)));
        }
    }

    private void HidePanel()
    {
        if (m_panelOpen)
        {
            m_panelOpen = false;
            m_layerPanelLeft.RunAction(LocalMoveTo.Create(0.5f, new Vector3(-30f, 412f, -200f)));
        }
    }

    public void SetPanelIgnoreMause(bool flag)
    {
        m_panelIgnoreMouse = flag;
    }

    private void OnButtonRightClick(MouseResponder m)
    {
        // Toggles the panel with the same open and closed positions as ShowPanel and HidePanel.
        if (!m_panelOpen)
        {
            m_panelOpen = true;
            m_layerPanelLeft.RunAction(LocalMoveTo.Create(0.5f, new Vector3(96f, 412f, -200f)));
        }
        else
        {
            m_panelOpen = false;
            m_layerPanelLeft.RunAction(LocalMoveTo.Create(0.5f, new Vector3(-30f, 412f, -200f)));
        }
    }

    /// <summary>
    /// Shows a slide-down notice the first time part `number` is found. The found flag is set
    /// before anything is built, so repeated calls for the same part do nothing.
    /// </summary>
    static public void FindNewAchievementPart(int number, float wait = 0f)
    {
        if (GameState.Has("find_achievements_part_" + number)) return;
        GameState.Set("find_achievements_part_" + number, true);

        GameObject achievementsPanel = new GameObject("achievements_panel");
        // The notice root sits at z -8500, in front of the rest of the scene.
        achievementsPanel.transform.position = new Vector3(0f, 0f, -8500f);

        Sprite panel = Sprite.Create("panel", Shader.Find("evnodor/Sprites/Normal"),
            (Texture)Resources.Load("gui/achievements/new_part_panel"), new Vector2(482f, 96f));
        panel.HotSpotToCenter();
        panel.transform.parent = achievementsPanel.transform;
        // The panel starts at y 820 and slides to 722 when shown.
        panel.transform.position = new Vector3(512f, 820f, 0f);

        Sprite imageBenny = Sprite.Create("benny", Shader.Find("evnodor/Sprites/Normal"),
            (Texture)Resources.Load("gui/achievements/banny_" + number), new Vector2(96f, 96f));
        imageBenny.transform.parent = panel.transform;
        imageBenny.HotSpotToCenter();
        imageBenny.transform.localPosition = new Vector3(-170f, 5f, -1f);
        imageBenny.ignoreMouse = true;

        // panel title
        GameObject objTitle = new GameObject("title");
        objTitle.transform.parent = panel.transform;
        objTitle.transform.localPosition = new Vector3(45f, 23f, -2f);

        TextMesh textTitle = objTitle.AddComponent<TextMesh>();
        textTitle.text = Localization.GetString("newpart_title", "achievements");
        textTitle.font = (Font)Resources.Load("gui/font/psicopatologia");
        textTitle.anchor = TextAnchor.MiddleCenter;
        textTitle.alignment = TextAlignment.Center;
        textTitle.characterSize = 4.5f;

        MeshRenderer meshTitleRenderer = objTitle.AddComponent<MeshRenderer>();
        meshTitleRenderer.castShadows = true;
        meshTitleRenderer.receiveShadows = true;
        meshTitleRenderer.material = textTitle.font.material;
        meshTitleRenderer.material.color = new Color32(241, 255, 0, 255);

        textTitle.AlignWords(350f, 50f);

        // description
        GameObject objMessage = new GameObject("text");
        objMessage.transform.parent = panel.transform;
        objMessage.transform.localPosition = new Vector3(45f, -15f, -2f);

        TextMesh textMessage = objMessage.AddComponent<TextMesh>();
        textMessage.text = Localization.GetString("newpart_" + number, "achievements");
        textMessage.font = (Font)Resources.Load("gui/font/psicopatologia");
        textMessage.anchor = TextAnchor.MiddleCenter;
        textMessage.alignment = TextAlignment.Center;
        textMessage.characterSize = 4.5f;
        textMessage.lineSpacing = 0.8f;

        MeshRenderer meshMessageRenderer = objMessage.AddComponent<MeshRenderer>();
        meshMessageRenderer.castShadows = true;
        meshMessageRenderer.receiveShadows = true;
        meshMessageRenderer.material = textMessage.font.material;
        meshMessageRenderer.material.color = new Color32(255, 255, 255, 255);

        textMessage.AlignWords(350f, 50f);

        // Full-size blocker zone, hidden until the notice opens. Clicking it closes the notice at
        // once.
        GameObject objZoneBlocker = new GameObject("zone_blocker");
        objZoneBlocker.transform.parent = achievementsPanel.transform;
        objZoneBlocker.transform.localPosition = new Vector3(512f, 384f, -100f);
        ActiveZone zoneBlocker = objZoneBlocker.AddComponent<ActiveZone>();
        objZoneBlocker.AddComponent<BoxCollider>().size = new Vector3(1440f, 768f);
        zoneBlocker.Hide();

        // Full-size click zone, active during the initial wait. Clicking it skips the wait and
        // shows the notice straight away.
        GameObject objZoneClick = new GameObject("zone_click");
        objZoneClick.transform.parent = achievementsPanel.transform;
        objZoneClick.transform.localPosition = new Vector3(512f, 384f, -100f);
        ActiveZone zoneClick = objZoneClick.AddComponent<ActiveZone>();
        objZoneClick.AddComponent<BoxCollider>().size = new Vector3(1440f, 768f);

        // Opening moves the panel down and, in parallel, hides any tip and plays the find sound.
        // The same action objects are reused in all three sequences below.
        SingleAction panelOpenAction = Spawn.Create(
            LocalMoveTo.Create(0.25f, new Vector3(512f, 722f, 0f)),
            CallFunc.Create(delegate()
            {
                IngamePanel.HideTip();
                AudioSystem.PlaySound("common/find_achievement");
            })
        );

        LocalMoveTo panelCloseAction = LocalMoveTo.Create(0.25f, new Vector3(512f, 820f, 0f));

        CallFunc panelDestoyAction = CallFunc.Create(
            delegate()
            {
                GameObject.Destroy(achievementsPanel);
            }
        );

        // Normal path: wait `wait` seconds, swap the click zone for the blocker, slide in, hold
        // for 4 s, slide out, and destroy the whole notice root.
        SingleAction seq = Sequence.Create(
            Nop.Create(wait),
            CallFunc.Create(delegate()
            {
                zoneClick.Hide();
                zoneBlocker.Show();
            }),
            panelOpenAction,
            Nop.Create(4f),
            panelCloseAction,
            panelDestoyAction
        );

        SingleAction clickseq = Sequence.Create(
            panelOpenAction,
            Nop.Create(4f),
            panelCloseAction,
            panelDestoyAction
        );

        SingleAction blockerseq = Sequence.Create(panelCloseAction, panelDestoyAction);

        panel.RunAction(seq);
        zoneClick.onMouseClick = delegate(MouseResponder a)
        {
            zoneClick.Hide();
            zoneBlocker.Show();
            // The original sequence is removed before the shortened one runs, so the two never
            // drive the panel at the same time.
            panel.GetComponent<ActionManager>().RemoveAction(seq);
            panel.RunAction(clickseq);
        };
        zoneBlocker.onMouseClick = delegate(MouseResponder a)
        {
            zoneBlocker.Hide();
            // Either running sequence is removed, so that only the close and destroy actions
            // remain.
            panel.GetComponent<ActionManager>().RemoveAction(seq);
            panel.GetComponent<ActionManager>().RemoveAction(clickseq);
            panel.RunAction(blockerseq);
        };
    }

    /// <summary>
    /// Tracks distinct tool names in a comma-separated saved string. Reaching 5 names finds part 1
    /// and reaching 10 finds part 2.
    /// </summary>
    static public void ShowAchievementIfUseHint(string toolName)
    {
        // The first name is stored without a leading comma, so the split count equals the number
        // of names. For example, "a,b,c,d" plus "e" gives "a,b,c,d,e", which splits into 5
        // entries.
        string achievements = (string)GameState.Get("achievements_use_hint", string.Empty);
        if (achievements.Length > 0)
        {
            // The name is appended unless the string already contains it, so repeated hints for
            // the same tool do not raise the count.
            if (!achievements.Contains(toolName)) achievements += ("," + toolName);
            int length = achievements.Split(new Char[] { ',' }).Length;

            // A call that adds no new name can hit 5 or 10 again. FindNewAchievementPart returns
            // early for a part already found, so this does nothing extra.
            if (length == 5)
            {
                FindNewAchievementPart(1, 0f);
            }

            if (length == 10)
            {
                FindNewAchievementPart(2, 0f);
            }
        }
        else
        {
            achievements += toolName;
        }
        GameState.Set("achievements_use_hint", achievements);
    }

    /// <summary>
    /// Collects the names of the found and placed keys that are set for parts 0 through 13.
    /// ResaveStates can write them back later.
    /// </summary>
    static public List<string> GetStateNames()
    {
        List<string> names = new List<string>();
        for (int i = 0; i <= 13; i++)
        {
            if (GameState.Has("find_achievements_part_" + i))
            {
                names.Add("find_achievements_part_" + i);
            }
            if (GameState.Has("part_in_right_pos_" + i))
            {
                names.Add("part_in_right_pos_" + i);
            }
            
        }
        return names;
    }

    static public int GetMainIndex()
    {
        // Returns -1 when no index has been saved. ResaveStates treats any negative value as
        // "leave unset".
        return (int)(float)GameState.Get("achievements_main_index", -1f);
    }

    /// <summary>
    /// Sets every listed key to true, and restores the index only when it is non-negative. This
    /// pairs with GetStateNames and GetMainIndex.
    /// </summary>
    static public void ResaveStates(int mainIndex, List<string> stateNames)
    {
        foreach (string s in stateNames)
        {
            GameState.Set(s, true);
        }
        if (mainIndex >= 0)
        {
            GameState.Set("achievements_main_index", (float)mainIndex);
        }
    }

    private void AddTutorial()
    {
    }

    private bool IsAchievementFind()
    {
        // Checks the same 14 part numbers as GetStateNames.
        for (int i = 0; i < 14; i++)
        {
            if (GameState.Has("find_achievements_part_" + i)) return true;
        }
        return false;
    }

    private void PrepareInfoForTutorial()
    {
        Tutorial.AddTutorialStep(19, "about_achievements", null,
            new Vector2(401f, 605f), new Vector2(153f, 516f),
            234f);
    }

    private void TutorialAfterFirstTake()
    {
        // Fires only while the tutorial is open and on step 19. A missing "tutorial_closed" key
        // counts as closed, so nothing happens. The step is marked done and panel mouse tracking
        // is turned back on.
        if (!(bool)GameState.Get("tutorial_closed", true) && Tutorial.GetCurrentStep() == 19)
        {
            Tutorial.FadeOutTutorial();
            Tutorial.CurrentStepDone(19);
            SetPanelIgnoreMause(false);
        }
    }
}

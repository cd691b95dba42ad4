/*
 * Runs a drag-and-drop puzzle. Each DreamcatcherItem remembers its authored position as its
 * target, and the screen scatters unplaced parts to fixed spawn points. A drop that lands within
 * 20 units of a part's target on both axes locks the part in place and records it in GameState
 * under the part's name. After every drop, and once on entry, CheckCollect checks whether all
 * parts are placed; if so it plays the win animation, grants the tool and returns to the level
 * recorded by Load. Tutorial and hint hooks read the same shown and unplaced state of the parts.
 */
using UnityEngine;

public class DreamcatcherItem : Sprite
{
    [SerializeField]
    private CompositionSequence m_fitAnim;

    /// <summary>
    /// Half-width of the square drop window around m_winPos; IsRightPos uses it on each axis.
    /// </summary>
    private const float posibleDeviation = 20f;
    private Vector2 m_winPos;
    private bool rightPos;

    public CompositionSequence fitAnim
    {
        get { return m_fitAnim; }
    }

    public Vector3 getWinPos
    {
        get { return m_winPos; }
    }

    public bool inRightPos
    {
        get { return rightPos; }
        // Setting true snaps the part to its target, moves it forward to z -90, stops mouse input
        // and stores 2 under its name. Setting false only clears the flag and re-enables the
        // mouse; position and saved state stay as they were.
        set
        {
            rightPos = value;
            ignoreMouse = value;
            if (value)
            {
                pos = m_winPos;
                z = -90f;
                GameState.Set(name, 2f);
            }
        }
    }

    public override void Awake()
    {
        base.Awake();

        // Captured in Awake, before any Start runs, so the target is the position authored in the
        // scene rather than the spawn point DreamcatcherScreen.Start later moves unplaced parts
        // to.
        m_winPos = pos;

        cursor = Cursor.Type.HandAnimated;
    }

    public override void Start()
    {
        base.Start();

        // A part is shown only when GameState holds a key under its name. A stored value of 2
        // means it was already placed, and restoring that through the setter puts it back on its
        // target.
        visible = GameState.Has(name);
        if (visible)
        {
            inRightPos = (float)GameState.Get(name) == 2f;
        }

        m_fitAnim.Stop();
        m_fitAnim.Hide();
    }

    public bool IsRightPos(Vector2 p)
    {
        // Uses strict comparisons on both axes. With a target at (300, 200), a drop at (315, 190)
        // fits, while (320, 200) fails because 300 + 20 > 320 is false.
        return m_winPos.x + posibleDeviation > p.x
            && m_winPos.x - posibleDeviation < p.x
            && m_winPos.y + posibleDeviation > p.y
            && m_winPos.y - posibleDeviation < p.y;
    }
}

public class DreamcatcherScreen : Scene
{
    [SerializeField]
    private DreamcatcherItem[] m_parts;

    private Vector2[] m_spawnPositions = new Vector2[]
    {
        new Vector2(135, 654),
        new Vector2(90, 460),
        new Vector2(100, 284),
        new Vector2(187, 176),
        new Vector2(275, 168),
        new Vector2(720, 148),
        new Vector2(415, 149),
        new Vector2(582, 149),
        new Vector2(876, 181),
        new Vector2(948, 293),
        new Vector2(937, 495),
        new Vector2(918, 642),
        new Vector2(308, 234),
        new Vector2(854, 576),
        new Vector2(800, 245)
    };

    [SerializeField]
    private ActiveZone m_portalBack;

    [SerializeField]
    private Sprite m_background;

    [SerializeField]
    private CompositionSequence m_animationWin;
    private static string m_returnLevelId = string.Empty;

    private bool m_inventoryWasVisible;
    private bool m_mgPanelWasVisible;


    public override void Start()
    {
        base.Start();

        m_returnLocationID = m_returnLevelId;

        IngamePanel.instance.HideCatcherZone();

        m_animationWin.StopAndHide();

        // Only unplaced parts consume spawn points, in array order whether or not they are
        // visible, so m_spawnPositions needs at least as many entries as there are unplaced parts.
        // Placed parts keep their target position.
        int partCount = 0;
        foreach (var part in m_parts)
        {
            part.onMouseDown = onPartMouseDown;
            if (!part.inRightPos)
            {
                part.pos = m_spawnPositions[partCount++];
            }
        }

        ShowTipNoActiveParts();

        m_portalBack.onMouseClick = (MouseResponder t) =>
        {
            m_portalBack.Hide();
            IngamePanel.instance.ShowCatcherZone();
            // Without a recorded return level this only logs, and the portal has already hidden
            // itself.
            if (m_returnLocationID != string.Empty)
            {
                App.LoadLevel(m_returnLocationID);
            }
            else
            {
                Debug.Log("no return location id");
            }
        };

        m_inventoryWasVisible = InventoryPanel.visible;
        if (m_inventoryWasVisible)
        {
            InventoryPanel.Hide();
        }

        m_mgPanelWasVisible = MinigamePanel.visible;
        if (m_mgPanelWasVisible)
        {
            MinigamePanel.Hide();
        }

        // With zero delay, reopening the screen with every part already placed plays the win at
        // once, unless the tool key is already set.
        CheckCollect(0f);

        AddTutorial();
    }

    public bool IsWin()
    {
        // An empty m_parts array counts as won.
        foreach (var part in m_parts)
        {
            if (!part.inRightPos)
            {
                return false;
            }
        }
        return true;
    }

    private void onPartMouseDown(MouseResponder m)
    {
        PlaySound("common/picked_part_dreamcatcher");

        DreamcatcherItem part = (DreamcatcherItem)m;
        App.DragItem(part, (Vector2 v) =>
        {
            // The dragged position is offset by InventoryPanel.iconSeek before the tolerance test.
            if (part.IsRightPos(v + InventoryPanel.iconSeek))
            {
                PlaySound("common/dreamcatcher_part");

                part.inRightPos = true;
                // The part stays hidden while its fit animation plays. The finish handler shows it
                // again in front and checks whether the background tip should take over.
                part.Hide();

                part.fitAnim.Show();
                part.fitAnim.Play();
                part.fitAnim.onFinish = (a) =>
                {
                    part.fitAnim.Hide();
                    part.z = -90f;
                    part.Show();
                    part.ignoreMouse = true;
                    ShowTipNoActiveParts();
                };
            }

            // Runs after every drop, hit or miss. When the check passes, the win sequence starts
            // after a 1.5 timer delay.
            CheckCollect(1.5f);

            return true;
        }, null);
    }

    private void CheckCollect(float time)
    {
        // Acts only while the tool key is absent. When the win animation finishes it grants the
        // tool and loads the return level; with none recorded, it pops this screen and unloads
        // unused assets instead.
        if (IsWin() && !GameState.Has("get_dreamcatcher_tool"))
        {
            AddTimer(time, (t) =>
            {
                m_animationWin.ShowAndPlay();
                m_animationWin.onFinish = (CompositionSequence a) =>
                {
                    IngamePanel.instance.GetDreamcatcherTool(); 
                    if (m_returnLocationID != string.Empty)
                    {
                        App.LoadLevel(m_returnLocationID);
                    }
                    else
                    {
                        LOG.Log("no return location id");
                        screenStack.Pop(this);
                        Resources.UnloadUnusedAssets();
                    }
                };
            });
        }
    }

    private void ShowTipNoActiveParts()
    {
        // Tip mode turns on when no shown part is left unplaced, including when no part is shown
        // at all.
        bool isShow = true;
        foreach (var part in m_parts)
        {
            if (part.visible && !part.inRightPos)
            {
                isShow = false;
                break;
            }
        }
        if (isShow)
        {
            // Leaving and re-entering at the current pointer position re-runs the background's
            // hover handling after its cursor type is changed to zoom.
            m_background.MouseLeft(App.mousePosition);
            m_background.cursor = Cursor.Type.Zoom;
            m_background.MouseEntered(App.mousePosition);
            m_background.onMouseClick = (w) =>
            {
                ShowTip("dreamcatcher_no_active_parts_" + Randomizer.Int(1, 3));
            };
        }
    }

    public static void Load()
    {
        // The static return id is stored before the scene loads because Start copies it into
        // m_returnLocationID.
        m_returnLevelId = FindMainSceneName();

        App.LoadLevel("dreamcatcher_screen");
    }

    private static string FindMainSceneName()
    {
        // Pops screens off the stack until the top is a Scene that is not a ZoomScene, then
        // returns that screen's name. It returns empty once the stack runs out. The pops remain
        // even though only a name is returned.
        Screen curScreen = App.screenStack.Top();
        if (curScreen != null)
        {
            if (curScreen is Scene && !(curScreen is ZoomScene))
            {
                return curScreen.name;
            }
            else
            {
                App.screenStack.Pop();
                return FindMainSceneName();
            }
        }
        return string.Empty;
    }

    public override Vector2? GlobalHintCandidate()
    {
        return HintCandidate();
    }

    public override Vector2? HintCandidate()
    {
        // Picks a random part that is shown but not yet placed; once none remain, the base scene
        // supplies the hint.
        DreamcatcherItem obj = Randomizer.Select(m_parts, delegate(DreamcatcherItem part)
        {
            return part.visible && !part.inRightPos;
        });

        if (obj != null)
        {
            return obj.globalPos;
        }

        return base.HintCandidate();
    }

    private void AddTutorial()
    {
        // tutorial_closed defaults to true, so the tutorial runs only when the state holds false.
        // Step 15 is marked done when 03_take_dreamcatcher is set, which lets step 16 show on the
        // same entry.
        if (!(bool)GameState.Get("tutorial_closed", true))
        {
            Tutorial.CreateTutorial(this);

            PrepareInfoForTutorial();

            if (Tutorial.GetCurrentStep() == 15 &&
                GameState.Has("03_take_dreamcatcher"))
            {
                Tutorial.CurrentStepDone(15);
            }

            if (Tutorial.GetCurrentStep() == 16)
            {
                Tutorial.ShowCurrentStep();
                Tutorial.HideInputBlocker(); 
                Tutorial.HideTutorialByMouseClick(16);
            }
        }
    }

    private void PrepareInfoForTutorial()
    {
        Tutorial.AddTutorialStep(16,
   "03_about_dreamcatcher",
   "03_about_dreamcatcher_click",
    new Vector2(540, 593), new Vector2(273, 567), 146f);

    }

    public override void OnBecameTop()
    {
        // Fades in only at step 16, whereas OnResignTop fades out at any step while the tutorial
        // is open.
        if (!(bool)GameState.Get("tutorial_closed", true) && Tutorial.GetCurrentStep() == 16)
        {
            Tutorial.FadeInTutorial();
        }
        base.OnBecameTop();
    }

    public override void OnResignTop()
    {
        if (!(bool)GameState.Get("tutorial_closed", true))
        {
            Tutorial.FadeOutTutorial();
        }
        base.OnResignTop();
    }

    public override void OnLeave()
    {
        if (!(bool)GameState.Get("tutorial_closed", true))
        {
            Tutorial.HideTutorial();
        }

        base.OnLeave();
    }
}

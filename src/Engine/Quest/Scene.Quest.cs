/*
 * Quest logic shared by scenes. Tasks are kept in activeTasks under their trigger's name, links
 * are kept in portals under their target ID, and tips are kept per zone. HintZones gathers the
 * zones of open tasks. HintCandidate picks among them, and RecalcTasksFlag stores whether any
 * remain so that other scenes' GlobalHint can point at the portal to this one. The static
 * s_zoomOpener carries the opening scene from a zoom link's click into the zoom's Start, so the
 * zoom's close reaches OnZoomClose. The postcard fields hold the one open postcard until
 * ClosePostCard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The quest part of Scene: tasks, links, tips, postcards and hints.
public partial class Scene
{
    /// <summary>
    /// Set when the held tool is one registered as closing a clicked link zone, and set by a
    /// successful ApplyToolTask. While it is set, tip zones show no tip.
    /// </summary>
    public static bool m_dontDropTool;

    /// <summary>
    /// Holds one pending opener only. It is set just before App.LoadScreen and cleared by the
    /// zoom's Start.
    /// </summary>
    static Scene s_zoomOpener;

    /// <summary>
    /// Several tasks can share one trigger, for example ApplyToolTasks with different tools, so
    /// each name maps to a list.
    /// </summary>
    public Dictionary<string, List<Task>> activeTasks = new Dictionary<string, List<Task>>();
    /// <summary>
    /// A second link to the same target replaces the first zone.
    /// </summary>
    public Dictionary<string, ActiveZone> portals = new Dictionary<string, ActiveZone>();

    protected string m_returnLocationID = string.Empty;
    protected List<string> m_hintIgnoredTasks = new List<string>();
    /// <summary>
    /// Lets HintCandidate avoid pointing at the same zone twice in a row when there is a choice.
    /// </summary>
    protected string lastHintedName;

    readonly Dictionary<MouseResponder, string[]> m_tips = new Dictionary<MouseResponder, string[]>();
    /// <summary>
    /// Tools that, when held over a link zone, set m_dontDropTool on click. While the player has
    /// one of them, that zone is also offered as a hint.
    /// </summary>
    readonly Dictionary<MouseResponder, List<string>> m_closesApplyTools = new Dictionary<MouseResponder, List<string>>();
    CompositeTask m_compositeToRestore;
    GameElement m_postCard;
    Action m_postCardFinish;

    public string ReturnLocationID
    {
        get { return m_returnLocationID; }
    }

    public bool isAllZoomsVisited
    {
        get
        {
            foreach (string target in portals.Keys)
            {
                if (target.Contains("zoom") && !GameState.Has(target + "_visited"))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public override void Start()
    {
        base.Start();
        IngamePanel.ShowDynamically();
        GenericPanel<InventoryPanel>.Show();
        ZoomScene zoom = this as ZoomScene;
        // The hookup happens only when this scene is a ZoomScene and a link has just opened it.
        // Clearing the opener keeps later scenes from hooking to it.
        if (zoom != null && s_zoomOpener != null)
        {
            zoom.onClose += s_zoomOpener.OnZoomClose;
            s_zoomOpener = null;
        }
    }

    #region tasks

    public FindToolTask AddFindToolTask(string toolName, GameObject reference, ActiveZone trigger, Action<Task> onComplete = null)
    {
        return AddTask(new FindToolTask(this, toolName, reference, trigger, onComplete));
    }

    // forbiddenHide: the tool stays in the inventory after use.
    public ApplyToolTask AddApplyToolTask(string toolName, MouseResponder trigger, Action<Task> onComplete, bool forbiddenHide = false)
    {
        // Each call installs the same static handler, which serves whatever scene is on top of the
        // screen stack.
        App.wrongToolApplying = WrongToolApplying;
        return AddTask(new ApplyToolTask(this, toolName, trigger, onComplete, forbiddenHide));
    }

    public TriggerTask AddTriggerTask(ActiveZone trigger, Action<Task> onComplete, Cursor.Type cursor = Cursor.Type.HandAnimated)
    {
        trigger.cursor = cursor;
        return AddTask(new TriggerTask(this, trigger, onComplete));
    }

    // A composite done earlier is restored once its onComplete is set: at the next task added or in the next frame.
    public CompositeTask MakeCompositeTask(string name, params Task[] tasks)
    {
        RestorePendingComposite();
        CompositeTask task = new CompositeTask(this, name, tasks);
        // Restore is deferred because the caller sets onComplete only after this returns. The next
        // AddTask or the zero timer restores it, whichever comes first.
        if (task.complete)
        {
            m_compositeToRestore = task;
            AddTimer(0f, timer => RestorePendingComposite());
        }
        return task;
    }

    /// <summary>
    /// Registers the task under its trigger's name. A task already done is restored at once, and
    /// its onComplete reapplies its effects on the scene. The flag for other scenes' hints is then
    /// recalculated.
    /// </summary>
    T AddTask<T>(T task) where T : Task
    {
        RestorePendingComposite();
        List<Task> tasks;
        if (!activeTasks.TryGetValue(task.m_trigger.name, out tasks))
        {
            tasks = new List<Task>();
            activeTasks[task.m_trigger.name] = tasks;
        }
        tasks.Add(task);
        if (task.complete)
        {
            task.Restore();
        }
        RecalcTasksFlag();
        return task;
    }

    void RestorePendingComposite()
    {
        CompositeTask task = m_compositeToRestore;
        // The field is cleared before Restore, so a task added from inside onComplete finds
        // nothing pending and the composite is restored once.
        m_compositeToRestore = null;
        if (task != null)
        {
            task.Restore();
        }
    }

    // Remembers whether this scene still has something to do, for the global hint of the places linking here.
    public void RecalcTasksFlag()
    {
        // For example, a scene "hall" with one open trigger task sets "hall_has_tasks" to true,
        // and a scene with a portal keyed "hall" can then hint at it.
        GameState.Set(name + "_has_tasks", HintZones().Count > 0);
    }

    public void RegisterClosesApplyTool(string toolName, MouseResponder zone)
    {
        List<string> tools;
        if (!m_closesApplyTools.TryGetValue(zone, out tools))
        {
            tools = new List<string>();
            m_closesApplyTools[zone] = tools;
        }
        tools.Add(toolName);
    }

    public virtual void OnWrongTool(ApplyToolTask task)
    {
        ShowTip("wrong_tool_" + Randomizer.Int(1, 3));
    }

    /// <summary>
    /// Static because it is installed as App.wrongToolApplying. It looks up the tasks of the scene
    /// on top of the screen stack by the responder's name, and reacts only while a tool is held.
    /// </summary>
    static void WrongToolApplying(MouseResponder responder)
    {
        Scene scene = App.screenStack.Top() as Scene;
        List<Task> tasks;
        if (InventoryPanel.instance.activeTool != null && scene != null && scene.activeTasks.TryGetValue(responder.name, out tasks))
        {
            // Takes the first open ApplyToolTask on that trigger. The type check means the cast
            // only sees such a task or null.
            ApplyToolTask task = (ApplyToolTask)tasks.Find(t => t is ApplyToolTask && !t.complete);
            if (task != null)
            {
                scene.OnWrongTool(task);
            }
        }
    }

    /// <summary>
    /// Task.Complete runs onComplete before setting complete, so a live completion sees false and
    /// fades in. A restore on entering the scene sees true and shows the item at once.
    /// </summary>
    protected void ShowItemForTask(GameElement item, Task task)
    {
        if (task.complete)
        {
            item.Show();
        }
        else
        {
            item.ShowAndFadeIn();
        }
    }

    protected void HideItemForTask(GameElement item, Task task)
    {
        if (task.complete)
        {
            item.Hide();
        }
        else
        {
            item.FadeOutAndHide();
        }
    }

    #endregion

    #region links

    public void CreateLevelLink(ActiveZone zone, string levelID, Cursor.Type cursor)
    {
        AddLink(zone, levelID, cursor, () => App.LoadLevel(levelID));
    }

    public void CreateLevelLink(string zoneName, string levelID, Cursor.Type cursor)
    {
        CreateLevelLink(GetObject<ActiveZone>(zoneName), levelID, cursor);
    }

    // A zoom opens over this scene; a disabled one is not offered.
    public void CreateZoomLink(ActiveZone zone, string zoomID)
    {
        // A disabled zoom still gets its link and portals entry; only its zone is hidden. It
        // therefore still counts in isAllZoomsVisited.
        if (GameState.Has(zoomID + "_disabled"))
        {
            zone.Hide();
        }
        AddLink(zone, zoomID, Cursor.Type.Zoom, () =>
        {
            GameState.Set(zoomID + "_visited", true);
            // Lets the zoom's Start hook this scene's OnZoomClose.
            s_zoomOpener = this;
            App.LoadScreen(zoomID);
        });
    }

    // A full-screen zoom is a level of its own that returns here.
    public void CreateFSZoomLink(ActiveZone zone, string levelID, Cursor.Type cursor = Cursor.Type.Zoom)
    {
        // Set when the link is created, so QuestScene.Start of that level skips saving it as the
        // profile's last level.
        GameState.Set(levelID + "_is_fs_zoom", true);
        AddLink(zone, levelID, cursor, () =>
        {
            GameState.Set(levelID + "_visited", true);
            App.LoadLevel(levelID);
        });
    }

    public void CreateMGLink(ActiveZone zone, string levelID, Cursor.Type cursor = Cursor.Type.Zoom)
    {
        AddLink(zone, levelID, cursor, () => App.LoadLevel(levelID));
    }

    void AddLink(ActiveZone zone, string target, Cursor.Type cursor, Action follow)
    {
        zone.cursor = cursor;
        portals[target] = zone;
        zone.onMouseClick += sender =>
        {
            Tool tool = InventoryPanel.instance == null ? null : InventoryPanel.instance.activeTool;
            List<string> tools;
            // Setting the flag before following the link keeps tip zones from showing a tip for
            // this click.
            if (tool != null && m_closesApplyTools.TryGetValue(zone, out tools) && tools.Contains(tool.name))
            {
                m_dontDropTool = true;
            }
            follow();
        };
    }

    public virtual void OnZoomClose(ZoomScene zoom)
    {
        ActiveZone zone;
        // The portal is found by the zoom's name, so the link's target ID has to equal that name.
        // A zoom that closes disabled hides its link.
        if (!zoom.enabled && portals.TryGetValue(zoom.name, out zone))
        {
            zone.Hide();
        }
    }

    // Back to the whole scene (a pinch zoom) within the time.
    public void ZoomOut(float time = 0.5f)
    {
        ZoomedScreen zoomed = GetComponent<ZoomedScreen>();
        if (zoomed != null && scale.x > 1f)
        {
            // Passes the scale left above 1 divided by the time: a scale of 2 and a time of 0.5
            // give 2. At a scale of 1 or less nothing happens.
            zoomed.ZoomToMinScale((scale.x - 1f) / time);
        }
    }

    public void BlinkScrollArrowsIfNeeded()
    {
        BlinkScrollArrow("indicator_left", x < m_scrollLeftDistance);
        BlinkScrollArrow("indicator_right", x > -m_scrollRightDistance);
    }

    static void BlinkScrollArrow(string arrowName, bool canScroll)
    {
        if (canScroll)
        {
            Sprite arrow = GameObject.Find(arrowName).GetComponent<Sprite>();
            arrow.Show();
            // Fades out and in twice at 0.4 s each, 1.6 s in all.
            arrow.RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(0.4f), Actions.FadeIn.Create(0.4f),
                Actions.FadeOut.Create(0.4f), Actions.FadeIn.Create(0.4f)));
        }
    }

    #endregion

    #region tips and postcards

    public void ShowTip(string tip)
    {
        IngamePanel.ShowTip(Localization.GetString(tip, "tips"));
    }

    // A click on the zone without a tool shows one of the tips.
    public void ShowTipOnClick(MouseResponder zone, params string[] tips)
    {
        // The handler is attached once per zone, and later calls only replace the tips.
        if (!m_tips.ContainsKey(zone))
        {
            zone.onMouseClick += OnTipZoneClick;
        }
        m_tips[zone] = tips;
    }

    public void ShowTipOnClick(string zoneName, params string[] tips)
    {
        ShowTipOnClick(GetObject<ActiveZone>(zoneName), tips);
    }

    /// <summary>
    /// Replaces the tips only. A zone never passed to ShowTipOnClick has no handler, so it still
    /// shows nothing.
    /// </summary>
    protected void OverrideTip(MouseResponder zone, string[] tips)
    {
        m_tips[zone] = tips;
    }

    void OnTipZoneClick(MouseResponder zone)
    {
        // No tip while a tool is held or while m_dontDropTool is set.
        if (!m_dontDropTool && (InventoryPanel.instance == null || InventoryPanel.instance.activeTool == null))
        {
            string[] tips = m_tips[zone];
            ShowTip(tips[Randomizer.Int(0, tips.Length - 1)]);
        }
    }

    // Shows the postcard over the faded scene until it or the fade is clicked.
    protected virtual void ShowPostCard(GameElement postcard, Action onFinish)
    {
        m_postCard = postcard;
        m_postCardFinish = onFinish;
        m_fade.Show();
        m_fade.FadeIn(0.7f);
        // Plain assignment replaces any earlier click handlers on the fade and the postcard.
        m_fade.onMouseClick = ClosePostCard;
        // The postcard is placed one unit below the fade's z, in front of it, at the same x and y.
        postcard.transform.position = new Vector3(postcard.transform.position.x, postcard.transform.position.y, m_fade.transform.position.z - 1f);
        postcard.onMouseClick = ClosePostCard;
        postcard.ShowAndFadeIn();
    }

    // A letter of the diary ("letters" table) as a postcard.
    protected void ShowPostCard(string letter, Action onFinish)
    {
        Sprite postcard = Sprite.Create("postcard_" + letter, null, Resources.Load("gui/common/letter") as Texture, new Vector2(640f, 480f));
        postcard.transform.parent = transform;
        postcard.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, 0f);
        new LetterContent(postcard.gameObject, letter);
        // The sprite is destroyed before the caller's onFinish runs.
        ShowPostCard(postcard, () =>
        {
            postcard.Destroy();
            if (onFinish != null)
            {
                onFinish();
            }
        });
    }

    public void ClosePostCard(MouseResponder sender)
    {
        if (m_postCard == null)
        {
            // A second click after closing finds no postcard and does nothing.
            return;
        }
        m_postCard.onMouseClick = null;
        m_postCard.Hide();
        m_fade.onMouseClick = null;
        m_fade.FadeOutAndHide();
        Action onFinish = m_postCardFinish;
        m_postCard = null;
        // The fields are cleared before onFinish, so onFinish may open another postcard.
        m_postCardFinish = null;
        if (onFinish != null)
        {
            onFinish();
        }
    }

    // The page goes into the diary and the element flies to the diary button.
    protected void FlyToDiary(GameElement element, string page)
    {
        Profiles.current.journal.AddPage(page);
        ToolFoundScreen.FlyToPanel(element, 1f, new Vector3(60f, 110f, -5750f), null);
    }

    public virtual void CorrectSparkle(Sparkle sp)
    {
        sp.transform.parent = transform;
    }

    // Pairs of a talking sprite and its line.
    public CharacterDialog CreateDialog(params object[] spritesAndLines)
    {
        CharacterDialog dialog = new CharacterDialog(this);
        // The arguments alternate Sprite and string. Each pair becomes one frame, and the casts
        // throw on anything else.
        for (int i = 0; i < spritesAndLines.Length; i += 2)
        {
            dialog.frames.Add(new CharacterDialog.Frame { sprite = (Sprite)spritesAndLines[i], text = (string)spritesAndLines[i + 1] });
        }
        return dialog;
    }

    #endregion

    #region hints

    // An open task's zone; a tool that the task needs is shown in the inventory.
    public virtual Vector2? HintCandidate()
    {
        List<KeyValuePair<MouseResponder, string>> zones = HintZones();
        if (zones.Count == 0)
        {
            return null;
        }
        // A single zone is returned even if it was hinted last time. With more zones, the one
        // hinted last is passed over.
        KeyValuePair<MouseResponder, string> zone = zones.Count == 1 ? zones[0] : Randomizer.Select(zones, z => z.Key.name != lastHintedName);
        lastHintedName = zone.Key.name;
        // Stored only for ApplyToolTask and closing-tool zones, whose value names the tool.
        if (zone.Value != null)
        {
            GameState.Set("is_applytooltask_hinted", zone.Value);
        }
        return zone.Key.transform.position;
    }

    public virtual Vector2? GlobalHintCandidate()
    {
        // The scene's own tasks come first, and GlobalHint is asked only when they give nothing.
        return HintCandidate() ?? GlobalHint.Candidate(this);
    }

    // Zones of open tasks that can be done now, with the tool each needs (or null).
    List<KeyValuePair<MouseResponder, string>> HintZones()
    {
        // Each zone is listed once, with the first open task found for it. An ApplyToolTask whose
        // tool is not alive has a null hintZone, and a CompositeTask always does, so IsHintable
        // drops both.
        List<KeyValuePair<MouseResponder, string>> zones = new List<KeyValuePair<MouseResponder, string>>();
        foreach (List<Task> tasks in activeTasks.Values)
        {
            foreach (Task task in tasks)
            {
                MouseResponder zone = task.hintZone;
                if (!task.complete && !m_hintIgnoredTasks.Contains(task.name) && IsHintable(zone) && !zones.Exists(z => z.Key == zone))
                {
                    ApplyToolTask apply = task as ApplyToolTask;
                    zones.Add(new KeyValuePair<MouseResponder, string>(zone, apply != null ? apply.toolName : null));
                }
            }
        }
        foreach (KeyValuePair<MouseResponder, List<string>> pair in m_closesApplyTools)
        {
            // The first tool of the zone's list that the player holds alive. These zones are not
            // checked against the ones listed above.
            string tool = pair.Value.Find(Tools.HaveAlive);
            if (tool != null && IsHintable(pair.Key))
            {
                zones.Add(new KeyValuePair<MouseResponder, string>(pair.Key, tool));
            }
        }
        return zones;
    }

    internal static bool IsHintable(MouseResponder zone)
    {
        ActiveZone activeZone = zone as ActiveZone;
        // A zone is hintable when it exists and takes mouse input, and, if it is an ActiveZone,
        // when it is visible.
        return zone != null && !zone.ignoreMouse && (activeZone == null || activeZone.visible);
    }

    #endregion
}

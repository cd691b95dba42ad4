/*
 * Runs the in-game overlay panel: a hint button with a timed cooldown and fill gauge, the
 * dreamcatcher counter, the diary button, a sliding tip strip, the return and transition
 * navigation buttons, and tutorial highlight helpers. Awake stores the instance in s_instance,
 * wires button callbacks and notification observers, and restores the hint cooldown from
 * GameState. The public static methods that use the instance check it for null first. Hints flow
 * from the hint button, through an optional zoom-out, to ActivateHint. ActivateHint asks the top
 * Scene for a target, shows the animated circle, scrolls the scene if needed and starts the
 * cooldown. Hide and Show and their animated variants move the panel, record whether the inventory
 * and HiddenObjectPanel were open in static flags, and reopen only those panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Actions;

public class IngamePanel : MouseResponder
{
    /// <summary>
    /// Seconds the hint circle stays before HideHintDynamically starts fading it. The same delay is
    /// used after a tool help screen is shown.
    /// </summary>
    const float s_hintVisibilityTime = 2.2f;
    /// <summary>
    /// Full cooldown in seconds after a hint. UpdateHintFill subtracts the frame time on Easy and
    /// half of it otherwise, so a full cooldown lasts 30 s on Easy and 60 s on other game types.
    /// The fill frame formula also divides by this value.
    /// </summary>
    const float s_HintCooldownTime = 30f;
    /// <summary>
    /// GameState key holding the remaining cooldown; it is public so other code can read or reset
    /// the persisted value.
    /// </summary>
    public const string s_hintCooldownState = "hint_cooldown";
    /// <summary>
    /// Seconds a tip stays before its Timer calls HideTip. Showing another tip while one is up
    /// restarts this count rather than adding a second timer.
    /// </summary>
    const float c_tipShownTime = 5f;
    
    /// <summary>
    /// Set in Awake to the last panel that woke; the static helpers reach the panel only through
    /// it.
    /// </summary>
    static IngamePanel s_instance;
    
    /// <summary>
    /// Raised by OnShowHint right after the hint circle is placed and starts playing, with
    /// EventArgs.Empty.
    /// </summary>
    public event EventHandler<EventArgs> showHint;
    /// <summary>
    /// Backing value for hintTarget. ActivateHint writes m_hintCircle.pos directly and does not
    /// update this field.
    /// </summary>
    Vector2 m_hintTarget = Vector2.zero;
    
    /// <summary>
    /// True while the panel is shown. It gates cooldown ticking in DoUpdate, and it makes Hide,
    /// Show and their animated variants act only on a real change of state.
    /// </summary>
    bool m_visible;

    [SerializeField]
    TextButton m_hintButton;
    
    [SerializeField]
    Sprite m_diary;
    
    [SerializeField]
    CompositionSequence m_diaryGlow;
    
    [SerializeField]
    TextButton m_buttonDiary;
    /// <summary>
    /// Set to true when a diary click starts and back to false by the 1 s timer that loads the
    /// diary screen.
    /// </summary>
    bool m_diaryOpening = false;
    /// <summary>
    /// Checked before playing the book-open animation; the 1.25 s timer in OnDiaryClick resets it
    /// to false.
    /// </summary>
    bool m_diaryOpen = false;

    [SerializeField]
    Sprite m_hintFill;
    [SerializeField]
    Sprite m_hintReady;
    
    /// <summary>
    ///  Really it's sprite with animation
    /// </summary>
    [SerializeField]
    Sprite m_hintCircle;
    /// <summary>
    /// Exposed so ActivateHint and ActivateTransition can run the scroll Sequence on the circle,
    /// which keeps it aligned with the scene while both move.
    /// </summary>
    public Sprite hintCircle {get {return m_hintCircle;}}
    /// <summary>
    /// Remaining cooldown in seconds; 0 means the hint button is ready. It is loaded from GameState
    /// in Awake and written back on every UpdateHintFill call.
    /// </summary>
    float m_hintCooldown;

    [SerializeField]
    Sprite m_tipBg;
    [SerializeField]
    TextMesh m_tipText;
    
    /// <summary>
    /// Non-null only while a tip is on screen. ShowTip uses it to choose between sliding the strip
    /// in and just restarting the timer.
    /// </summary>
    Timer m_hideTipTimer;

    [SerializeField]
    GameObject m_panelLeft;
    [SerializeField]
    GameObject m_panelRight;
    /// <summary>
    /// Recorded by Hide and HideDynamically and read by Show and ShowDynamically, so only panels
    /// that were open get reopened. Being static, the flags are shared by every instance.
    /// </summary>
    public static bool m_inventoryWasVisible = false;
    public static bool m_hoPanelWasVisible = false;

    [SerializeField]
    ColorPlane m_topFade;

    [SerializeField]
    ColorPlane m_bottomFade;

    [SerializeField]
    Button m_buttonShowSG;
    [SerializeField]
    Button m_buttonStrategyGuide;

    [SerializeField]
    TextButton m_menuButton;

    [SerializeField]
    Sprite m_catcherIdle;
    [SerializeField]
    Sprite m_catcherActive;
    [SerializeField]
    Sprite m_catcherPartFound;
    [SerializeField]
    ActiveZone m_zoneCatcher;

    [SerializeField]
    TextMesh m_catcherCountText;

    [SerializeField]
    Button m_returnButton;
    [SerializeField]
    Button m_transitionButton;

    public static IngamePanel instance {get{return s_instance;}}

    void Awake()
    {
        s_instance = this;
        m_visible = true;
        // The panel starts at the world origin. Hide later moves it to (-2000, -2000), and Show
        // puts x and y back to 0 while keeping this z.
        gameObject.transform.position = new Vector3(0f, 0f, -5000f);

        // The return button starts hidden; ShowReturnButtonIfNeeded swaps it with the transition
        // button for each screen.
        m_returnButton.Hide();
        // Assigned with = rather than +=, so it replaces any handler already set on the transition
        // button.
        m_transitionButton.onMouseClick = OnTransitionButtonClick;

        m_hintButton.onMouseClick += OnHintButton;
        // Clicks on the disabled button, which happen during cooldown, play a refusal sound and
        // show the cooldown tip instead.
        m_hintButton.onDisabledClick += (btn) =>
        {
            AudioSystem.PlaySound("common/no_hint");
            ShowTip(Localization.GetString("hint_being_cooldowned", "tips"));
        };

        m_buttonDiary.onMouseClick += OnDiaryClick;

        m_menuButton.onMouseClick += OnMenuButton;

        m_hintCircle.Hide();
        // Creates the cooldown key with 0 on first run so the cast below reads a value; later runs
        // resume whatever cooldown was saved.
        GameState.SetIfNot(s_hintCooldownState, 0f);
        m_hintCooldown = (float)GameState.Get(s_hintCooldownState);

        // Clicking the tip strip with either mouse button hides it at once through the
        // MouseResponder overload, which also destroys the pending timer.
        m_tipBg.onMouseClick += HideTip;
        m_tipBg.onRightMouseClick += HideTip;

        // Runs the fill logic once with no elapsed time, so the button's enabled state and gauge
        // frame match the restored cooldown before the first update.
        UpdateHintFill(0f);
        m_hintReady.Hide();

        // Each new journal page makes the diary glow through OnDiaryRecord.
        NotificationCenter.AddObserver("JournalAddPage", OnDiaryRecord);

        // The two guide buttons get handlers only when App.COLLECTORS_EDITION is set; otherwise
        // both are hidden.
        if (App.COLLECTORS_EDITION)
        {
            m_buttonShowSG.onMouseClick = OnButtonShowSGClick;
            m_buttonStrategyGuide.onMouseClick = OnStrategyGuideButton;
        }
        else
        {
            m_buttonShowSG.Hide();
            m_buttonStrategyGuide.Hide();
        }

        if (App.isPhone)
        {
            // Phone layout scales the side panels by 1.3 and moves them. ShowDynamically slides
            // them back to these same (80,148) and (953,160) positions, so the values must stay in
            // step.
            m_panelLeft.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
            m_panelLeft.transform.localPosition = new Vector3(80f, 148f, -100f);
            m_panelRight.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
            m_panelRight.transform.localPosition = new Vector3(953f, 160f, -100f);
            m_buttonShowSG.y = 380f;
            m_buttonStrategyGuide.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
            m_buttonStrategyGuide.x = 1140f;
        }
        
        //validate start state
        ValidateStartState();

        // ScreenStarted clears the dreamcatcher part-found indicator once the dreamcatcher screen
        // opens.
        NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);

        if (Localization.currentLanguage == Localization.Language.KO)
        {
            // For the KO language, the diary button label gets a smaller character size, a
            // different alignment height and a shifted position.
            m_buttonDiary.alignHeight = 25f;
            m_buttonDiary.m_text.characterSize = 5f;
            m_buttonDiary.m_text.transform.localPosition = new Vector3(-8f, 8.5f, m_buttonDiary.m_text.transform.localPosition.z);
        }
    }

    void ScreenStarted(Notification notify)
    {
        // Only a screen named dreamcatcher_screen matters here. Entering it counts as a visit,
        // which ValidateStartState and ActivateDreamCatcher handle through the
        // dreamcatcher_visited key.
        Screen s = notify.sender as Screen;
        if (s.name == "dreamcatcher_screen")
        {
            GameState.Set("dreamcatcher_visited", true);
            m_catcherPartFound.StopAnimation();
            m_catcherPartFound.Hide();
        }
    }

    void Start()
    {
        SubstituteHDTextures.SubstituteIfHDDevice(this);

        if (App.isPhone)
        {
            // On phones, a dedicated tip background is swapped in when the resource loads, the
            // sprite is refitted and the tip text is enlarged by 1.5. If loading fails, the
            // default background and size stay.
            Texture2D newBgTexture = Resources.Load("gui/common/tips_bg_Iphone") as Texture2D;
            if (newBgTexture != null)
            {
                m_tipBg.texture = newBgTexture;
                m_tipBg.FitToFrame();
                s_instance.m_tipText.characterSize *= 1.5f;
            }
        }
    }

    /// <summary>
    /// Rebuilds the dreamcatcher and diary widgets from GameState, so it can be called again to
    /// resync. Order matters: the get_dreamcatcher_tool check runs after the DreamCatcher_found
    /// check and overrides it, hiding the idle sprite and zone even when parts were found.
    /// </summary>
    public void ValidateStartState()
    {
        m_catcherActive.Hide();

        if (!GameState.Has("DreamCatcher_found"))
        {
            m_catcherIdle.Hide();
            m_zoneCatcher.Hide();
            m_catcherCountText.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            m_catcherIdle.Show();
            m_zoneCatcher.Show();
            m_catcherCountText.GetComponent<Renderer>().enabled = true;
            // The count is stored as a float in GameState, hence the double cast; for example, 7f
            // becomes "7/15".
            m_catcherCountText.text = ((int)(float)GameState.Get("DreamCatcher_found")).ToString() + "/15";
        }

        // With true passed as the fallback, a missing dreamcatcher_visited key counts as visited.
        // The part-found pulse therefore appears only after ActivateDreamCatcher sets the key to
        // false.
        if ((bool)GameState.Get("dreamcatcher_visited", true))
        {
            m_catcherPartFound.StopAnimation();
            m_catcherPartFound.Hide();
        }
        else
        {
            m_catcherPartFound.Show();
            m_catcherPartFound.PlayAnimation(ChangeType.StartToEndCycled);
        }
        // Reassigned with = on every call, so repeated validation keeps a single click handler.
        m_zoneCatcher.onMouseClick = (mrsp) => { DreamcatcherScreen.Load(); };

        if (GameState.Has("get_dreamcatcher_tool"))
        {
            m_catcherIdle.StopAnimation();
            m_catcherIdle.Hide();
            m_zoneCatcher.Hide();
        }

        // The diary sprite and button follow Diary_found. The glow is hidden without a diary and
        // stopped when no new chapter is pending.
        var found = GameState.Has("Diary_found");
        m_diary.visible = found;
        m_buttonDiary.visible = found;
        if (!found)
        {
            m_diaryGlow.Hide();
        }
        else if (!(bool)GameState.Get("diary_new_chapter", false))
        {
            m_diaryGlow.Stop();
        }

        // The inventory lock state is checked only when an InventoryPanel instance exists.
        if (GenericPanel<InventoryPanel>.instance != null)
        {
            GenericPanel<InventoryPanel>.instance.ValidateLockState();
        }
    }

    /// <summary>
    /// Turns the collected dreamcatcher into an inventory tool with a fly-in animation.
    /// </summary>
    public void GetDreamcatcherTool()
    {
        // Also writes 40_dreamcatcher_parts_found, which ActivateHint checks with GameState.Has
        // before its all-parts recursion.
        GameState.SetIfNot("get_dreamcatcher_tool", true);     
        GameState.Set("40_dreamcatcher_parts_found", false);
        // Cloned before hiding, so the copy keeps the idle sprite's current look. The copy is what
        // flies to the panel; the original stays hidden.
        var drmSmall = m_catcherIdle.Clone ();
        m_zoneCatcher.Hide();

        // After 0.5 s, the original is hidden and the copy is shown and flown. The tool is added,
        // the inventory reloaded and achievement part 12 granted only when the flight callback
        // fires.
        AddTimer(0.5f, (t) =>
        {
            m_catcherIdle.StopAnimation();
            m_catcherIdle.Hide();
            drmSmall.Show();
            ToolFoundScreen.FlyToPanel(drmSmall, (screen) => 
            {
                Tools.Add("40_dreamcatcher");
                InventoryPanel.Reload(true);
                AchievementsScreen.FindNewAchievementPart(12, 1f);
            });
        });
    }

    /// <summary>
    /// Called when a dreamcatcher part is collected. The zone is hidden while the activation
    /// animation plays, and everything else happens in its onFinish callback.
    /// </summary>
    public void ActivateDreamCatcher()
    {
        m_zoneCatcher.Hide();
        m_catcherIdle.Hide();
        m_catcherActive.Show();
        AudioSystem.PlaySound("common/dreamcatcher_active");
        m_catcherActive.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
        {
            m_zoneCatcher.Show();
            m_catcherActive.Hide();
            m_catcherIdle.Show();
            m_catcherCountText.GetComponent<Renderer>().enabled = true;
            // If the player is not already on the dreamcatcher screen, it is marked unvisited and
            // the part-found pulse starts; ScreenStarted clears both later.
            if (!(App.screenStack.Top() is DreamcatcherScreen))
            {
                GameState.Set("dreamcatcher_visited", false);
                m_catcherPartFound.Show();
                m_catcherPartFound.PlayAnimation(ChangeType.StartToEndCycled);
            }

            // The count increments the stored float: a stored 4f gives count 5, which is saved as
            // 5f and shown as "5/15". The first part instead creates the key with 1f and shows the
            // zone.
            var count = 1;
            if (GameState.Has("DreamCatcher_found"))
            {
                count = ((int)(float)GameState.Get("DreamCatcher_found")) + 1;
                GameState.Set("DreamCatcher_found", (float)count);
            }
            else
            {
                GameState.Set("DreamCatcher_found", 1f);
                m_zoneCatcher.Show();
            }
            
            m_catcherCountText.text = (count).ToString() + "/15";
        };
    }

    public void HideCatcherZone()
    {
        m_zoneCatcher.Hide();
    }

    public void ShowCatcherZone()
    {
        m_zoneCatcher.Show();
    }

    /// <summary>
    /// Marks the diary found and flies the book in. Position keys move from (-72,-101) to an
    /// overshoot at (23.94,9.75) and settle at (18,3) by 0.75 s, while rotation swings from -16 to
    /// 0. The Animator removes itself at the end.
    /// </summary>
    public void ActivateDiary()
    {
        GameState.Set("Diary_found", true);
        m_diary.Show();
        m_buttonDiary.Show();
        m_diaryGlow.Show();
        AudioSystem.PlaySound("common/book_load");
        var animator = m_diary.gameObject.AddComponent<Animator>();
        animator.SetKey(Animator.Trace.Position, 0.00f, new Vector2(-72, -101));
        animator.SetKey(Animator.Trace.Position, 0.38f, new Vector2(23.94f, 9.75f));
        animator.SetKey(Animator.Trace.Position, 0.50f, new Vector2(15.37f, -0.18f));
        animator.SetKey(Animator.Trace.Position, 0.58f, new Vector2(19.31f, 4.51f));
        animator.SetKey(Animator.Trace.Position, 0.67f, new Vector2(17.31f, 1.94f));
        animator.SetKey(Animator.Trace.Position, 0.75f, new Vector2(18, 3));

        animator.SetKey(Animator.Trace.Rotation, 0.00f, -16f);
        animator.SetKey(Animator.Trace.Rotation, 0.38f, 1.801f);
        animator.SetKey(Animator.Trace.Rotation, 0.50f, -1.539f);
        animator.SetKey(Animator.Trace.Rotation, 0.58f, 1.281f);
        animator.SetKey(Animator.Trace.Rotation, 0.67f, -0.965f);
        animator.SetKey(Animator.Trace.Rotation, 0.75f, 0f);
        animator.destroyOnEnd = true;
        animator.Play ();
    }

    /// <summary>
    /// Replaces the scene hint with a picture of how to use the tool currently held; it does
    /// nothing when no tool is active. The tool is read before it is dropped, so its name stays
    /// available below.
    /// </summary>
    public static void ShowToolHelp()
    {
        var curTool = InventoryPanel.instance.activeTool;
        if (curTool != null)
        {
            InventoryPanel.instance.DropActiveTool(true, true); //drop active tool

            Texture helpTex = null;
            // A prefab under tools_help is preferred and is rendered once into a texture. Without
            // it, App.GetHelpTexture is used, and the gag2 texture is the last fallback.
            var shareHelpPrefab = Resources.Load("tools_help/" + App.GetHelpTextureName(curTool.name));
            if (shareHelpPrefab != null)
            {
                var box = new GameObject("temp");
                // The prefab is built under a temporary root at z 1000, with its content placed at
                // (512,384) relative to that root.
                box.transform.position = new Vector3(0f, 0f, 1000f);
                
                var shareHelp = (GameObject)Instantiate(shareHelpPrefab);
                shareHelp.transform.parent = box.transform;
                shareHelp.transform.localPosition = new Vector3(512f, 384f, -100f);
                
                foreach (var txt in shareHelp.GetComponentsInChildren<TextMesh>())
                {
                    // Each TextMesh renderer is pointed at its font's material, so the glyphs draw
                    // with the right font texture in the capture.
                    txt.GetComponent<Renderer>().sharedMaterial = txt.font.material;
                }
                
                LocalizedText[] t = shareHelp.GetComponentsInChildren<LocalizedText>();
                foreach(LocalizedText tex in t)
                {
                    // Localized labels are built and aligned now, because the capture happens
                    // later in this same call.
                    tex.Build();
                    tex.Autoalign();
                }
                
                var ss = shareHelp.GetComponent<SerializedSprite>();

                var cameraObject = new GameObject("temp_camera");
                cameraObject.transform.parent = box.transform;
                // The camera sits at the screen centre, 500 units in front of the root. Its
                // orthographic size is half the sprite height, so the sprite's full height fills
                // the render texture.
                cameraObject.transform.localPosition = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -500f);
                
                var camera = cameraObject.AddComponent<Camera>();
                camera.orthographic = true;
                camera.orthographicSize = ss.height/2;
                camera.far = 5000f;
                camera.clearFlags = CameraClearFlags.SolidColor;
                camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
                // Only layer 27 is captured, and the clear colour is fully transparent, so the
                // texture keeps alpha around the picture.
                camera.cullingMask = 1 << 27;
                camera.depth = -10f;
    
                //create atlas for sprite
                var atlas = new RenderTexture((int)ss.width, (int)ss.height, 32, RenderTextureFormat.ARGB32);
                camera.targetTexture = atlas;
                // Camera.Render draws immediately, so the texture holds the picture before the
                // temporary root, including the camera, is destroyed below.
                camera.Render();
                
                helpTex = atlas;

                Destroy(box);
            }
            else 
            {
                helpTex = App.GetHelpTexture(curTool.name);
                if(helpTex == null)
                {
                    helpTex = Resources.Load("tools_help/texture/gag2") as Texture;
                }
            }

            // Achievement tracking runs only when a texture was actually shown.
            if (helpTex != null)
            {
                HintScreen.DoShow(helpTex);        
                AchievementsScreen.ShowAchievementIfUseHint(curTool.name);
            }else{
                Debug.Log("help texture == null");
            }
        }
    }

    protected virtual void OnShowHint(EventArgs e)
    {
        if (showHint != null)
        {
            showHint(this, e);
        }
    }

    /// <summary>
    /// Returns true and consumes the hint press when a tool is held. Tool help is shown instead of
    /// a scene hint, a hide is scheduled after 2.2 s and the full cooldown starts.
    /// </summary>
    private bool ShowHintScreenIfNeeded()
    {
        if (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null)
        {
            ShowToolHelp();
            InventoryPanel.instance.DropActiveTool(true, true);
            
            // Invoke looks up the method by name, so renaming HideHintDynamically silently breaks
            // this call.
            Invoke("HideHintDynamically", s_hintVisibilityTime);
            m_hintCooldown = s_HintCooldownTime;
            return true;
        }
        return false;
    }
    
    void OnHintButtonUp(MouseResponder btn)
    {
        ShowHintScreenIfNeeded();
    }
    
    void OnHintButton(MouseResponder btn)
    {
        //просмотр подсказки рисунка с оружием (по нажатию на иконку руки)
        if (ShowHintScreenIfNeeded())
        {
            return;
        }

        // For a Scene on top of the stack, an enlarged scene is zoomed out before the hint
        // activates, so the target is computed at minimum scale. When no zoom-out is needed,
        // zoomTime stays 0 and the timer fires without delay.
        var x = App.screenStack.Top();
        if (x != null && x is Scene)
        {
            var currentScene = x as Scene;

            var zoomTime = 0f;
            var zoomableScene = currentScene.GetComponent<ZoomedScreen>();
            if (zoomableScene != null)
            {
                if (currentScene.scale.x > 1f || currentScene.y > 1f)
                {
                    zoomTime = zoomableScene.ZoomToMinScale(2f);
                }
            }
            
            AddTimer(zoomTime, (t) =>
            {
                ActivateHint(currentScene);
            });
        }
    }

    /// <summary>
    /// Finds a hint target in the scene and shows it, or shows a tip saying why there is none. The
    /// recursive calls below re-run the whole lookup after changing GameState.
    /// </summary>
    void ActivateHint(Scene currentScene)
    {
        if (currentScene != null)
        {
            currentScene.ClosePostCard(null);

            Vector2? h = null;
            // GlobalHint.Available switches between a scene-wide candidate and the ordinary one;
            // either may return null.
            if (GlobalHint.Available)
            {
                h = currentScene.GlobalHintCandidate();
            }
            else
            {
                h = currentScene.HintCandidate();
            }
            
            //validate first room for hints in tutorial (to active step 7)
            if (currentScene.name == "02_storage_room" && !(bool)GameState.Get("tutorial_closed", true))
            {
                // Tutorial override for 02_storage_room while the tutorial is open: steps 7 and 8
                // always point at (897,552), and step 7 is marked done and the next step shown.
                if (Tutorial.GetCurrentStep() == 7 || Tutorial.GetCurrentStep() == 8)
                {
                    h = new Vector2(897f, 552f);
                    if (Tutorial.GetCurrentStep() == 7)
                    {
                        Tutorial.CurrentStepDone(7);
                        Tutorial.ShowCurrentStep();
                    }
                }
            }
            
            if (h != null)
            {
                AudioSystem.PlaySound("common/hint");

                // On success, the steps run in this order: place and play the circle, raise
                // showHint, disable the button, schedule the fade after 2.2 s and set the full
                // cooldown. The transition and tool follow-ups run last and may cut the cooldown
                // to 3.
                var target = (Vector2)h;
                m_hintCircle.pos = target;
                m_hintCircle.Show();
                m_hintCircle.PlayAnimation(ChangeType.StartToEnd);
                OnShowHint(EventArgs.Empty);
                m_hintCircle.opacity = 1f;
                m_hintButton.Disable();
                
                Invoke("HideHintDynamically", s_hintVisibilityTime);
                m_hintCooldown = IngamePanel.s_HintCooldownTime;

                ValidateHintIfNeeded(target);
                ShowHintedToolIfNeeded();

                //scene move                
                if (currentScene.scrolled)
                {
                    // If the target lies outside the visible strip, the scene scrolls to its left
                    // or right limit. Left: dx = scrollLeftDistance - x; right: dx =
                    // -(scrollRightDistance + x). Example: left 0, right 400, x -300 and target x
                    // 100 (< 300) give dx 300, ending at x 0.
                    var dx = 0f;
                    if (h.Value.x < Mathf.Abs(currentScene.x))
                    {
                        dx = currentScene.scrollLeftDistance - currentScene.x;
                    }
                    else if (h.Value.x > -currentScene.x + App.ScreenWidth)
                    {
                        dx = -(currentScene.scrollRightDistance + currentScene.x);
                    }

                    if (dx != 0f)
                    {
                        // Time is the share of the full scroll range, so crossing the whole range
                        // takes 1 s; the example above takes 300/400 = 0.75 s.
                        float time = Mathf.Abs(dx) / (currentScene.scrollLeftDistance + currentScene.scrollRightDistance);
                        // Scrolling is turned off during the move; the CallFunc at the end of the
                        // sequence run on the circle restores it.
                        currentScene.scrolled = false;

                        var m = EaseOut.Create(Actions.MoveBy.Create(time, new Vector3(dx, 0f, 0f)), 2f);
                        var moveAction = Sequence.Create(m, Actions.CallFunc.Create(() =>
                        {
                            if (currentScene != null) {
                                currentScene.scrolled = true;
                            }
                        }));
                        
                        // The scene and the circle get the same eased move, so the circle stays on
                        // its target while the view slides.
                        currentScene.RunAction(m.Clone());
                        hintCircle.RunAction(moveAction);
                    }
                }
            }
            else
            {
                //check decorative Dreamcatcher
                if (!(currentScene is MinigameScene || currentScene is ZoomScene) && GlobalHint.Available && GameState.Has("40_show_laura_zone"))
                {
                    // All 15 dreamcatcher_part keys must exist; the first missing one stops the
                    // loop.
                    var flag = true;
                    for (int i = 1; i <= 15; i++)
                    {
                        if (GameState.Has("dreamcatcher_part" + i) == false)
                        {
                            flag = false;
                            break;
                        }
                    }
                    
                    // When all parts are present and the flag key is absent, the key is set and
                    // ActivateHint runs again with the new state. Once the key exists, this branch
                    // cannot fire a second time.
                    if (flag && !GameState.Has("40_dreamcatcher_parts_found"))
                    {
                        GameState.Set("40_dreamcatcher_parts_found", true);
                        ActivateHint(currentScene);
                        return;
                    }
                }
                
                // Same pattern for 106_can_lift when App.COLLECTORS_EDITION is set: a present but
                // false flag is set to true and the lookup repeats once.
                if (App.COLLECTORS_EDITION && !(currentScene is MinigameScene || currentScene is ZoomScene) && GlobalHint.Available && GameState.Has("106_can_lift") && !(bool)GameState.Get("106_can_lift", false) )
                {
                    GameState.Set("106_can_lift", true);
                    ActivateHint(currentScene);
                    return;
                }

                // With no target, the tip says either that the scene has nothing left or that some
                // zoom zones are still unvisited.
                if (currentScene.isAllZoomsVisited)
                {
                    ShowTip(Localization.GetString("global_hint_empty", "tips"));
                }
                else
                {
                    ShowTip(Localization.GetString("not_all_zones_visited", "tips"));
                }
                AudioSystem.PlaySound("common/tip");
            }
        }
    }

    /// <summary>
    /// When the last hint was for a transition, the flag is cleared, the cooldown is cut to 3 s (6
    /// s of frame time outside Easy) and an arrow is put on the hinted portal.
    /// </summary>
    private void ValidateHintIfNeeded(Vector2 hintPos)
    {
        if ((bool)GameState.Get("is_transition_hinted", false))
        {
            GameState.Set("is_transition_hinted", false);
            m_hintCooldown = 3f;
            ShowHintCursorOnPortals(hintPos);
        }
    }

    private void ShowHintCursorOnPortals(Vector2 position)
    {
        // The portal name comes from is_portal_hinted and is cleared at once, so the arrow appears
        // for one hint only. An empty name does nothing.
        string zoneName = (string)GameState.Get("is_portal_hinted", string.Empty);
        if (zoneName != string.Empty)
        {
            GameState.Set("is_portal_hinted", string.Empty);
            
            ActiveZone zone = App.screenStack.Top().GetObject<ActiveZone>(zoneName);
            // cursorShowed is set for 2 s, matching the 2 s lifetime that the Destroy call below
            // gives the arrow.
            zone.userInfo["cursorShowed"] = true;
            Sprite zoneArrow = TouchScreenHint.CopyCursor(App.cursors[zone.cursor], new Vector3(zone.transform.position.x, zone.transform.position.y, zone.transform.position.z - 100), zone.transform);
            zoneArrow.ignoreMouse = true;
            zoneArrow.opacity = 1f;
            // For portal_back, both the arrow and the hint circle are raised by 70 units.
            if (zone.name == "portal_back")
            {
                zoneArrow.transform.localPosition += new Vector3(0f, 70f, 0f);
                m_hintCircle.transform.localPosition += new Vector3(0f, 70f, 0f);
            }
            AddTimer(2f, (t) => 
            {
                 zone.userInfo["cursorShowed"] = false;
            });
            Destroy(zoneArrow.gameObject, 2f); 
        }
    }

    /// <summary>
    /// If the hint targeted applying a tool, the key is cleared and the tool's inventory slot is
    /// highlighted, with the search restarting in the right-scroll direction.
    /// </summary>
    private void ShowHintedToolIfNeeded()
    {
        string tool = (string)GameState.Get("is_applytooltask_hinted", string.Empty);
        if (tool != string.Empty)
        {
            GameState.Set("is_applytooltask_hinted", string.Empty);
            scrollLeftCheck = true;
            FindInventorySlot(tool);
        }
    }

    /// <summary>
    /// Search direction for FindInventorySlot: true while it scrolls right, false once right
    /// scrolling has run out.
    /// </summary>
    bool scrollLeftCheck = true;
    /// <summary>
    /// Recursive search for the slot sprite named tool_ plus the tool name. If it is missing, the
    /// inventory fast-scrolls right until FastScrollRight returns false, then left until
    /// FastScrollLeft returns false, then logs. If found at y -100, it scrolls toward the slot and
    /// retries; otherwise a highlight circle is attached.
    /// </summary>
    void FindInventorySlot(string toolName)
    {
        Sprite t = InventoryPanel.instance.GetObject<Sprite>("tool_" + toolName);

        if (t == null)
        {
            if (scrollLeftCheck)
            {
                if (InventoryPanel.instance.FastScrollRight())
                {
                    FindInventorySlot(toolName);
                }
                else
                {
                    scrollLeftCheck = false;
                    FindInventorySlot(toolName);
                }
                
            }
            else 
            {
                if (InventoryPanel.instance.FastScrollLeft())
                {
                    FindInventorySlot(toolName);
                }
                else
                {
                    Debug.Log ("ERROR!");
                }
            }
        }
        else 
        {
            // A y of exactly -100 is treated here as not visible. A slot left of mid-screen
            // scrolls right; otherwise the inventory scrolls left.
            if (t.transform.position.y == -100f)
            {
                //not visible;
                if (t.transform.position.x < App.ScreenWidth/2)
                {
                    InventoryPanel.instance.FastScrollRight();
                }
                else
                {
                    InventoryPanel.instance.FastScrollLeft();
                }
                
                FindInventorySlot(toolName);
            }
            else  
            {
                // The highlight is a clone of the hint circle, parented to the slot, sized 213x211
                // and centred 100 units in front of it.
                var circle = m_hintCircle.Clone ();
                circle.transform.parent = t.transform;
                circle.width = 213;
                circle.height = 211;
                circle.HotSpotToCenter();
                circle.transform.localPosition = new Vector3(0, 0, -100f);
                circle.ignoreMouse = true;
                circle.visible = true;
                circle.opacity = 1f;
                
                InventoryPanel.DoOpen();

                circle.PlayAnimation(ChangeType.StartToEnd);
                // The inventory closes 1 s after the animation ends, and the circle is destroyed
                // at its end. For example, 24 frames at 12 FPS close the inventory after 3 s and
                // destroy the circle after 2 s.
                AddTimer(circle.framesCount / circle.FPS + 1f, (tt) => 
                {
                    InventoryPanel.DoClose();
                });
                Destroy(circle.gameObject, circle.framesCount / circle.FPS);
            }
        }
    }
    
    /// <summary>
    /// Setting the same value does nothing; a new value moves the circle and is stored.
    /// </summary>
    public Vector2 hintTarget
    {
        get { return m_hintTarget;}
        set
        {
            if (m_hintTarget == value) return;
            m_hintCircle.pos = value;
            m_hintTarget = value;
        }
    }

    /// <summary>
    /// When DropActiveTool reports a dropped tool, the click ends there and the guide opens only on
    /// a later click.
    /// </summary>
    void OnStrategyGuideButton(MouseResponder sgButton)
    {
        if (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true, true))
        {
            return;
        }

        StrategyGuideScreen.Load();
    }

    void OnButtonShowSGClick(MouseResponder m)
    {
        if (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true, true))
        {
            return;
        }

        ShowStrategyGuideButton(0.5f);
    }

    /// <summary>
    /// Slides both guide buttons out over animTime and back after 3 s. Every click schedules its
    /// own 3 s hide.
    /// </summary>
    private void ShowStrategyGuideButton(float animTime)
    {
        float buttonY = App.isPhone ? 380 : 527;
        m_buttonShowSG.MoveTo(new Vector2(90f, buttonY), animTime);
        float sgX = App.isPhone ? 925 : 940;
        m_buttonStrategyGuide.MoveTo(new Vector2(sgX, 650f), animTime);
        AddTimer(3f, (t) =>
        {
            HideStrategyGuideButton(0.5f);
        });
    }

    /// <summary>
    /// Resting positions are x 30 for the show button and x 1120 (1140 on phone) for the guide
    /// button. Hide calls this with 0 s and HideDynamically with 0.25 s.
    /// </summary>
    private void HideStrategyGuideButton(float animTime)
    {
        float buttonY = App.isPhone ? 380 : 527;
        m_buttonShowSG.MoveTo(new Vector2(30f, buttonY), animTime);
        float sgX = App.isPhone ? 1140 : 1120;
        m_buttonStrategyGuide.MoveTo(new Vector2(sgX, 650f), animTime);
    }

    public override void DoUpdate (float timeDelta)
    {
        // The cooldown pauses while a MinigamePanel is visible or while this panel is hidden.
        if (!GenericPanel<MinigamePanel>.visible && m_visible)
        {
            UpdateHintFill(timeDelta);           
        }

        if (App.CHEATS_ENABLED) 
        {
            // Cheat: the R key or a four-touch move clears the minigame skip cooldown when that
            // panel is up, and the hint cooldown otherwise, unless the console is open.
            if ((Input.GetKeyDown(KeyCode.R) || Input.MultiTap(4, TouchPhase.Moved)))
            { //* CHEAT *
                if (!Console.visible) 
                {
                    if (GenericPanel<MinigamePanel>.visible)
                        MinigamePanel.skipCooldown = 0;
                    else 
                        m_hintCooldown = 0;
                }
            }
        }
    }

    /// <summary>
    /// Advances the cooldown and maps it to the button state and gauge frame. isFullCooldown is
    /// true only if time was left on entry, so BlinkHintReady fires once, on the call that reaches
    /// zero, not on every later call.
    /// </summary>
    void UpdateHintFill(float timeDelta)
    {
        var isFullCooldown = false;
        if (m_hintCooldown > 0f)
        {
            if(Profiles.current.options.gameType == GameType.Easy)
            {
                m_hintCooldown -= timeDelta;
            }else
            {
                m_hintCooldown -= timeDelta*0.5f;
            }

            isFullCooldown = true;
        }
        
        if (m_hintCooldown <= 0f)
        {
            m_hintCooldown = 0f;
            m_hintButton.Enable();
            m_hintFill.frame = m_hintFill.framesCount - 1;
            if (isFullCooldown)
            {
                BlinkHintReady();
            }
        }
        else
        {
            m_hintButton.Disable();
            m_hintFill.Show();
            // The frame grows with elapsed cooldown: with 31 frames and 12 s left, the frame is 30
            // * (30 - 12) / 30 = 18.
            m_hintFill.frame = Mathf.FloorToInt((m_hintFill.framesCount - 1) * (s_HintCooldownTime - m_hintCooldown) / s_HintCooldownTime);
        }
        
        // Saved on every call, so the cooldown persists across screens and reloads.
        GameState.Set(s_hintCooldownState, m_hintCooldown);
    }

    /// <summary>
    /// External gauge driver taking progress from 0 to 1; for example, 31 frames and 0.5 give frame
    /// 15. The gauge hides once progress reaches 1.
    /// </summary>
    public static void UpdateHintFillProgress(float progress)
    {
        if (s_instance != null)
        {
            s_instance.m_hintFill.frame = Mathf.FloorToInt((s_instance.m_hintFill.framesCount - 1) * progress);
            s_instance.m_hintFill.visible = progress < 1f;
        }
    }

    /// <summary>
    /// Swaps the fill gauge for the ready animation and hides that animation after 1.5 s.
    /// </summary>
    public static void BlinkHintReady()
    {
        if (s_instance != null)
        {
            s_instance.m_hintFill.Hide();
            s_instance.m_hintReady.Show();
            s_instance.m_hintReady.PlayAnimation(ChangeType.StartToEnd);
            s_instance.m_hintReady.AddTimer(1.5f, (t) => { s_instance.m_hintReady.Hide(); });
        }
    }

    public float hintCooldown {get {return m_hintCooldown;} set {m_hintCooldown = value; }}//Temp public for cheat

    /// <summary>
    /// Hiding the circle also reapplies the fill state with no elapsed time.
    /// </summary>
    public void HideHint()
    {
        m_hintCircle.Hide();
        UpdateHintFill(0f);
    }

    /// <summary>
    /// Fades the circle, then hides it 0.75 s later through Invoke by name.
    /// </summary>
    public void HideHintDynamically()
    {
        m_hintCircle.FadeOut();
        Invoke("HideHint", 0.75f);
    }
    
    /// <summary>
    /// Starts the fade only when the circle is still visible.
    /// </summary>
    public void HideHintIfNeeded()
    {
        if(m_hintCircle.visible)
        {
            HideHintDynamically();
        }
    }

    void OnMenuButton(MouseResponder btn)
    {
        if (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true, true))
        {
            return;
        }
        IngameMenuScreen.DoShow();
    }

    /// <summary>
    /// Diary opening timeline: at once, hide the button, clear the new-chapter flag and stop the
    /// glow. At 0.25 s the book moves to z -10, and at 1 s diary_screen loads. At 1.25 s, z 10, the
    /// button, the glow and frame 0 are restored.
    /// </summary>
    void OnDiaryClick(MouseResponder diaryButton)
    {
        if (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true, true))
        {
            return;
        }

        m_buttonDiary.Hide();
        GameState.Set("diary_new_chapter", false);
        m_diaryGlow.StopAndHide();
        m_diaryGlow.Rewind(false);
        m_diaryOpening = true;

        if (!m_diaryOpen)
        {
            m_diary.StopAnimation();
            m_diary.PlayAnimation(ChangeType.StartToEnd);
            AudioSystem.PlaySound("common/book_open");
        }
        AddTimer(0.25f, (t) =>
        {
            m_diary.z = -10f;

        });
        AddTimer(1f, (timer) =>
        {
            if (m_diaryOpening)
                m_diaryOpening = false;

            App.LoadScreen("diary_screen");
        });
        // This last step uses its own Timer component rather than AddTimer.
        gameObject.AddComponent<Timer>().Init(1.25f, (timer) =>
        {
            m_diary.z = 10f;
            m_buttonDiary.Show();
            m_diaryGlow.Show();
            m_diary.StopAnimation();
            m_diary.frame = 0;
            m_diaryOpen = false;
        }, false);
    }

    /// <summary>
    /// Each added journal page re-sorts the pages, flags a new chapter for ValidateStartState and
    /// OnDiaryClick, and starts the glow. The sound plays only once the diary has been found.
    /// </summary>
    void OnDiaryRecord(Notification notify)
    {
        Profiles.current.journal.SortPages();
        GameState.Set("diary_new_chapter", true);
        m_diaryGlow.Play();

        if (GameState.Has("Diary_found"))
        {
            AudioSystem.PlaySound("common/book_active");
        }
    }

    public static void HideDiaryParticles()
    {
        if (s_instance != null)
        {
        }
    }

    //  TEXT [OF TIPS] manager
    public static void ShowTip(string tip) 
    {
        // The text is wrapped to the screen width minus 50, then faded from half to full alpha
        // over 0.25 s.
        if (s_instance != null)
        {         
            s_instance.m_tipText.text = tip;
            s_instance.m_tipText.AlignWords(App.ScreenWidth - 50);
            Color c = s_instance.m_tipText.GetComponent<Renderer>().material.color;
            c.a = 1f;
            Color tempColorForFadeOut = c;
            tempColorForFadeOut.a = .5f;
            s_instance.m_tipText.gameObject.AddComponent<ColorChanger>().Change(tempColorForFadeOut, c, 0f, .25f, ChangeType.StartToEnd);
			
            // First tip: the strip slides to y 750 and a 5 s timer starts. If a tip is already up,
            // only the timer restarts at 5 s.
            if (s_instance.m_hideTipTimer == null)
            {
                s_instance.m_tipBg.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 750, -100f), 0f, .25f, ChangeType.StartToEnd);
                s_instance.m_hideTipTimer = s_instance.gameObject.AddComponent<Timer>();
                s_instance.m_hideTipTimer.Init(c_tipShownTime, HideTip, false);
            }
            else
            {
                s_instance.m_hideTipTimer.timeToFire = c_tipShownTime;
            }
        }
    }

    /// <summary>
    /// Overrides how long the current tip stays; it is ignored when no tip is shown.
    /// </summary>
    public static void SetHintShownTime(float time)
    {
        if (s_instance && s_instance.m_hideTipTimer != null)
        {
            s_instance.m_hideTipTimer.timeToFire = time;
        }
    }

    /// <summary>
    /// Passes true only when a timer exists, so the pending timer is removed along with the tip.
    /// </summary>
    public static void HideTip()
    {
        if (s_instance != null)
        {
            HideTip(s_instance.m_hideTipTimer != null);
        }
    }

    /// <summary>
    /// Slides the strip to y 820 and always clears the timer reference, so the next ShowTip slides
    /// in again. This overload does no null check on s_instance; the public overload does.
    /// </summary>
    static void HideTip(bool destroyTimer)
    {
        //animate arrow to Y = Y_Hide;
        s_instance.m_tipBg.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 820, -100f), 0f, .25f, ChangeType.StartToEnd);
                
        if (destroyTimer && s_instance.m_hideTipTimer != null)
        {
            Destroy(s_instance.m_hideTipTimer);
        }
        s_instance.m_hideTipTimer = null;
    }

    static void HideTip(MouseResponder trigger)
    {
        HideTip(true);
    }

    /// <summary>
    /// Called by the timer itself, so it passes false and does not destroy that Timer component.
    /// </summary>
    static void HideTip(Timer timer)
    {
        HideTip(false);
    }

    /// <summary>
    /// Instant hide: disables updates, moves the panel to (-2000,-2000) and hides the inventory and
    /// HiddenObjectPanel after recording their visibility. It also blocks the mouse on the diary,
    /// guide and menu buttons and snaps the guide buttons home. Returns false when there is no
    /// instance or it is already hidden.
    /// </summary>
    public static bool Hide()
    {
        Beholder.HideButtonIfNeeded();

        if (s_instance != null && s_instance.m_visible)
        {
            s_instance.enabled = false;
            s_instance.m_visible = false;
            Vector3 p = s_instance.transform.localPosition ;
            p.y = -2000f;
            p.x =-2000f;
            s_instance.transform.localPosition = p;
            m_inventoryWasVisible = GenericPanel<InventoryPanel>.visible;
            if (m_inventoryWasVisible)
            {
                GenericPanel<InventoryPanel>.Hide();
            }

            m_hoPanelWasVisible = GenericPanel<HiddenObjectPanel>.visible;
            if (m_hoPanelWasVisible)
            {
                GenericPanel<HiddenObjectPanel>.Hide();
            }

            s_instance.m_buttonDiary.ignoreMouse = true;
            s_instance.m_buttonStrategyGuide.ignoreMouse = true;
            s_instance.m_menuButton.ignoreMouse = true;

            s_instance.HideStrategyGuideButton(0f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reverses Hide: x and y go back to 0 with z kept, panels reopen only if they were open, and
    /// the buttons become clickable again.
    /// </summary>
    public static bool Show()
    {
        Beholder.ShowButtonIfNeeded();

        if (s_instance != null && !s_instance.m_visible)
        {
            s_instance.enabled = true;
            s_instance.m_visible = true;
            Vector3 p = s_instance.transform.localPosition ;
            p.x = 0f; p.y = 0f;
            s_instance.transform.localPosition = p;
            if (m_inventoryWasVisible)
            {
                GenericPanel<InventoryPanel>.Show();
            }

            if (m_hoPanelWasVisible)
            {
                GenericPanel<HiddenObjectPanel>.Show();
            }
            s_instance.m_buttonDiary.ignoreMouse = false;
            s_instance.m_buttonStrategyGuide.ignoreMouse = false;
            s_instance.m_menuButton.ignoreMouse = false;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Animated hide: the side panels slide out over 0.25 s and MovieFadeOut moves the fade planes,
    /// but the component stays enabled. Setting m_visible to false still stops the cooldown in
    /// DoUpdate.
    /// </summary>
    public static bool HideDynamically()
    {
        Beholder.HideButtonIfNeeded();

        if (s_instance != null && s_instance.m_visible)
        {
            if (App.isPhone)
            {
                s_instance.m_panelLeft.AddComponent<LocalPositionChanger>().Change(new Vector3(-88f, 148f, -100f), 0f, .25f, ChangeType.StartToEnd);
                s_instance.m_panelRight.AddComponent<LocalPositionChanger>().Change(new Vector3(1120f, 160f, -100f), 0f, .25f, ChangeType.StartToEnd);
            }
            else 
            {
                s_instance.m_panelLeft.AddComponent<LocalPositionChanger>().Change(new Vector3(-70f, 115f, -100f), 0f, .25f, ChangeType.StartToEnd);
                s_instance.m_panelRight.AddComponent<LocalPositionChanger>().Change(new Vector3(1100f, 123f, -100f), 0f, .25f, ChangeType.StartToEnd);
            }
            m_inventoryWasVisible = GenericPanel<InventoryPanel>.visible;
            if (m_inventoryWasVisible)
            {
                GenericPanel<InventoryPanel>.Hide();
            }
            m_hoPanelWasVisible = GenericPanel<HiddenObjectPanel>.visible;
            if (m_hoPanelWasVisible)
            {
                GenericPanel<HiddenObjectPanel>.Hide();
            }

            s_instance.m_visible = false;

            MovieFadeOut();
            s_instance.m_buttonDiary.ignoreMouse = true;
            s_instance.m_buttonStrategyGuide.ignoreMouse = true;
            s_instance.m_menuButton.ignoreMouse = true;

            s_instance.HideStrategyGuideButton(0.25f);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Resets x and y to 0 first, so it also undoes an instant Hide, then slides the side panels
    /// back to their shown positions.
    /// </summary>
    public static bool ShowDynamically()
    {
        Beholder.ShowButtonIfNeeded();

        if (s_instance != null && !s_instance.m_visible)
        {
            Vector3 p = s_instance.transform.localPosition ;
            p.x = 0f; p.y = 0f;
            s_instance.transform.localPosition = p;

            if (App.isPhone)
            {
                s_instance.m_panelLeft.AddComponent<LocalPositionChanger>().Change(new Vector3(80f, 148f, -100f), 0f, .25f, ChangeType.StartToEnd);
                s_instance.m_panelRight.AddComponent<LocalPositionChanger>().Change(new Vector3(953f, 160f, -100f), 0f, .25f, ChangeType.StartToEnd);
            }
            else
            {
                s_instance.m_panelLeft.AddComponent<LocalPositionChanger>().Change(new Vector3(62f, 115f, -100f), 0f, .25f, ChangeType.StartToEnd);
                s_instance.m_panelRight.AddComponent<LocalPositionChanger>().Change(new Vector3(969f, 123f, -100f), 0f, .25f, ChangeType.StartToEnd);
            }

            if (m_inventoryWasVisible)
            {
                GenericPanel<InventoryPanel>.Show();
            }

            if (m_hoPanelWasVisible)
            {
               GenericPanel<HiddenObjectPanel>.Show();
            }

            s_instance.enabled = true;
            s_instance.m_visible = true;
            s_instance.m_buttonDiary.ignoreMouse = false;
            s_instance.m_buttonStrategyGuide.ignoreMouse = false;
            s_instance.m_menuButton.ignoreMouse = false;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Slides the top plane to y 743 and the bottom plane to y 25 over 0.25 s. MovieFadeOut moves
    /// them 55 units further out, to 798 and -30.
    /// </summary>
    public static void MovieFadeIn()
    {
        if (s_instance != null)
        {
            s_instance.m_topFade.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 743, -100f), 0f, .25f, ChangeType.StartToEnd);
            s_instance.m_bottomFade.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 25, -100f), 0f, .25f, ChangeType.StartToEnd);
        }
    }

    public static void MovieFadeOut()
    {
        if (s_instance != null)
        {
            s_instance.m_topFade.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 798, -100f), 0f, .25f, ChangeType.StartToEnd);
            s_instance.m_bottomFade.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, -30, -100f), 0f, .25f, ChangeType.StartToEnd);
        }
    }

    /// <summary>
    /// Editor-only outline of the App.ScreenWidth by App.ScreenHeight area.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0f));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0f), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0f, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0f, App.ScreenHeight), Vector2.zero);
    }

    /// <summary>
    /// Losing application focus freezes the panel, and regaining it unfreezes it.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            Freeze();
        }
        else
        {
            UnFreeze();
        }
    }
	
    public override void OnFreeze()
    {
        base.OnFreeze();
        // Freeze and UnFreeze are forwarded to every MonoBehaviourEx found by
        // GetComponentsInChildren, which includes components on this GameObject.
        MonoBehaviourEx[] mb = GetComponentsInChildren<MonoBehaviourEx>();

        foreach (MonoBehaviourEx m in mb)
        {
            m.Freeze();
        }
    }

    public override void OnUnFreeze()
    {
        base.OnUnFreeze();
        MonoBehaviourEx[] mb = GetComponentsInChildren<MonoBehaviourEx>();

        foreach (MonoBehaviourEx m in mb)
        {
            m.UnFreeze();
        }
    }

    #region return/transition button

    /// <summary>
    /// Chooses the navigation button for the new top screen. Scenes get the return button unless
    /// they are QuestScenes with an empty ReturnLocationID, and a HintScreen gets a return button
    /// that pops it. Other screens leave the buttons as they are.
    /// </summary>
    public void ShowReturnButtonIfNeeded(Screen currentScreen)
    {
        if (currentScreen is Scene)
        {
            var scene = currentScreen as Scene;

            if (scene is QuestScene && scene.ReturnLocationID == string.Empty)
            {
                HideReturnButton();
            }
            else
            {
                ShowReturnButton(scene);            
            }
        }
        else if (currentScreen is HintScreen)
        {
            if (!m_returnButton.visible)
            {
                m_transitionButton.Hide();
                m_returnButton.ShowAndFadeIn();
            }
            else
            {
                m_returnButton.ignoreMouse = false;
            }
            
            m_returnButton.onMouseClick = (btn) =>
            {
                //drop inventory active tool
                if (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true, true))
                {
                    return;
                }

                m_returnButton.ignoreMouse = true;
                // After the pop, the check repeats 0.2 s later for the new top screen. A top
                // screen that is not a Scene arrives here as null and matches neither branch.
                App.screenStack.Pop();

                AddTimer(0.2f, (t) =>
                {
                    instance.ShowReturnButtonIfNeeded(App.screenStack.Top() as Scene);
                });
            };
        }
    }

    /// <summary>
    /// Swaps back to the transition button only if the return button was showing, and always clears
    /// the click handler.
    /// </summary>
    private void HideReturnButton()
    {
        if (m_returnButton.visible)
        {
            m_returnButton.Hide();
            m_transitionButton.ShowAndFadeIn();
        }
        m_returnButton.onMouseClick = null;
    }

    private void ShowReturnButton(Scene currentScene)
    {
        if (!m_returnButton.visible)
        {
            m_transitionButton.Hide();
            m_returnButton.ShowAndFadeIn();

            // Tutorial lock: while the tutorial is open, in a scene whose name starts with 02
            // (02_storage_room splits to "02") and at steps 7 to 10, the return button stays
            // unclickable.
            if (!(bool) GameState.Get("tutorial_closed", true) && currentScene.name.Split('_')[0] == "02" 
                && Tutorial.GetCurrentStep() > 6 && Tutorial.GetCurrentStep() < 11)
            {
                m_returnButton.ignoreMouse = true;//tutorial turn off return button
            }
        }
        else
        {
            if (!(bool)GameState.Get("tutorial_closed", true) && currentScene.name.Split('_')[0] == "02" 
                && Tutorial.GetCurrentStep() > 6 && Tutorial.GetCurrentStep() < 11)
            {
                m_returnButton.ignoreMouse = true;//tutorial turn off return button
            }else
            {
                m_returnButton.ignoreMouse = false;
            }
        }

        // The handler captures currentScene. A ZoomScene closes in place, and a DreamcatcherScreen
        // returns to its stored location and re-shows the catcher zone. Other scenes load
        // ReturnLocationID, finishing tutorial step 6 first.
        m_returnButton.onMouseClick = (btn) =>
        {
            //drop inventory active tool
            if (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true, true))
            {
                return;
            }

            m_returnButton.ignoreMouse = true;
            if (currentScene is ZoomScene)
            {
                // The check also catches a ZoomScene that Unity has already destroyed.
                if (currentScene)
                {
                    (currentScene as ZoomScene).CloseAt(0f);
                
                    AddTimer(0.2f, (t) =>
                    {
                        instance.ShowReturnButtonIfNeeded(App.screenStack.Top() as Scene);
                    });
                }
            }else if (currentScene is DreamcatcherScreen)
            {
                if (currentScene.ReturnLocationID != string.Empty)
                {
                    App.LoadLevel(currentScene.ReturnLocationID);//take from user info
                }else
                {
                    Debug.Log("no return location id");
                }

                instance.ShowCatcherZone();
            }else
            {
                if (!(bool) GameState.Get("tutorial_closed", true) && Tutorial.GetCurrentStep() == 6)
                {
                    Tutorial.CurrentStepDone(6);
                    Tutorial.HideSecondArrow();
                    Tutorial.HideTutorial();
                    Tutorial.HideInputBlocker();
                    Tutorial.HideZoneForClick();
                    GenericPanel<InventoryPanel>.instance.IgnoreMouse = false;
                }
                App.LoadLevel(currentScene.ReturnLocationID);
            }
        };
    }

    private void OnTransitionButtonClick(MouseResponder m)
    {
        //drop inventory active tool
        if (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true, true))
        {
            return;
        }

        // Mirrors the hint path: zoom out first, then activate the transition 0.1 s after the zoom
        // time.
        var x = App.screenStack.Top();
        if (x != null && x is Scene)
        {
            var currentScene = x as Scene;

            var zoomTime = 0f;
            var zoomableScene = currentScene.GetComponent<ZoomedScreen>();
            if (zoomableScene != null)
            {
                if (currentScene.scale.x > 1f || currentScene.y > 1f)
                {
                    zoomTime = zoomableScene.ZoomToMinScale(2f);
                }
            }
            
            AddTimer(zoomTime + 0.1f, (t) =>
            {
                ActivateTransition(currentScene);
            });
        }
    }

    /// <summary>
    /// Shows navigation cursors on usable portals. When every usable portal is off-screen, it
    /// scrolls toward a random one; it also advances tutorial step 4.
    /// </summary>
    private void ActivateTransition(Scene currentScene)
    {
        //anti-multitap
        m_transitionButton.Disable();            
        // The button is re-enabled after 2.5 s regardless of what happens below.
        AddTimer(2.5f, (t) =>
        {
            m_transitionButton.Enable();
        });
        
        Vector2? h = null;
        
        List<ActiveZone> filteredPortals = new List<ActiveZone>();
        var validPortalCount = 0; 
        foreach (var p in currentScene.portals)
        {
            // A portal counts when it takes mouse input and does not use the Zoom cursor. A key
            // containing zoom counts only when that key plus _is_fs_zoom is set.
            if(!p.Value.ignoreMouse && p.Value.cursor!=Cursor.Type.Zoom)
            {
                if (!p.Key.Contains("zoom") ||GameState.Has(p.Key + "_is_fs_zoom"))
                {
                    TouchScreenHint.ShowNavigationCursor(p.Value);
                    validPortalCount++;
                    if (p.Value.transform.position.x < 0 || p.Value.transform.position.x > App.ScreenWidth)
                    {
                        filteredPortals.Add(p.Value);
                    }
                }
            }
        }
			
        // A scroll target is chosen only when all counted portals lie outside 0 to ScreenWidth;
        // one visible portal means no scroll.
        if (filteredPortals.Count != 0 && filteredPortals.Count == validPortalCount)
        {
            // The index range 0 to Count-1 is passed to Randomizer.Int.
            h = filteredPortals[Randomizer.Int(0, filteredPortals.Count - 1)].transform.position;
        }

        // Same edge-scroll rule and timing as in ActivateHint.
        if (h != null && currentScene.scrolled)
        {
            var dx = 0f;
            if (h.Value.x < Mathf.Abs(currentScene.x))
            {
                dx = currentScene.scrollLeftDistance - currentScene.x;
            }
            else if (h.Value.x > -currentScene.x + App.ScreenWidth)
            {
                dx = -(currentScene.scrollRightDistance + currentScene.x);
            }

            if (dx != 0f)
            {
                float time = Mathf.Abs(dx) / (currentScene.scrollLeftDistance + currentScene.scrollRightDistance);
                currentScene.scrolled = false;

                var m = EaseOut.Create(Actions.MoveBy.Create(time, new Vector3(dx, 0f, 0f)), 2f);
                var moveAction = Sequence.Create(m.Clone(), Actions.CallFunc.Create(() =>
                {
                    if (currentScene != null) 
                    {
                        currentScene.scrolled = true;
                    }
                }));

                currentScene.RunAction(m.Clone());
                hintCircle.RunAction(moveAction);
            }
        }
        
        // Tutorial step 4: the step is marked done, a copy of the forward portal's cursor pulses
        // 110 units in front of it, and the scene moves to x 208 over 0.25 s.
        if (!(bool) GameState.Get("tutorial_closed", true) && Tutorial.GetCurrentStep() == 4)
        {
            Tutorial.CurrentStepDone(4);
            Tutorial.ShowCurrentStep();

            var ez = currentScene.GetObject<ActiveZone>("portal_forward");
            ez.userInfo["cursorShowed"] = true;
            Sprite zoneArrow = TouchScreenHint.CopyCursor(App.cursors[ez.cursor], new Vector3(ez.transform.position.x, ez.transform.position.y, ez.transform.position.z - 110f), ez.transform);
            zoneArrow.ignoreMouse = true;
            zoneArrow.opacity = 1f;
            zoneArrow.name = "tutorial_help_cursor";

            BacklightObject(zoneArrow);

            currentScene.RunAction(Actions.MoveTo.Create(.25f, new Vector3(208f, 0f, 0f)));
        }
    }
    #endregion

    #region highlight button on tutorial
    //highlight functions
    public static void BacklightObject(GameElement ge)
    {
	
        // Pulse: scale to 1.2 and back to 1.0 over 0.6 s, then restart while the object exists.
        // The double check also covers a destroyed Unity object.
        ScaleTo scaleUp = ScaleTo.Create(.3f, 1.2f);
        ScaleTo scaleDown = ScaleTo.Create(.3f, 1.0f);
			
        Actions.SingleAction sequence = Actions.Sequence.Create(new Actions.SingleAction[]{scaleUp, scaleDown, Actions.CallFunc.Create(()=>
        {
            if (ge && ge != null)
            {
                BacklightObject(ge);
            }
        })});
			
        ge.RunAction(sequence);
    }

    //hightlight button until click
    static void BacklightObjectUntilClick(MouseResponder m)
    {
        // Each pass registers a click handler that clears its own cycle flag. The pulse stops
        // after a click or once the button ignores the mouse.
        bool cycle = true;
        m.onMouseClick += (btn) => { cycle = false; };

        ScaleTo scaleUp = ScaleTo.Create(.3f, 1.2f);
        ScaleTo scaleDown = ScaleTo.Create(.3f, 1.0f);
			
        Actions.SingleAction sequence = Actions.Sequence.Create(new Actions.SingleAction[]{scaleUp, scaleDown, Actions.CallFunc.Create(()=>
        {
            if (cycle && !m.ignoreMouse)
            {
                BacklightObjectUntilClick(m);
            }
        })});
			
        m.RunAction(sequence);
    }
    
    //highlight transition button
    public static void BacklightTransitionButton()
    {
        // Without an instance, these helpers only log and return.
        if (s_instance == null)
        {
            Debug.Log("need start game from main scene");
            return;
        }

        BacklightObjectUntilClick(s_instance.m_transitionButton);
    }
    //highlight return button
    public static void BacklightReturnButton()
    {
        if (s_instance == null)
        {
            Debug.Log("need start game from main scene");
            return;
        }

        BacklightObjectUntilClick(s_instance.m_returnButton);
    }

    public static void SetHintButtonIgnoreMouse(bool state)
    {
        if (s_instance == null)
        {
            Debug.Log("need start game from main scene");
            return;
        }

        s_instance.m_hintButton.ignoreMouse = state;
    }

    public static void SetReturnButtonIgnoreMouse(bool state)
    {
        if (s_instance == null)
        {
            Debug.Log("need start game from main scene");
            return;
        }

        s_instance.m_returnButton.ignoreMouse = state;
    }

    public static void SetTransitionButtonIgnoreMouse(bool state)
    {
        if (s_instance == null)
        {
            Debug.Log("need start game from main scene");
            return;
        }

        s_instance.m_transitionButton.ignoreMouse = state;
    }
    #endregion
}

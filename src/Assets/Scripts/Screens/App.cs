/*
 * App is the root MonoBehaviourEx that boots the game and then drives mouse, cursor and keyboard
 * handling every frame. Awake hands native window callbacks over and calls InitEx, which sets up
 * localization, builds the cursor objects, registers inventory tools with their help textures and
 * console commands, calls Init to load app state and profiles, and finally checks startup files
 * before loading the first additive scene. Each DoUpdate runs StaticUpdate, where _UpdateMouse
 * raycasts for the responder under the pointer and forwards enter, leave, move, click and zoom
 * events, and _UpdateKeyboard handles screenshots. Level and screen loading, the cursor stack with
 * its override, and the drag and mouse-tracking coroutines are static helpers that share the
 * single s_instance, the static screen stack and the s_trackingMouse flag.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Print;
using Player = Profiles;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Text = System.Text;

/// <summary>
/// Almost all state lives in static fields, so App behaves as a singleton: only the instance that
/// last ran Awake is reachable through s_instance and the instance property.
/// </summary>
public class App : MonoBehaviourEx
{
    /// <summary>
    /// Loads a Windows .cur file and returns its cursor handle; PrepareCursors stores each handle
    /// in Cursor.systemRepresentation next to the animated sprite version.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    private extern static System.IntPtr LoadCursorFromFile(string filename);

    /// <summary>
    /// Signature of the callback that Awake registers with the native window library; App keeps its
    /// instance in the static fsCBKDel so the delegate stays reachable after it is handed to native
    /// code.
    /// </summary>
    public delegate void FullScreenCallback();

    /// <summary>
    /// Signature of the native log callback; logCBKDel, registered in Awake, forwards every string
    /// it receives to DOLOG.
    /// </summary>
    public delegate void LogCallback(String str);

    /// <summary>
    /// Registers the fullscreen callback with the native library; Awake calls it inside a try block
    /// so a missing library only produces a log line.
    /// </summary>
    [DllImport("U3DWindowEventsControl")]
    protected extern static void win32_proc_set_fullscreen_callback(FullScreenCallback clbck);

    [DllImport("U3DWindowEventsControl")]
    protected extern static void win32_proc_set_log_callback(LogCallback clbck);

    [DllImport("U3DWindowEventsControl")]
    protected extern static bool win32_proc_intercept_init();

    /// <summary>
    /// Called from OnDestroy to undo the native window interception.
    /// </summary>
    [DllImport("U3DWindowEventsControl")]
    protected extern static void win32_proc_intercept_release();

    /// <summary>
    /// Used by MinimizeWindow and MaximizeWindow to find the window that ShowWindow then resizes.
    /// </summary>
    [DllImport("user32.dll")]
    protected static extern IntPtr GetForegroundWindow();

    /// <summary>
    /// Win32 ShowWindow; the command values passed in this class are 6 (minimize) and 3 (maximize).
    /// </summary>
    [DllImport("USER32.DLL")]
    protected static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll", EntryPoint = "SetCursor")]
    private static extern IntPtr SetCursor(IntPtr cursor);

    [DllImport("U3DWindowEventsControl.dll")]
    static extern void win32_proc_set_cursor(IntPtr cursor);

    [DllImport("U3DWindowEventsControl.dll")]
    static extern IntPtr win32_proc_get_cursor();

    /// <summary>
    /// Awake stores the handle this returns in s_defaultSystemCursor.
    /// </summary>
    [DllImport("U3DWindowEventsControl.dll")]
    static extern IntPtr win32_proc_get_default_cursor();

    [DllImport("user32.dll")]
    static extern System.IntPtr GetCursor();


    /// <summary>
    /// Maps a tool name to an ordered list of (help texture name, game-state condition) pairs;
    /// GetHelpTextureName walks the list and stops at the first pair whose condition is not yet
    /// present in GameState. Dictionary.Add throws on a repeated key, so each tool can have only
    /// one help entry.
    /// </summary>
    static Dictionary<string, KeyValuePair<string, string>[]> m_toolsHelp = new Dictionary<string, KeyValuePair<string, string>[]>();

    /// <summary>
    /// Guard shared by OnFullscreenChangeForbidden and OnForcingFullscreen so at most one of their
    /// dialogs is open; it is set when a dialog opens and cleared in that dialog's close callback.
    /// </summary>
    static bool s_fullscreenForbiddenShown = false;

    /// <summary>
    /// Name of the ini file that InitEx, SolvelixCheatsEnable and SolvelixTrialScreenEnable read
    /// from the folder above the data folder (player) or from the build folder (editor).
    /// </summary>
    static string SOLVELIX_INI_FILE_NAME = "mpx.ini";

    /// <summary>
    /// Cached result of SolvelixCheatsEnable, meaningful only once s_cheatsFileRead is true.
    /// </summary>
    static bool s_cheatsEnabled = false;
    /// <summary>
    /// Set after the first SolvelixCheatsEnable call so the ini file is parsed at most once per
    /// run; later changes to the file are not seen until restart.
    /// </summary>
    static bool s_cheatsFileRead = false;
    /// <summary>
    /// Cached result of SolvelixTrialScreenEnable, valid once s_trialFileRead is true.
    /// </summary>
    static bool s_trialEnabled = false;
    static bool s_trialFileRead = false;

    /// <summary>
    /// Logical screen size in which all mouse, cursor and layout coordinates are expressed;
    /// physical pixels are converted into it through s_mouseScale.
    /// </summary>
    static Point s_screenSize = new Point(1024, 768);
    /// <summary>
    /// Starts equal to the logical size; Awake compares the desktop height against its height (768)
    /// to decide whether the game started on a low-resolution display.
    /// </summary>
    static Point s_screenResolution = s_screenSize;

    /// <summary>
    /// Static so the delegate object passed to win32_proc_set_fullscreen_callback is not
    /// garbage-collected while the class is loaded.
    /// </summary>
    public static FullScreenCallback fsCBKDel = new FullScreenCallback(FullscreenModeChanged);

    /// <summary>
    /// Static for the same reason as fsCBKDel; routes native log text to DOLOG.
    /// </summary>
    public static LogCallback logCBKDel = new LogCallback(DOLOG);

    /// <summary>
    /// Tracks whether the window currently has focus so OnFocusLost and OnFocusGain act only on a
    /// real change and never push a second pause screen.
    /// </summary>
    private bool m_haveFocus = true;

    /// <summary>
    /// Set in Awake when the desktop height is below ScreenResolutionHeight; Init then calls
    /// AdjustWindowSize if the loaded profile is windowed.
    /// </summary>
    static bool s_startedInLowRes = false;

    /// <summary>
    /// Responder that received BegamZoom when a two-finger touch began; _UpdateMouse forwards later
    /// zoom factors only while this same responder is under the pointer.
    /// </summary>
    static MouseResponder s_zoomedObj = null;
    /// <summary>
    /// Optional component on the App object; when cheats are enabled _GetObjUnderMouse copies every
    /// filtered raycast hit into it.
    /// </summary>
    static DebugInformer s_debugInformer;

    /// <summary>
    /// Optional predicate consulted on left mouse up when the active tool was taken by click; its
    /// result decides whether the tool is dropped. Left null, the tool is always dropped.
    /// </summary>
    static private Func<MouseResponder, bool> s_wrongToolApplyingByClick = null;
    static public Func<MouseResponder, bool> wrongToolApplyingByClick
    {
        get { return s_wrongToolApplyingByClick; }
        set { s_wrongToolApplyingByClick = value; }
    }

    /// <summary>
    /// Optional callback run with the clicked responder just before the active tool is dropped on
    /// left mouse up.
    /// </summary>
    static private Action<MouseResponder> s_wrongToolApplying = null;
    static public Action<MouseResponder> wrongToolApplying
    {
        get { return s_wrongToolApplying; }
        set { s_wrongToolApplying = value; }
    }

    static string s_bundleIdentifier = string.Empty;

    /// <summary>
    /// Cursor handle obtained from the native library in Awake.
    /// </summary>
    static IntPtr s_defaultSystemCursor = IntPtr.Zero;

    /// <summary>
    /// Set by ZoomGestur whenever a pinch gesture is detected; while set, _UpdateMouse sends no
    /// enter, leave, move or button events. It clears only once no touches remain.
    /// </summary>
    static bool s_pinchedNow = false;

    /// <summary>
    /// When true, InitEx loads the in-game and inventory panels directly and skips the startup
    /// check and logo scene.
    /// </summary>
    public static bool SkipLevelLoading = false;

    /// <summary>
    /// Seconds after which OnApplicationQuitEx re-allows quitting once it has blocked a quit.
    /// </summary>
    private float m_showTrialScreenTimeout = 2f;
    /// <summary>
    /// Read by OnApplicationQuitEx; while false the quit request is cancelled.
    /// </summary>
    private bool m_allowQuit = true;

    /// <summary>
    /// Runs before any instance code, so UI.viewSize already equals the logical screen size and the
    /// screen stack exists when Awake starts.
    /// </summary>
    static App()
    {
        UI.viewSize = s_screenSize;
        s_screenStack = new ScreenStack();
    }

    public static int ScreenWidth
    {
        get { return s_screenSize.x; }
    }

    public static int ScreenResolutionWidth
    {
        get { return s_screenResolution.x; }
    }

    public static int ScreenResolutionHeight
    {
        get { return s_screenResolution.y; }
    }

    public static int ScreenHeight
    {
        get { return s_screenSize.y; }
    }

    /// <summary>
    /// Always false here, so the regular inventory_panel scene is loaded rather than the small
    /// variant.
    /// </summary>
    public static bool isPhone { get { return false; } }

    /// <summary>
    /// Obtained through IsHD, which always writes false.
    /// </summary>
    public static bool isHD
    {
        get
        {
            bool result = false;
            IsHD(ref result);
            return result;
        }
    }

    public static bool isWideDevice
    {
        get
        {
            return false;
        }
    }

    private static void IsHD(ref bool result)
    {
        result = false;
    }
    /// <summary>
    /// Reads app.ini in the folder above the data folder and parses its "language" entry with
    /// Enum.Parse, which is case-sensitive by default. A missing file, a missing key or a value
    /// that is not a Language member name all yield EN; for example "en" would throw inside the try
    /// and fall back to EN.
    /// </summary>
    public static Localization.Language GetPreferredLanguage()
    {
       string appDataPath = Application.dataPath + "/../app.ini";
        if (File.Exists(appDataPath))
        {
            StringTable table = new StringTable();
            table.Load(appDataPath);
            if (table.HasString("language"))
            {
                try
                {
                    return ((Localization.Language)Enum.Parse(typeof(Localization.Language), table.GetString("language")));
                }
                catch 
                {
                    return Localization.Language.EN;
                }
            }
        }
        return Localization.Language.EN;
    }

    /// <summary>
    /// Forces a full garbage collection, then asks Unity to unload assets that nothing references
    /// any more.
    /// </summary>
    private void GCCollect()
    {
        Debug.Log("Collect call");

        System.GC.Collect();
        
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Shifts the mouse position by InventoryPanel.iconSeek while a tool is held by dragging, so
    /// hit tests use the tool icon's offset point instead of the raw pointer. Nothing changes when
    /// there is no inventory or active tool, when the tool was taken by click, or when the
    /// candidate is the button named "button_hint"; corrected is only ever set to true, so the
    /// caller's earlier value survives in those cases.
    /// </summary>
    static void CorrectMousePosition(MouseResponder activeCandidate, ref Vector3 mousePosition, ref bool corrected)
    {
        if (GenericPanel<InventoryPanel>.instance == null ||
            GenericPanel<InventoryPanel>.instance.activeTool == null ||
            GenericPanel<InventoryPanel>.instance.toolTakedByClick ||            
            (activeCandidate != null && activeCandidate.name == "button_hint"))
            return;
        mousePosition += new Vector3(InventoryPanel.iconSeek.x, InventoryPanel.iconSeek.y, 0f);
        corrected = true;
    }

    /// <summary>
    /// Assigned in Awake before InitEx; PrepareCursors, the delayed LoadLevel and LoadScreen
    /// overloads, DragItem and TrackMouse all dereference it.
    /// </summary>
    static App s_instance = null;

    /// <summary>
    /// Startup sequence whose order matters: localization comes first because tool registration
    /// reads localized names, PrepareCursors needs s_instance and must fill s_cursors before Init
    /// pushes the default cursor, and console commands are registered once Init has loaded app
    /// state and profiles.
    /// </summary>
    static void InitEx()
    {
        PublisherLib.Init(new G5Lib(), new Report());
        Localization.currentLanguage = GetPreferredLanguage();        
        // Fixed to true, so localization.xml wins whenever the file exists.
        bool useLcStrongTurn = true;
        string localizationTexts = Path.Combine(Application.dataPath, "../localization.xml");
        if(useLcStrongTurn && File.Exists(localizationTexts))
        {
            XmlDocument doc = new XmlDocument();
            // With XmlResolver set to null the loader resolves no external entities or DTDs while
            // reading the file.
            doc.XmlResolver = null;
            doc.Load(localizationTexts);
            Localization.Init(doc); 
        }
        else
        {
            // Fallback resource path built from the lowercase language name, for example EN gives
            // "text/en".
            Localization.Init("text/" + Localization.currentLanguage.ToString().ToLower());
        }
        PrepareCursors();

        _RegisterTools();

        // Shortcut start: both panels are loaded immediately, and the later else-if skips the logo
        // and sound warning.
        if (SkipLevelLoading)
        {
            Application.LoadLevelAdditive("ingame_panel");

            if (isPhone)
                Application.LoadLevelAdditive("inventory_panel_small");
            else
                Application.LoadLevelAdditive("inventory_panel");
        }
        Init();

        _RegisterConsoleCommands();
        // In a player build the ini sits one level above the data folder; in the editor it is
        // looked up under "build" or "build_CE" in the current directory.
        string fsPath = !Application.isEditor
                            ? Application.dataPath + "/../"
                            : Path.Combine(Directory.GetCurrentDirectory(), "build" + (COLLECTORS_EDITION ? "_CE" : string.Empty));
        fsPath = Path.Combine(fsPath, SOLVELIX_INI_FILE_NAME);

        // The check stays on unless the ini exists and its CheckControl entry parses to exactly
        // the fixed constant; a missing file keeps the default true and any parse failure sets it
        // back to true.
        bool doCheck = true;
        if (File.Exists(fsPath))
        {
            StringTable table = new StringTable();
            table.Load(fsPath);
            try
            {
                doCheck = !(int.Parse(table.GetString("CheckControl")) == 0x68b36e44);
            }
            catch
            {
                doCheck = true;
            }
        }

        // With the check on and no play.url next to the game, a dialog is shown whose close
        // callback quits the application, and no logo scene is loaded.
        if (doCheck && !File.Exists(PlayURLPath()))
        {
            MessageDialog.DoShow("message_dialog", Localization.GetString("nolink_message"),
                                                    (MessageDialog a) =>
                                                    {
                                                        Application.Quit();
                                                    });
        }

        else if (!SkipLevelLoading)
        {
            // PUBLISHER is fixed by GET_REAL_PUBLISHER, so one branch is always taken; in the
            // branch it selects, ShowSolvelixTrialScreenIfNeeded returns false and publisher_logo
            // is loaded.
            switch (PUBLISHER)
            {
                case Publisher.SOLVELIX:
                    if (!ShowSolvelixTrialScreenIfNeeded())
                    {
                        Application.LoadLevelAdditive("publisher_logo");
                    }
                    break;
                case Publisher.G5:
                    Application.LoadLevelAdditive("shaman_logo");
                    break;
                default:
                    Application.LoadLevelAdditive("publisher_logo");
                    break;
            }
            // The no-sound warning is queued only on the normal startup path, after the logo scene
            // load has been requested.
            if (!AudioSystem.AudioEnabled)
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("no_sound_card"), null, 7f, 1f);
            }            
        }
        
    }

    /// <summary>
    /// Spawns a one-shot "wrong click" animation at the mouse: a 3x3 sheet of 9 frames at 18 FPS
    /// plays in 0.5 s, then the sequence waits 0.5 s, fades for 0.25 s and destroys the sprite,
    /// 0.75 s in total. A z of -3000 keeps it in front of scene sprites.
    /// </summary>
    static void DrawCross()
    {
        Sprite cross = Sprite.Create("cross",Shader.Find("vexillum/Sprites/Normal"),Resources.Load("gui/common/wrong_click_anim") as Texture, new Vector2(80,80));
        cross.rowsCount = 3;
        cross.colsCount = 3;
        cross.framesCount = 9;
        cross.FPS = 18;
        cross.transform.position = mousePosition;
        cross.z = - 3000;
        cross.autoPlayType = ChangeType.StartToEnd;
        cross.RunAction(Actions.Sequence.Create(Actions.Nop.Create(0.5f),Actions.FadeOut.Create(0.25f), Actions.CallFunc.Create(()=>{cross.Destroy();})));
    }

    /// <summary>
    /// Cursor type to cursor GameObject; filled by PrepareCursors and read by _SetCursor, which
    /// falls back to no custom cursor for a type that is missing here.
    /// </summary>
    static Dictionary<Cursor.Type, GameObject> s_cursors;

    /// <summary>
    /// Builds one hidden animated Cursor object per cursor type and parents it under App. Each
    /// sheet is described by columns, rows, frame count and FPS; for example the default sheet is
    /// 5x4 = 20 frames at 24 FPS, a cycle of about 0.83 s. Most types also get a Windows .cur
    /// handle from extra_data/system_cursors. Dictionary.Add throws if a type is registered twice.
    /// </summary>
    static void PrepareCursors()
    {
        s_cursors = new Dictionary<Cursor.Type, GameObject>();

        Cursor cursor = null;
        GameObject cursorObj = null;

        cursorObj = new GameObject("GlobalCursorDefault");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(8, 56);
        cursor.Init(null, Resources.Load("gui/cursor/default") as Texture);
        // Every cursor starts hidden; _SetCursor later makes only the selected one visible.
        cursor.Hide();
        cursor.colsCount = 5;
        cursor.rowsCount = 4;
        cursor.framesCount = 20;
        cursor.FPS = 24f;
        cursor.width = 54f;
        cursor.height = 58f;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        // Parenting under App ties the cursor objects to App's lifetime and requires s_instance to
        // be assigned already.
        cursorObj.transform.parent = s_instance.transform;
        s_cursors.Add(Cursor.Type.Default, cursorObj);

        cursorObj = new GameObject("GlobalCursorZoom");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(29, 53);
        cursor.Init(null, Resources.Load("gui/cursor/zoom") as Texture);
        cursor.Hide();
        cursor.colsCount = 5;
        cursor.rowsCount = 4;
        cursor.framesCount = 20;
        cursor.FPS = 24f;
        cursor.width = 70;
        cursor.height = 70f;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        // The system representation is loaded from a file path relative to the data folder,
        // outside Unity's resource system.
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Magnify.cur");
        s_cursors.Add(Cursor.Type.Zoom, cursorObj);
        cursorObj.transform.parent = s_instance.transform;

        cursorObj = new GameObject("GlobalCursorLeft");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(73, 34);
        cursor.Init(null, Resources.Load("gui/cursor/left") as Texture);
        cursor.Hide();
        cursor.colsCount = 5;
        // Movement cursors use 5x10 or 10x5 sheets of 50 frames, so at 24 FPS one cycle lasts
        // about 2.1 s.
        cursor.rowsCount = 10;
        cursor.framesCount = 50;
        cursor.FPS = 24f;
        cursor.width = 88f;
        cursor.height = 48f;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Left.cur");
        s_cursors.Add(Cursor.Type.MoveLeft, cursorObj);

        cursorObj = new GameObject("GlobalCursorRight");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(36, 34);
        cursor.Init(null, Resources.Load("gui/cursor/right") as Texture);
        cursor.Hide();
        cursor.colsCount = 5;
        cursor.rowsCount = 10;
        cursor.framesCount = 50;
        cursor.FPS = 24f;
        cursor.width = 84f;
        cursor.height = 48f;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Right.cur");
        s_cursors.Add(Cursor.Type.MoveRight, cursorObj);

        cursorObj = new GameObject("GlobalCursorUp");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(38, 39);
        cursor.Init(null, Resources.Load("gui/cursor/up") as Texture);
        cursor.Hide();
        cursor.colsCount = 10;
        cursor.rowsCount = 5;
        cursor.framesCount = 50;
        cursor.FPS = 24f;
        cursor.width = 50f;
        cursor.height = 72f;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Up.cur");
        s_cursors.Add(Cursor.Type.MoveUp, cursorObj);

        cursorObj = new GameObject("GlobalCursorDown");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(37, 62);
        cursor.Init(null, Resources.Load("gui/cursor/down") as Texture);
        cursor.Hide();
        cursor.colsCount = 10;
        cursor.rowsCount = 5;
        cursor.framesCount = 50;
        // This cursor runs its 50 frames at 12 FPS, so its cycle lasts about 4.2 s, twice that of
        // the other movement cursors.
        cursor.FPS = 12f;
        cursor.width = 50f;
        cursor.height = 84f;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        cursor.Hide();
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Down.cur");
        s_cursors.Add(Cursor.Type.MoveDown, cursorObj);

        cursorObj = new GameObject("GlobalCursorLeftUp");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(58, 34);
        cursor.Init(null, Resources.Load("gui/cursor/left_up") as Texture);
        cursor.Hide();
        cursor.colsCount = 5;
        cursor.rowsCount = 10;
        cursor.framesCount = 50;
        cursor.FPS = 24f;
        cursor.width = 62f;
        cursor.height = 58f;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/LeftUp.cur");
        s_cursors.Add(Cursor.Type.MoveLeftUp, cursorObj);

        cursorObj = new GameObject("GlobalCursorRightUp");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(36, 35);
        cursor.Init(null, Resources.Load("gui/cursor/right_up") as Texture);
        cursor.Hide();
        cursor.colsCount = 5;
        cursor.rowsCount = 10;
        cursor.framesCount = 50;
        cursor.FPS = 24f;
        cursor.width = 58f;
        cursor.height = 58f;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/RightUp.cur");
        s_cursors.Add(Cursor.Type.MoveRightUp, cursorObj);

        cursorObj = new GameObject("GlobalCursorLeftDown");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(56, 41);
        cursor.Init(null, Resources.Load("gui/cursor/left_down") as Texture);
        cursor.Hide();
        cursor.colsCount = 5;
        cursor.rowsCount = 10;
        cursor.framesCount = 50;
        cursor.FPS = 24f;
        cursor.width = 70f;
        cursor.height = 66;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/LeftDown.cur");
        s_cursors.Add(Cursor.Type.MoveLeftDown, cursorObj);

        cursorObj = new GameObject("GlobalCursorRightDown");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(35, 41);
        cursor.Init(null, Resources.Load("gui/cursor/right_down") as Texture);
        cursor.Hide();
        cursor.colsCount = 5;
        cursor.rowsCount = 10;
        cursor.framesCount = 50;
        cursor.FPS = 24f;
        cursor.width = 70f;
        cursor.height = 66;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/RightDown.cur");
        s_cursors.Add(Cursor.Type.MoveRightDown, cursorObj);

        // The plain hand cursor is a single image: no sheet layout, Resize call or system
        // representation is set for it.
        cursorObj = new GameObject("GlobalCursorHand");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(20, 51);
        cursor.Init(null, Resources.Load("gui/cursor/hand") as Texture);
        cursor.width = 74;
        cursor.height = 81;
        cursor.Hide();
        cursorObj.transform.parent = s_instance.transform;
        s_cursors.Add(Cursor.Type.Hand, cursorObj);

        cursorObj = new GameObject("GlobalCursorHandAnimated");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(20, 51);
        cursor.Init(null, Resources.Load("gui/cursor/hand_anim") as Texture);
        cursor.Hide();
        cursor.colsCount = 6;
        cursor.rowsCount = 4;
        cursor.framesCount = 24;
        cursor.FPS = 24f;
        cursor.width = 74;
        cursor.height = 82;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Hand.cur");
        s_cursors.Add(Cursor.Type.HandAnimated, cursorObj);

        // Link uses the same hand .cur file as HandAnimated for its system representation but a
        // separate sprite image.
        cursorObj = new GameObject("GlobalCursorLink");
        cursor = cursorObj.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(20, 51);
        cursor.Init(null, Resources.Load("gui/cursor/link") as Texture);
        cursor.width = 74;
        cursor.height = 82;
        cursor.Hide();
        cursorObj.transform.parent = s_instance.transform;
        cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Hand.cur");
        s_cursors.Add(Cursor.Type.Link, cursorObj);

        // Moves every cursor object to the GUI layer after creation, so this single loop covers
        // all types added above.
        foreach (GameObject obj in s_cursors.Values)
        {
            obj.layer = LayerMask.NameToLayer("GUI");
        }
    }

    /// <summary>
    /// Starts or resumes play: stops music and ambient noise, makes sure the in-game and inventory
    /// panels exist, then loads the profile's last level or the given default.
    /// </summary>
    public static void StartPlaying(string defaulLevelName = "00_intro")
    {
        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();
        // A missing panel is loaded as a scene; an existing one is reset instead, and its hint
        // cooldown is restored from GameState.
        if (IngamePanel.instance == null)
        {
            Application.LoadLevelAdditive("ingame_panel");
        }
        else
        {
            IngamePanel.instance.ValidateStartState();
            // SetIfNot writes 0 only when no cooldown is stored yet, so a saved cooldown survives
            // a restart of play.
            GameState.SetIfNot("hint_cooldown", 0.0f);
            IngamePanel.instance.hintCooldown = (float)GameState.Get("hint_cooldown");
        }

        if (!InventoryPanel.instance)
        {
            if (isPhone)
                Application.LoadLevelAdditive("inventory_panel_small");
            else
                Application.LoadLevelAdditive("inventory_panel");
        }

        // An empty lastLevel string counts as "no saved level", so a profile that has never played
        // falls back to defaulLevelName.
        if (Profiles.current != null && Profiles.current.lastLevel.Length > 0)
            LoadLevel(Profiles.current.lastLevel);
        else
            LoadLevel(defaulLevelName);
    }

    /// <summary>
    /// Registers every inventory tool; the optional second argument is how many pieces must be
    /// collected before the tool is complete, for example 10 for "23_termites". Help textures are
    /// registered at the end, after all tools exist.
    /// </summary>
    static void _RegisterTools()
    {
        
        _RegisterToolEx("01_fuse_yellow");
        _RegisterToolEx("02_fuse_blue");
        _RegisterToolEx("02_fuse_red");
        _RegisterToolEx("02_screwdriver");
        _RegisterToolEx("02_hammer");
        _RegisterToolEx("02_sponge");
        _RegisterToolEx("02_key");
        _RegisterToolEx("03_medals", 4);
        _RegisterToolEx("03_butterfly");
        _RegisterToolEx("04_sieve");
        _RegisterToolEx("04_paper_father");
        _RegisterToolEx("05_scoop_net");
        _RegisterToolEx("06_wrench");
        _RegisterToolEx("06_cutting_pliers");
        _RegisterToolEx("06_electric_caps", 3);
        _RegisterToolEx("06_ring", 2);
        _RegisterToolEx("07_wheel");
        _RegisterToolEx("07_ornament", 2);
        _RegisterToolEx("07_lifting_jack");
        _RegisterToolEx("08_rust_remover");
        _RegisterToolEx("08_microphone");
        _RegisterToolEx("08_piano_key");
        _RegisterToolEx("08_garden_shears");
        _RegisterToolEx("09_towing_cable");
        _RegisterToolEx("09_lever");
        _RegisterToolEx("09_keys");
        _RegisterToolEx("09_iron_bar");
        _RegisterToolEx("10_pump_hose");
        _RegisterToolEx("11_strip");
        _RegisterToolEx("11_hot_steel");
        _RegisterToolEx("12_steel");
        _RegisterToolEx("12_paper_laura");
        _RegisterToolEx("12_apple");
        _RegisterToolEx("13_pin");
        _RegisterToolEx("13_lighter");
        _RegisterToolEx("13_scarf");
        _RegisterToolEx("14_weight");
        _RegisterToolEx("14_mast");
        _RegisterToolEx("14_mug_of_snow");
        _RegisterToolEx("14_boil");
        _RegisterToolEx("14_gasoline");
        _RegisterToolEx("14_scoop");
        _RegisterToolEx("14_octopus", 2);
        _RegisterToolEx("15_button");
        _RegisterToolEx("15_paper_cat");
        _RegisterToolEx("15_gasoline_saw");
        _RegisterToolEx("15_lens");
        _RegisterToolEx("16_paper_mother");
        _RegisterToolEx("16_crystal");
        _RegisterToolEx("17_battery", 4);
        _RegisterToolEx("17_iron_flag");
        _RegisterToolEx("17_ladder");
        _RegisterToolEx("19_mask");
        _RegisterToolEx("19_paper_sheet");
        _RegisterToolEx("20_milk");
        _RegisterToolEx("20_cane_handle");
        _RegisterToolEx("20_remote_control");
        _RegisterToolEx("21_key");
        _RegisterToolEx("21_big_button");
        _RegisterToolEx("21_teeth");
        _RegisterToolEx("21_fin");
        _RegisterToolEx("22_sleeping_benny");
        _RegisterToolEx("22_slingshot");
        _RegisterToolEx("22_bottle");
        _RegisterToolEx("22_cork");
        _RegisterToolEx("23_termites", 10);
        _RegisterToolEx("23_living_flower");
        _RegisterToolEx("23_spreader");
        _RegisterToolEx("23_bottle_of_glows");
        _RegisterToolEx("23_clown_part");
        _RegisterToolEx("23_feather");
        _RegisterToolEx("24_dynamite");
        _RegisterToolEx("24_red_pencil");
        _RegisterToolEx("25_idol_sign");
        _RegisterToolEx("25_mirror_shard");
        _RegisterToolEx("26_brick");
        _RegisterToolEx("26_switch");
        _RegisterToolEx("26_ticket");
        _RegisterToolEx("27_nail_pin");
        _RegisterToolEx("27_wire");
        _RegisterToolEx("27_cooper_coin");
        _RegisterToolEx("28_silver_coin");
        _RegisterToolEx("28_gold_coin");
        _RegisterToolEx("28_winch_handle");
        _RegisterToolEx("28_bat_ornament");
        _RegisterToolEx("28_dollar");
        _RegisterToolEx("29_card");
        _RegisterToolEx("29_connectors");
        _RegisterToolEx("29_rope");
        _RegisterToolEx("29_bone");
        _RegisterToolEx("29_arrow");
        _RegisterToolEx("30_wick");
        _RegisterToolEx("30_wedge");
        _RegisterToolEx("30_leaves");
        _RegisterToolEx("31_bolt");
        _RegisterToolEx("31_secateurs");
        _RegisterToolEx("32_oil_can");
        _RegisterToolEx("33_flintstone");
        _RegisterToolEx("34_acid");
        _RegisterToolEx("34_key");
        _RegisterToolEx("34_powder_pink");
        _RegisterToolEx("34_powder_blue");
        _RegisterToolEx("34_snake_sign");
        _RegisterToolEx("34_green_pencil");
        _RegisterToolEx("35_beetle", 4);
        _RegisterToolEx("36_seeds");
        _RegisterToolEx("36_water");
        _RegisterToolEx("36_shovel");
        _RegisterToolEx("35_pulverizer");
        _RegisterToolEx("37_egg_shell");
        _RegisterToolEx("38_lightning_stick");
        _RegisterToolEx("38_rope");
        _RegisterToolEx("38_flask");
        _RegisterToolEx("38_funnel");
        _RegisterToolEx("39_empty_bucket");
        _RegisterToolEx("39_anti_snake_potion");
        _RegisterToolEx("39_detonator_handle");
        _RegisterToolEx("39_blue_pencil");
        _RegisterToolEx("40_dreamcatcher");
        _RegisterToolEx("40_brown_pencil");
        _RegisterToolEx("101_broken_microscheme");
        _RegisterToolEx("101_test_tube", 3);
        _RegisterToolEx("101_objective");
        _RegisterToolEx("102_small_key");
        _RegisterToolEx("102_drug");
        _RegisterToolEx("102_microscheme");
        _RegisterToolEx("103_steps", 3);
        _RegisterToolEx("103_matches");
        _RegisterToolEx("103_diamond_sign");
        _RegisterToolEx("104_tape");
        _RegisterToolEx("104_knife");
        _RegisterToolEx("104_slingshot_gum");
        _RegisterToolEx("104_magnet");
        _RegisterToolEx("104_arrow");
        _RegisterToolEx("104_medal_parts", 2);
        _RegisterToolEx("104_benny_blind");
        _RegisterToolEx("105_rune_3");
        _RegisterToolEx("105_rune_parts", 2);
        _RegisterToolEx("106_sign");
        _RegisterToolEx("106_sun");
        _RegisterToolEx("106_planets", 3);
        _RegisterToolEx("106_benny_silent");
        _RegisterToolEx("107_weed_spray");
        _RegisterToolEx("107_handle");
        _RegisterToolEx("107_water");
        _RegisterToolEx("107_rune_1");
        _RegisterToolEx("107_benny_deaf");
        _RegisterToolEx("108_key_red");
        _RegisterToolEx("108_key_yellow");
        _RegisterToolEx("108_crowbar");
        _RegisterToolEx("108_lift_button");
        _RegisterToolEx("108_spade_sign");
        _RegisterToolEx("108_nut");
        _RegisterToolEx("109_heart_sign");
        _RegisterToolEx("109_key_green");
        _RegisterToolEx("109_ring_bell");
        _RegisterToolEx("109_wheel");
        _RegisterToolEx("110_screwdriver");
        _RegisterToolEx("110_rune_2");
        _RegisterToolEx("110_brush");
        _RegisterToolEx("110_shovel");
        _RegisterToolEx("110_club_sign");
        _RegisterToolEx("110_key");
        _RegisterToolEx("112_rock_breaker");
        // Help entries are registered after the tools so both tables are filled by the time InitEx
        // continues.
        _RegisterToolsHelp();
    }

    /// <summary>
    /// Registers help textures: most tools map to a single texture of the same name with an empty
    /// condition, while "02_hammer", "36_water" and "104_knife" list two textures whose choice
    /// depends on a game state.
    /// </summary>
    static void _RegisterToolsHelp()
    {
        _RegisterToolHelp("01_fuse_yellow", "01_fuse_yellow");
        _RegisterToolHelp("02_fuse_blue", "02_fuse_blue");
        _RegisterToolHelp("02_fuse_red", "02_fuse_red");
        _RegisterToolHelp("02_screwdriver", "02_screwdriver");
        // "02_hammer_1" is returned while GameState lacks "02_table"; once that state exists the
        // lookup moves on to the second pair, whose condition is the empty string.
        _RegisterToolHelp("02_hammer", 
            new KeyValuePair<string, string>("02_hammer_1", "02_table"), 
            new KeyValuePair<string, string>("02_hammer_2", string.Empty));
        _RegisterToolHelp("02_sponge", "02_sponge");
        _RegisterToolHelp("02_key", "02_key");
        _RegisterToolHelp("03_medals", "03_medals");
        _RegisterToolHelp("03_butterfly", "03_butterfly");
        _RegisterToolHelp("04_sieve", "04_sieve");
        _RegisterToolHelp("04_paper_father", "04_paper_father");
        _RegisterToolHelp("05_scoop_net", "05_scoop_net");
        _RegisterToolHelp("06_cutting_pliers", "06_cutting_pliers");
        _RegisterToolHelp("06_wrench", "06_wrench");
        _RegisterToolHelp("06_electric_caps", "06_electric_caps");
        _RegisterToolHelp("06_ring", "06_ring");
        _RegisterToolHelp("07_wheel", "07_wheel");
        _RegisterToolHelp("07_ornament", "07_ornament");
        _RegisterToolHelp("07_lifting_jack", "07_lifting_jack");
        _RegisterToolHelp("08_rust_remover", "08_rust_remover");
        _RegisterToolHelp("08_microphone", "08_microphone");
        _RegisterToolHelp("08_piano_key", "08_piano_key");
        _RegisterToolHelp("08_garden_shears", "08_garden_shears");
        _RegisterToolHelp("09_towing_cable", "09_towing_cable");
        _RegisterToolHelp("09_lever", "09_lever");
        _RegisterToolHelp("09_keys", "09_keys");
        _RegisterToolHelp("09_iron_bar", "09_iron_bar");
        _RegisterToolHelp("10_pump_hose", "10_pump_hose");
        _RegisterToolHelp("11_hot_steel", "11_hot_steel");
        _RegisterToolHelp("11_strip", "11_strip");
        _RegisterToolHelp("12_apple", "12_apple");
        _RegisterToolHelp("12_steel", "12_steel");
        _RegisterToolHelp("12_paper_laura", "12_paper_laura");
        _RegisterToolHelp("13_lighter", "13_lighter");
        _RegisterToolHelp("13_pin", "13_pin");
        _RegisterToolHelp("13_scarf", "13_scarf");
        _RegisterToolHelp("14_gasoline", "14_gasoline");
        _RegisterToolHelp("14_mast", "14_mast");
        _RegisterToolHelp("14_boil", "14_boil");
        _RegisterToolHelp("14_mug_of_snow", "14_mug_of_snow");
        _RegisterToolHelp("14_weight", "14_weight");
        _RegisterToolHelp("14_scoop", "14_scoop");
        _RegisterToolHelp("14_octopus", "14_octopus");
        _RegisterToolHelp("15_gasoline_saw", "15_gasoline_saw");
        _RegisterToolHelp("15_paper_cat", "15_paper_cat");
        _RegisterToolHelp("15_button", "15_button");
        _RegisterToolHelp("15_lens", "15_lens");
        _RegisterToolHelp("16_paper_mother", "16_paper_mother");
        _RegisterToolHelp("16_crystal", "16_crystal");
        _RegisterToolHelp("17_ladder", "17_ladder");
        _RegisterToolHelp("17_iron_flag", "17_iron_flag");
        _RegisterToolHelp("17_battery", "17_battery");
        _RegisterToolHelp("19_paper_sheet", "19_paper_sheet");
        _RegisterToolHelp("19_mask", "19_mask");
        _RegisterToolHelp("20_remote_control", "20_remote_control");
        _RegisterToolHelp("20_milk", "20_milk");
        _RegisterToolHelp("20_cane_handle", "20_cane_handle");
        _RegisterToolHelp("21_key", "21_key");
        _RegisterToolHelp("21_big_button", "21_big_button");
        _RegisterToolHelp("21_teeth", "21_teeth");
        _RegisterToolHelp("21_fin", "21_fin");
        _RegisterToolHelp("22_sleeping_benny", "22_sleeping_benny");
        _RegisterToolHelp("22_bottle", "22_bottle");
        _RegisterToolHelp("22_cork", "22_cork");
        _RegisterToolHelp("22_slingshot", "22_slingshot");
        _RegisterToolHelp("23_termites", "23_termites");
        _RegisterToolHelp("23_clown_part", "23_clown_part");
        _RegisterToolHelp("23_living_flower", "23_living_flower");
        _RegisterToolHelp("23_bottle_of_glows", "23_bottle_of_glows");
        _RegisterToolHelp("23_feather", "23_feather");
        _RegisterToolHelp("23_spreader", "23_spreader");
        _RegisterToolHelp("24_dynamite", "24_dynamite");
        _RegisterToolHelp("24_red_pencil", "24_red_pencil");
        _RegisterToolHelp("25_idol_sign", "25_idol_sign");
        _RegisterToolHelp("25_mirror_shard", "25_mirror_shard");
        _RegisterToolHelp("26_brick", "26_brick");
        _RegisterToolHelp("26_ticket", "26_ticket");
        _RegisterToolHelp("26_switch", "26_switch");
        _RegisterToolHelp("27_wire", "27_wire");
        _RegisterToolHelp("27_nail_pin", "27_nail_pin");
        _RegisterToolHelp("27_cooper_coin", "27_cooper_coin");
        _RegisterToolHelp("28_silver_coin", "28_silver_coin");
        _RegisterToolHelp("28_gold_coin", "28_gold_coin");
        _RegisterToolHelp("28_bat_ornament", "28_bat_ornament");
        _RegisterToolHelp("28_winch_handle", "28_winch_handle");
        _RegisterToolHelp("28_dollar", "28_dollar");
        _RegisterToolHelp("29_card", "29_card");
        _RegisterToolHelp("29_rope", "29_rope");
        _RegisterToolHelp("29_connectors", "29_connectors");
        _RegisterToolHelp("29_bone", "29_bone");
        _RegisterToolHelp("29_arrow", "29_arrow");
        _RegisterToolHelp("30_wick", "30_wick");
        _RegisterToolHelp("30_wedge", "30_wedge");
        _RegisterToolHelp("30_leaves", "30_leaves");
        _RegisterToolHelp("31_bolt", "31_bolt");
        _RegisterToolHelp("31_secateurs", "31_secateurs");
        _RegisterToolHelp("32_oil_can", "32_oil_can");
        _RegisterToolHelp("33_flintstone", "33_flintstone");
        _RegisterToolHelp("34_key", "34_key");
        _RegisterToolHelp("34_acid", "34_acid");
        _RegisterToolHelp("34_powder_pink", "34_powder_pink");
        _RegisterToolHelp("34_powder_blue", "34_powder_blue");
        _RegisterToolHelp("34_snake_sign", "34_snake_sign");
        _RegisterToolHelp("34_green_pencil", "34_green_pencil");
        _RegisterToolHelp("35_beetle", "35_beetle");
        _RegisterToolHelp("35_pulverizer", "35_pulverizer");
        _RegisterToolHelp("36_seeds", "36_seeds");
        _RegisterToolHelp("36_shovel", "36_shovel");
        // Same two-step pattern: "36_water_1" while "39_water_applied" is absent, then the second
        // pair is examined.
        _RegisterToolHelp("36_water",
            new KeyValuePair<string, string>("36_water_1", "39_water_applied"),
            new KeyValuePair<string, string>("36_water_2", string.Empty));
        _RegisterToolHelp("37_egg_shell", "37_egg_shell");
        _RegisterToolHelp("38_lightning_stick", "38_lightning_stick");
        _RegisterToolHelp("38_flask", "38_flask");
        _RegisterToolHelp("38_rope", "38_rope");
        _RegisterToolHelp("38_funnel", "38_funnel");
        _RegisterToolHelp("39_empty_bucket", "39_empty_bucket");
        _RegisterToolHelp("39_anti_snake_potion", "39_anti_snake_potion");
        _RegisterToolHelp("39_detonator_handle", "39_detonator_handle");
        _RegisterToolHelp("39_blue_pencil", "39_blue_pencil");
        _RegisterToolHelp("40_dreamcatcher", "40_dreamcatcher");
        _RegisterToolHelp("40_brown_pencil", "40_brown_pencil");
        _RegisterToolHelp("101_objective", "101_objective");
        _RegisterToolHelp("101_test_tube", "101_test_tube");
        _RegisterToolHelp("101_broken_microscheme", "101_broken_microscheme");
        _RegisterToolHelp("102_drug", "102_drug");
        _RegisterToolHelp("102_microscheme", "102_microscheme");
        _RegisterToolHelp("102_small_key", "102_small_key");
        _RegisterToolHelp("103_steps", "103_steps");
        _RegisterToolHelp("103_diamond_sign", "103_diamond_sign");
        _RegisterToolHelp("103_matches", "103_matches");
        _RegisterToolHelp("104_slingshot_gum", "104_slingshot_gum");
        _RegisterToolHelp("104_arrow", "104_arrow");
        _RegisterToolHelp("104_medal_parts", "104_medal_parts");
        _RegisterToolHelp("104_magnet", "104_magnet");
        _RegisterToolHelp("104_benny_blind", "104_benny_blind");
        _RegisterToolHelp("104_tape", "104_tape");
        // "104_knife_1" is used until "109_knife_applied" appears in GameState.
        _RegisterToolHelp("104_knife",
            new KeyValuePair<string, string>("104_knife_1", "109_knife_applied"),
            new KeyValuePair<string, string>("104_knife_2", string.Empty));
        _RegisterToolHelp("105_rune_3", "105_rune_3");
        _RegisterToolHelp("105_rune_parts", "105_rune_parts");
        _RegisterToolHelp("106_benny_silent", "106_benny_silent");
        _RegisterToolHelp("106_planets", "106_planets");
        _RegisterToolHelp("106_sun", "106_sun");
        _RegisterToolHelp("106_sign", "106_sign");
        _RegisterToolHelp("107_benny_deaf", "107_benny_deaf");
        _RegisterToolHelp("107_rune_1", "107_rune_1");
        _RegisterToolHelp("107_water", "107_water");
        _RegisterToolHelp("107_weed_spray", "107_weed_spray");
        _RegisterToolHelp("107_handle", "107_handle");
        _RegisterToolHelp("108_key_red", "108_key_red");
        _RegisterToolHelp("108_crowbar", "108_crowbar");
        _RegisterToolHelp("108_key_yellow", "108_key_yellow");
        _RegisterToolHelp("108_lift_button", "108_lift_button");
        _RegisterToolHelp("108_spade_sign", "108_spade_sign");
        _RegisterToolHelp("108_nut", "108_nut");
        _RegisterToolHelp("109_ring_bell", "109_ring_bell");
        _RegisterToolHelp("109_heart_sign", "109_heart_sign");
        _RegisterToolHelp("109_key_green", "109_key_green");
        _RegisterToolHelp("109_wheel", "109_wheel");
        _RegisterToolHelp("110_brush", "110_brush");
        _RegisterToolHelp("110_rune_2", "110_rune_2");
        _RegisterToolHelp("110_screwdriver", "110_screwdriver");
        _RegisterToolHelp("110_shovel", "110_shovel");
        _RegisterToolHelp("110_club_sign", "110_club_sign");
        _RegisterToolHelp("110_key", "110_key");
        _RegisterToolHelp("112_rock_breaker", "112_rock_breaker");
    }

    /// <summary>
    /// Walks the tool's condition list in order and returns the first texture name whose condition
    /// state is not present in GameState. An unregistered tool, or a list whose every condition is
    /// present, yields string.Empty.
    /// </summary>
    public static string GetHelpTextureName(string toolName)
    {
        KeyValuePair<string, string>[] textureConditions;
        if (m_toolsHelp.TryGetValue(toolName, out textureConditions))
        {
            foreach (var texCond in textureConditions)
                if (!GameState.Has(texCond.Value))
                    return texCond.Key;
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns null when GetHelpTextureName yields an empty name; otherwise loads the texture from
    /// the tools_help/texture resource folder, which can also give null if no such resource exists.
    /// </summary>
    public static Texture GetHelpTexture(string toolName)
    {
        string tex_name = GetHelpTextureName(toolName);
        if (tex_name == string.Empty)
            return null;
        return Resources.Load("tools_help/texture/" + tex_name) as Texture;
    }

	/// <summary>
	/// Builds resource paths from the text before the first underscore: "06_ring" gives folder
	/// "tools/06/06_ring" and icon "tools/06/06_ring_icon". A name without an underscore makes
	/// IndexOf return -1 and Substring throw ArgumentOutOfRangeException.
	/// </summary>
	static Tool _RegisterToolEx(string toolName, int pieces)
    {
        string path = "tools/" + toolName.Substring(0, toolName.IndexOf('_')) + "/" + toolName;
        Tool tool = new Tool(toolName, path + "_icon", path);
        // Reads from the "tools" localization table, so Localization.Init must have run before any
        // tool is registered.
        tool.localizedName = Localization.GetString(toolName, "tools");
        tool.pieces = pieces;
        Tools.RegisterTool(tool);
        return tool;
    }

    /// <summary>
    /// Default for tools that are complete as soon as their single piece is found.
    /// </summary>
    static Tool _RegisterToolEx(string toolName)
    {
        return _RegisterToolEx(toolName, 1);
    }

    /// <summary>
    /// Wraps a single pair in a one-element array; like the other overloads it throws if the tool
    /// already has help registered.
    /// </summary>
    static void _RegisterToolHelp(string toolName, KeyValuePair<string, string> textureCondition)
    {
        m_toolsHelp.Add(toolName, new KeyValuePair<string, string>[]{ textureCondition });
    }

    /// <summary>
    /// Stores the caller's array itself, so the order of the arguments is the order
    /// GetHelpTextureName checks them in.
    /// </summary>
    static void _RegisterToolHelp(string toolName, params KeyValuePair<string, string>[] textureConditions)
    {
        m_toolsHelp.Add(toolName, textureConditions);
    }

    /// <summary>
    /// Shorthand for one texture with an empty condition string.
    /// </summary>
    static void _RegisterToolHelp(string toolName, string textureName)
    {
        _RegisterToolHelp(toolName, new KeyValuePair<string, string>(textureName, string.Empty));
    }

    /// <summary>
    /// Binds console words to handlers; each handler receives the split input with the command word
    /// at index 0 and returns the reply text.
    /// </summary>
    static void _RegisterConsoleCommands()
    {
        Console.RegisterCommand("loadlevel", LoadLevelCommand);
        Console.RegisterCommand("addtool", AddToolCommand);
        Console.RegisterCommand("resetstates", ResetGameStatesCommand);
        Console.RegisterCommand("setstate", SetGameState);
        Console.RegisterCommand("loggamestates", LogGameStates);
        Console.RegisterCommand("win", WinLevelCommand);
        Console.RegisterCommand("openinventory", OpenInventoryCommand);
        Console.RegisterCommand("gettools", GetTools);
        Console.RegisterCommand("texturesmemoryusage", TexturesMemoryUsage);
        Console.RegisterCommand("unloadunusedmemory", UnloadUnusedMemory);
        Console.RegisterCommand("dumprootobjects", DumpRootObjects);
        Console.RegisterCommand("activatepanel", ActivatePanel);
        Console.RegisterCommand("resetsystemstates", ResetSystemStates);
        Console.RegisterCommand("enablediarypages", EnableDiaryPages);
        Console.RegisterCommand("setsystemstate", SetSystemState);
        Console.RegisterCommand("takeachievements", TakeAchievements);
        Console.RegisterCommand("sethdstate", SetHDState);
		Console.RegisterCommand("getalltools", GetAllTools);
   }
    
    /// <summary>
    /// Expects one argument that bool.Parse accepts ("true" or "false", any case) and stores it in
    /// AppState under the HD texture key; anything else returns a parse error without changing
    /// state.
    /// </summary>
    static string SetHDState(string[] commandInput)
    {
        if (commandInput.Length < 2)
            return "not enough arguments";

        bool newState = false;
        try
        {
            newState = bool.Parse(commandInput[1]);
        }
        catch (Exception)
        {
            return "parse argument error";
        }

        AppState.Set("HD_TEXTURE_STATE_IS_", newState);
        return "hd textures is " + (newState ? "enabled" : "disabled");
    }

    /// <summary>
    /// Resets every AppState value; game states are left untouched.
    /// </summary>
    static string ResetSystemStates(string[] commandInput)
    {
        AppState.Reset();
        return "resetting system states";
    }

    /// <summary>
    /// Adds all journal pages to the current profile, 12 for the collector's edition diary and 14
    /// otherwise. Numbers below 10 get a leading zero, so i = 3 gives "chapter_03" and i = 12 gives
    /// "chapter_12". Profiles.current must not be null.
    /// </summary>
    static string EnableDiaryPages(string[] commandInput)
    {
        if (DiaryScreen.IsCollectorsNow)
        {
            for (int i = 1; i <= 12; ++i)
            {
                string diaryPartName = "CE_chapter_" + (i > 9 ? i.ToString() : ("0" + i));
                Profiles.current.journal.AddPage(diaryPartName);
            }            
        }
        else
        {
            for (int i = 1; i <= 14; ++i)
            {
                string diaryPartName = "chapter_" + (i > 9 ? i.ToString() : ("0" + i));
                Profiles.current.journal.AddPage(diaryPartName);
            }
        }

        return "all diary pages enabled";
    }

    /// <summary>
    /// Sets the 14 flags "find_achievements_part_0" through "find_achievements_part_13" to true.
    /// </summary>
    static string TakeAchievements(string[] commandInput)
    {
        for (int i = 0; i < 14; ++i)
        {
            GameState.Set("find_achievements_part_" + i, true);
        }
        return "all achievements enabled";
    }

	/// <summary>
	/// Adds every registered tool to the inventory and marks all its pieces as found; a null result
	/// from Tools.Add is skipped, and the inventory is reloaded once after the loop.
	/// </summary>
	static string GetAllTools(string[] commandInput)
	{
		foreach(KeyValuePair<string, Tool> s in Tools.Registered())
		{
			Tool t = Tools.Add(s.Key);
			if (t != null)
				t.piecesFound = t.pieces;
		}
		InventoryPanel.Reload (true);
		return "all tools added";
	}

    /// <summary>
    /// Sets the states that unlock the diary and dream catcher, including all 15 dream catcher
    /// parts at 1f, then activates both on the in-game panel, which must already exist.
    /// </summary>
    static string ActivatePanel(string[] commandInput)
    {
        GameState.Set("01_take_diary", true);        
        GameState.Set("03_take_dreamcatcher", true);
        for (int i = 1; i <= 15; ++i)
        {
            GameState.Set("dreamcatcher_part" + i, 1f);
        }

        IngamePanel.instance.ActivateDiary();
        IngamePanel.instance.ActivateDreamCatcher();
        return "diary and dream catcher was activated";
    }

    /// <summary>
    /// Divides the value from MemoryDiagnostic.GetUsedMemory by 1024.0 and appends " mb".
    /// </summary>
    static string MemoryUsage(string[] commandInput)
    {
        return MemoryDiagnostic.GetUsedMemory() / 1024.0 + " mb";
    }

    /// <summary>
    /// Lists the names of the objects returned by FindObjectsOfType whose transform has no parent,
    /// one per line; Unity returns only active objects from that call.
    /// </summary>
    static string DumpRootObjects(string[] commandInput)
    {
        string result = string.Empty;
        var objects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        for(int i = 0; i < objects.Length; ++i)
        {
            var o = objects[i] as GameObject;
            if (o.transform.parent == null)
                result += o.name + "\n";
        }
        return result;
    }

    /// <summary>
    /// Returns an empty reply, so the console prints nothing extra after the unload request.
    /// </summary>
    static string UnloadUnusedMemory(string[] commandInput)
    {
        Resources.UnloadUnusedAssets();
        return string.Empty;
    }

    static string TexturesMemoryUsage(string[] commandInput)
    {
        return "textures usage: " + MemoryDiagnostic.GetTexturesMemoryUsage() + "??";
    }

    /// <summary>
    /// Collects the tool name of every ApplyToolTask among the top scene's active tasks and
    /// forwards them to AddToolCommand. Element 0 is the placeholder command word, so Count &gt; 1
    /// means at least one tool was found; a tool named by several tasks is passed several times and
    /// handled as "already found" after the first.
    /// </summary>
    static string GetTools(string[] commandInput)
    {
        List<string> toolsToAdd = new List<string>();
        Scene scene = screenStack.Top().GetComponent<Scene>();
        if (scene != null)
        {
            toolsToAdd.Add("addtool ");
            foreach (var tasks in scene.activeTasks)
            {
                foreach (var task in tasks.Value)
                {
                    ApplyToolTask applyTool = task as ApplyToolTask;
                    if (applyTool != null)
                    {
                        toolsToAdd.Add(applyTool.toolName);
                    }
                }
            }

            if(toolsToAdd.Count > 1)
                return AddToolCommand(toolsToAdd.ToArray());
        }
        return "no active tools";
    }

    /// <summary>
    /// Clears all GameState values through GameState.Reset.
    /// </summary>
    static string ResetGameStatesCommand(string[] commandInput)
    {
        GameState.Reset();
        return "resetting game states";
    }

    /// <summary>
    /// Tries the value as bool, then float, then stores it as a string: "true" becomes a bool,
    /// "2.5" a float and "abc" a string. A value such as "1" fails bool.Parse and is stored as the
    /// float 1.
    /// </summary>
    static string SetGameState(string[] commandInput)
    {
        if (commandInput.Length < 3)
            return "not enough arguments";

        string stateName = commandInput[1];        

        try
        {
            bool boolVal = bool.Parse(commandInput[2]);
            GameState.Set(stateName, boolVal);
            return "setting state " + stateName + " to " + boolVal + " as bool";
        }
        catch (Exception)
        {            
        }

        try
        {
            float floatVal = float.Parse(commandInput[2]);
            GameState.Set(stateName, floatVal);
            return "setting state " + stateName + " to " + floatVal + " as float";
        }
        catch (Exception)
        {            
        }

        GameState.Set(stateName, commandInput[2]);
        return "setting state " + stateName + " to " + commandInput[2] + " as string";
    }

    /// <summary>
    /// Same bool, float, string fallback as SetGameState, but writes to AppState instead of
    /// GameState.
    /// </summary>
    static string SetSystemState(string[] commandInput)
    {
        if (commandInput.Length < 3)
            return "not enough arguments";

        string stateName = commandInput[1];

        try
        {
            bool boolVal = bool.Parse(commandInput[2]);
            AppState.Set(stateName, boolVal);
            return "setting system state " + stateName + " to " + boolVal + " as bool";
        }
        catch (Exception)
        {
        }

        try
        {
            float floatVal = float.Parse(commandInput[2]);
            AppState.Set(stateName, floatVal);
            return "setting system state " + stateName + " to " + floatVal + " as float";
        }
        catch (Exception)
        {
        }

        AppState.Set(stateName, commandInput[2]);
        return "setting system state " + stateName + " to " + commandInput[2] + " as string";
    }

    /// <summary>
    /// Prints each state to the console itself and returns an empty reply so no extra line follows.
    /// </summary>
    static string LogGameStates(string[] commandInput)
    {
        var states = GameState.GetAll();
        foreach (var state in states)
        {
            Console.LOG(state.Key + " is " + state.Value);
        }

        return string.Empty;
    }

    /// <summary>
    /// Handles every argument after index 0. A tool already in the inventory gets all its pieces
    /// marked found, a registered tool not yet owned is added and completed, and an unknown name is
    /// only logged; the inventory is reloaded after each change.
    /// </summary>
    static string AddToolCommand(string[] commandInput)
    {
        if (commandInput.Length < 2)
            return "not enough arguments";

        for (int i = 1; i < commandInput.Length; ++i)
        {
            var toolName = commandInput[i];
            Tool tool = Tools.Get(toolName);
            if (tool != null)
            {
                tool.piecesFound = tool.pieces;
                Console.LOG("tool " + toolName + " already found");
                InventoryPanel.Reload(true);
            }
            else if (Tools.Registered().ContainsKey(toolName))
            {
                tool = Tools.Add(toolName);
                tool.piecesFound = tool.pieces;
                InventoryPanel.Reload(true);
                Console.LOG("adding " + toolName + " to inventory");
            }
            else
            {
                Console.LOG("tool " + toolName + " does not exist");
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Finds a level by its numeric prefix, in the order Levels.List returns them. With a second
    /// argument only names containing "_" plus that text match; for "zoom" an optional third
    /// argument picks the n-th matching zoom level counting from 1, so "loadlevel 5 zoom 2" loads
    /// the second level with prefix 5 whose name contains "_zoom". Every listed name must begin
    /// with an integer and an underscore, otherwise Substring or int.Parse throws.
    /// </summary>
    static string LoadLevelCommand(string[] commandInput)
    {
        if (commandInput.Length < 2)
            return "not enough arguments";

        int levelNum = 1;
        try { levelNum = int.Parse(commandInput[1]); }
        catch(FormatException) { return "first argument should be integer"; }

        if (levelNum < 0)
            return "level num should be positive.";

        int subIndex = 0;
        int currentSubIndex = 0;        

        foreach (var levelpair in Levels.List())
        {
            var name = levelpair.Key;
            var prefix = name.Substring(0, name.IndexOf('_'));

            var num = int.Parse(prefix);
            if (num == levelNum)
            {
                if (commandInput.Length > 2)
                {
                    var subString = commandInput[2].ToLower();
                    if (name.Contains("_" + subString))
                    {
                        if (subString == "zoom")
                        {
                            // Counts only levels that already matched the number and the "zoom"
                            // text, so the index refers to zoom levels of this number alone.
                            currentSubIndex += 1;
                            if (commandInput.Length > 3)
                            {
                                try { subIndex = int.Parse(commandInput[3]); }
                                catch (FormatException) { return "sub level index should be integer"; }
                                if (currentSubIndex != subIndex)
                                    continue;
                            }
                        }

                        if (subString == "ho")
                        {
                            // "_ho" must end the name: "12_ho" has length 5 and the match at index
                            // 2 equals 5 - 3, while "12_ho_zoom" is skipped.
                            int hoIndex = name.LastIndexOf("_ho");
                            if (hoIndex != name.Length - 3)
                            {
                                continue;
                            }
                        }

                        LoadLevel(name);
                        return "loading level " + name;
                    }
                }
                else
                {
                    LoadLevel(name);
                    return "loading level " + name;
                }
            }
        }

        return "level not found";
    }

    /// <summary>
    /// Completes the top screen if it is a MinigameScene or else a HiddenObjectScene by calling its
    /// OnComplete; any other screen, or an empty stack, only returns an error text.
    /// </summary>
    static string WinLevelCommand(string[] commandInput)
    {
        var screen = screenStack.Top();
        if (screen != null)
        {
            var minigame = screen as MinigameScene;
            if (minigame != null)
            {
                minigame.OnComplete();
                return "trying to win mg " + minigame.name;
            }

            var ho = screen as HiddenObjectScene;
            if (ho != null)
            {
                ho.OnComplete();
                return "trying to win ho " + ho.name;
            }

            return "Win command error: screen is neither minigame or hidden object scene";
        }
        else
        {
            return "Win command error: no screen in screen stack";
        }
    }

    /// <summary>
    /// Opens the inventory panel through InventoryPanel.DoOpen without any game-state check.
    /// </summary>
    static string OpenInventoryCommand(string[] commandInput)
    {
        InventoryPanel.DoOpen();

        return "opening inventory manually";
    }

    /// <summary>
    /// Decides cheats per publisher: in one branch the current profile's name, upper-cased so
    /// letter case does not matter, must equal a fixed string; another branch reads the ini through
    /// SolvelixCheatsEnable; every other value enables cheats. CHEATS_ENABLED additionally turns
    /// them off for survey builds.
    /// </summary>
    private static void IS_REALLY_CHEATS_ENABLED(ref bool flag)
    {
        switch(PUBLISHER)
	    {
	        case Publisher.G5:
                flag = Player.current != null && Player.current.name.ToUpper() == "G5CHTR";
                break;
	        case Publisher.SOLVELIX:
                flag = SolvelixCheatsEnable();
                break;
            case Publisher.C1:
                flag = true;
                break;
	        default:
                flag = true;
                break;

        }
    }

    /// <summary>
    /// The IS_REALLY and GET_REAL helpers all write through a ref parameter; the matching
    /// properties at the end of the class start from a default and let these overwrite it.
    /// </summary>
    private static void IS_REALLY_SURVEY(ref bool flag)
    {
        // Always false, so SURVEY is false and does not block cheats.
        flag = false;
    }

    private static void IS_REALLY_DEMO(ref bool flag)
    {
        // Always false, so DEMO is false and OnApplicationQuit opens no survey link.
        flag = false;
    }

    private static void IS_REALLY_COLLECTORS_EDITION(ref bool flag)
    {
        // Always false, so editor builds look for the ini under "build" rather than "build_CE",
        // and no "_CE" suffix is used in those paths.
        flag = false;
    }
    private static void GET_REAL_PRODUCT_NAME(ref string name)
    {
        name = "Dreamscapes_TheSandman";
    }
    private static void GET_REAL_PRODUCT_CODENAME(ref string name)
    {
        name = "sandman";
    }
    /// <summary>
    /// Fixes the publisher value, so every switch on PUBLISHER in this class always takes the same
    /// branch.
    /// </summary>
    private static void GET_REAL_PUBLISHER(ref Publisher pbl)
    {
        pbl = Publisher.SOLVELIX;
    }

    public static bool NO_CE_TITLE
    {
        get
        {
            return false;
        }
    }
    
    /// <summary>
    /// Outside the editor, the first loss of focus opens pause_screen through LoadScreen, which
    /// freezes the current top screen; m_haveFocus prevents a second pause screen on a repeated
    /// loss.
    /// </summary>
    private void OnFocusLost()
    {
        if (!Application.isEditor && m_haveFocus)
        {
            LoadScreen("pause_screen");
            m_haveFocus = false;
        }
    }

    /// <summary>
    /// Restores focus bookkeeping first, then pops the pause screen if one exists, so a gain
    /// without an open pause screen only resets the flag.
    /// </summary>
    private void OnFocusGain()
    {
        if (!Application.isEditor && !m_haveFocus)
        {
            m_haveFocus = true;
            if (PauseScreen.instance != null)
                screenStack.Pop(PauseScreen.instance);
        }
    }

    /// <summary>
    /// When the inventory exists and the current scene's stack does not have diary_screen on top,
    /// shows the in-game menu and drops the active tool.
    /// </summary>
    private void applicationDidBecomeActive()
    {
        if (GenericPanel<InventoryPanel>.instance != null)
        {
            if (Scene.CurrentScene != null)
            {
                var sceneStack = Scene.CurrentScene.screenStack;
                if (sceneStack != null && sceneStack.Top().name == "diary_screen")
                {
                    return;
                }
            }
  
            IngameMenuScreen.DoShow();
            GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

        }

    }

    /// <summary>
    /// Releases the native window interception; any exception, such as a missing native library, is
    /// logged and not rethrown so destruction continues.
    /// </summary>
    void OnDestroy()
    {
        try
        {
            win32_proc_intercept_release();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Shows the "cannot switch windowed" dialog once: it saves the current cursor override, forces
    /// the default cursor while the dialog is open, and restores the saved override and clears the
    /// guard flag in the dialog callback.
    /// </summary>
    static void OnFullscreenChangeForbidden()
    {
        if (!s_fullscreenForbiddenShown)
        {
            s_fullscreenForbiddenShown = true;
            var overridenCursorLocal = overridenCursor;
            OverrideCursor(Cursor.Type.Default);
            MessageDialog.DoShow("message_dialog", Localization.GetString("CANNOT_SWITCH_WINDOWED", "common"),
            (MessageDialog dlg) =>
            {
                s_fullscreenForbiddenShown = false;
                OverrideCursor(overridenCursorLocal);
            }, 7f, 1f);
        }
    }

    public static void ShowFullscreenChangeForbidden()
    {
        OnFullscreenChangeForbidden();
    }

    /// <summary>
    /// Same single-dialog pattern as OnFullscreenChangeForbidden, but with the FORCING_FULLSCREEN
    /// text.
    /// </summary>
    static void OnForcingFullscreen()
    {
        if (!s_fullscreenForbiddenShown)
        {
            s_fullscreenForbiddenShown = true;
            var overridenCursorLocal = overridenCursor;
            OverrideCursor(Cursor.Type.Default);
            MessageDialog.DoShow("message_dialog", Localization.GetString("FORCING_FULLSCREEN", "common"),
            (MessageDialog dlg) =>
            {
                s_fullscreenForbiddenShown = false;
                OverrideCursor(overridenCursorLocal);                
            }, 7f, 1f);
        }
    }

    /// <summary>
    /// Reads the CommandLineInit entry of the ini once and enables cheats only if it parses to
    /// exactly the fixed constant. A missing file or any parse error yields false, and the result
    /// is cached even when the file is missing.
    /// </summary>
    static bool SolvelixCheatsEnable()
    {
        if (s_cheatsFileRead)
            return s_cheatsEnabled;
		
        string fsPath = !Application.isEditor
                            ? Application.dataPath + "/../"
                            : Path.Combine(Directory.GetCurrentDirectory(), "build" + (COLLECTORS_EDITION ? "_CE" : string.Empty));
        fsPath = Path.Combine(fsPath, SOLVELIX_INI_FILE_NAME);
        if (File.Exists(fsPath))
        {
            StringTable table = new StringTable();
            table.Load(fsPath);
            try
            {
                s_cheatsEnabled = int.Parse(table.GetString("CommandLineInit")) == 0x74727565;
                
            }
            catch 
            {
                s_cheatsEnabled = false;
            }
        }
        s_cheatsFileRead = true;
        return s_cheatsEnabled;
    }

    /// <summary>
    /// Always returns false, so no trial screen is shown at startup and OnApplicationQuitEx never
    /// blocks a quit through this path.
    /// </summary>
    static bool ShowSolvelixTrialScreenIfNeeded()
    {
        return false;
    }

    /// <summary>
    /// Leaves the argument unchanged, so Init's newFS keeps its initial value true.
    /// </summary>
    static void DefaultIsFullscreen(ref bool fullscreen)
    {
    }

    /// <summary>
    /// Reads the GameVersion entry once and reports the trial as enabled when it differs from a
    /// fixed string; if the ini is missing the cached result stays false.
    /// </summary>
    static bool SolvelixTrialScreenEnable()
    {
        if (s_trialFileRead)
            return s_trialEnabled;

        string fsPath = !Application.isEditor 
                            ? Application.dataPath + "/../" 
                            : Path.Combine(Directory.GetCurrentDirectory(), "build" + (COLLECTORS_EDITION ? "_CE" : string.Empty));

        fsPath = Path.Combine(fsPath, SOLVELIX_INI_FILE_NAME);
        if (File.Exists(fsPath))
        {
            StringTable table = new StringTable();
            table.Load(fsPath);
            s_trialEnabled = table.GetString("GameVersion") != "747269616c";
        }
        s_trialFileRead = true;
        return s_trialEnabled;
    }

    /// <summary>
    /// Runs after Close on quit. If a trial screen is shown, quitting is blocked for
    /// m_showTrialScreenTimeout seconds; the URL stored in play.url is then opened if it is
    /// non-empty, and fscommand/wgame.exe is started when that file exists.
    /// </summary>
    private void OnApplicationQuitEx()
    {
        if (screenStack.Top().name != "solvelix_trial_screen")
        {
            if (ShowSolvelixTrialScreenIfNeeded())
            {
                m_allowQuit = false;
                // The timer re-allows quitting after the timeout (2 s by default), so the next
                // quit request is not cancelled again.
                AddTimer(m_showTrialScreenTimeout, (_) => m_allowQuit = true);
            }
        }
        
        if (!m_allowQuit)
        {
            Application.CancelQuit();
        }

        string plURL = PlayURLPath();

        if (File.Exists(plURL))
        {
            StringTable table = new StringTable();
            table.Load(plURL);
            string URL = table.GetString("URL");
            if (URL.Length > 0)
            {
                Application.OpenURL(URL);
            }
        }

        string fsPath = !Application.isEditor 
                            ? Application.dataPath + "/../fscommand/"   
                            : Path.Combine(Directory.GetCurrentDirectory(), "build" + (COLLECTORS_EDITION ? "_CE" : string.Empty) + "/fscommand");
        if(File.Exists(Path.Combine(fsPath, "wgame.exe")))
        {
            Process p = new Process();
            p.StartInfo.FileName = Path.Combine(fsPath, "wgame.exe");
            p.Start();
        }
    }

    /// <summary>
    /// Same base folder rule as the ini lookups; InitEx checks this file's existence and
    /// OnApplicationQuitEx reads its URL entry.
    /// </summary>
    static private string PlayURLPath()
    {
        string fsPath = !Application.isEditor
                            ? Application.dataPath + "/../"
                            : Path.Combine(Directory.GetCurrentDirectory(), "build" + (COLLECTORS_EDITION ? "_CE" : string.Empty));

        return Path.Combine(fsPath, "play.url");
    }

    /// <summary>
    /// Recorded in Awake and again in every DoUpdate.
    /// </summary>
    private static bool s_wasFullscreen = true;
    
    /// <summary>
    /// Invoked through fsCBKDel; it flips Unity's fullscreen flag, so each native callback toggles
    /// between windowed and fullscreen.
    /// </summary>
    public static void FullscreenModeChanged()
    {
        UnityEngine.Screen.fullScreen = !UnityEngine.Screen.fullScreen;
    }

    /// <summary>
    /// Target of logCBKDel; passes native log text straight to LOG.Log.
    /// </summary>
    public static void DOLOG(string str)
    {
        LOG.Log(str);
    }

    /// <summary>
    /// Native callback registration is wrapped in try so a missing library only produces a log
    /// entry; s_instance must be assigned before InitEx because cursor creation parents objects
    /// under this instance.
    /// </summary>
    void Awake()
    {

        try
        {
            win32_proc_set_fullscreen_callback(fsCBKDel);
            win32_proc_set_log_callback(logCBKDel);
        }
        catch (Exception e)
        {
            DebugUtils.Log(e.ToString());
        }

        // A desktop shorter than 768 pixels cannot show the logical screen in a window, so the
        // game is forced to fullscreen and s_startedInLowRes is set for Init.
        if (UnityEngine.Screen.currentResolution.height < ScreenResolutionHeight)
        {
            s_startedInLowRes = true;
            UnityEngine.Screen.fullScreen = true;
        }

        s_defaultSystemCursor = win32_proc_get_default_cursor();
        s_wasFullscreen = UnityEngine.Screen.fullScreen;
        s_instance = this;
        InitEx();
        // Fetched after InitEx; _GetObjUnderMouse checks it for null before use.
        s_debugInformer = GetComponent<DebugInformer>();
    }

    /// <summary>
    /// For the two publisher values checked here, black borders are created on both sides;
    /// otherwise the camera aspect is set to the logical ratio, 1024 / 768 ≈ 1.33.
    /// </summary>
    void Start()
    {
        if (PUBLISHER == Publisher.SOLVELIX || PUBLISHER == Publisher.C1)  
            CreateBorders();
        else
            this.camera.aspect = (float)ScreenWidth / (float)ScreenHeight;
    }

    /// <summary>
    /// Outside the editor a full garbage collection runs on every 30th frame (frames 30, 60, 90 and
    /// so on); then the window size is checked and mouse and keyboard input are processed.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        if (!Application.isEditor && Time.frameCount % 30 == 0)
        {
            System.GC.Collect();
        }
        AdjustWindowSize();

        s_wasFullscreen = UnityEngine.Screen.fullScreen;

        StaticUpdate();
    }

    void OnRenderObject()
    {
        Render();
    }

    /// <summary>
    /// Converts physical pixels to logical units per axis: a 2048x1536 window gives a scale of
    /// (0.5, 0.5), so a raw pointer at (1024, 768) maps to (512, 384).
    /// </summary>
    public static void Init()
    {
        s_mouseScale = new Vector3(1f * ScreenWidth / UnityEngine.Screen.width, 1f * ScreenHeight / UnityEngine.Screen.height, 1f);

        AppState.Load();
        // Widescreen is decided once from the desktop aspect and persisted in AppState: 1920x1080
        // (1.78) and 1680x1050 (1.6) count as wide, 1280x1024 (1.25) and exactly 1.5 do not,
        // because the test is strict.
        if (!AppState.Has("widescreen"))
        {
            float aspect = (float)UnityEngine.Screen.currentResolution.width / (float)UnityEngine.Screen.currentResolution.height;
            widescreen = aspect > 1.5f;
            AppState.widescreen = widescreen;
        }
        else
            widescreen = AppState.widescreen;

        UI.wide = widescreen;

        // Needs s_cursors filled by PrepareCursors first, otherwise the default cursor pushed here
        // has no object to show.
        _InitCursors();

        // With a saved profile its settings are applied, and a windowed profile started on a small
        // desktop is shrunk to fit; without one the game starts fullscreen.
        if (Profiles.Load())
        {
            Profiles.ApplyCurrent();
            if (!Profiles.current.options.fullScreen && s_startedInLowRes)
                AdjustWindowSize();
        }
        else
        {
            bool newFS = true;
            DefaultIsFullscreen(ref newFS);
            UnityEngine.Screen.fullScreen = newFS;
        }
        

        // The Unity log callback is only installed when cheats are enabled, so in other builds
        // errors neither open the console nor reach gameLogs.xml.
        RegisterLogCallback();
    }

    /// <summary>
    /// Creates two black planes, each the full logical size, one screen width to the left and one
    /// to the right of App at z = 1; both ignore the mouse, so they never become the object under
    /// the pointer.
    /// </summary>
    private void CreateBorders()
    {
                SpriteBase leftMargin = null;
        SpriteBase rightMargin = null;
        if (leftMargin == null || rightMargin == null)
        {
            leftMargin = ColorPlane.Create("leftMargin", new Vector2(ScreenWidth, ScreenHeight));
            leftMargin.color = Color.black;
            leftMargin.transform.parent = this.transform;
            leftMargin.transform.localPosition = new Vector3(-ScreenWidth, 0.0f, 1.0f);
            leftMargin.ignoreMouse = true;

            rightMargin = ColorPlane.Create("rightMargin", new Vector2(ScreenWidth, ScreenHeight));
            rightMargin.color = Color.black;
            rightMargin.transform.parent = this.transform;
            rightMargin.transform.localPosition = new Vector3(ScreenWidth, 0.0f, 1.0f);
            rightMargin.ignoreMouse = true;
        }
    }

    /// <summary>
    /// Public entry that repeats the full tool registration; because help entries are added with
    /// Dictionary.Add, it throws if tools and help were already registered.
    /// </summary>
    public static void RegisterTools() 
    {
        _RegisterTools();
    }

    /// <summary>
    /// Writes the current fullscreen state into the active profile before saving all profiles;
    /// without a current profile, profiles are still saved.
    /// </summary>
    public static void Close()
    {
        if(Profiles.current != null)
            Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
        Profiles.Save();
    }

    /// <summary>
    /// Mouse handling runs before keyboard handling in every frame.
    /// </summary>
    static void StaticUpdate()
    {
        _UpdateMouse();
        _UpdateKeyboard();
    }

    /// <summary>
    /// Scales the raw pointer into logical units and, when UI.viewSize differs from the logical
    /// size, remaps x to the view's width centred on the screen. With ScreenWidth 1024 and a view
    /// 1366 wide, x = 512 stays 512 (683 - 171) and x = 0 becomes -171. s_mouseScale must have been
    /// set by Init or _UpdateMouse first.
    /// </summary>
    public static Vector3 mousePosition
    {
        get
        {
            Vector3 pos = Input.mousePosition;
            pos.Scale(s_mouseScale);

            if (screenSize != UI.viewSize)
            {
                pos.x = pos.x * UI.viewSize.x / ScreenWidth + (ScreenWidth - UI.viewSize.x) / 2f;
            }

            return pos;
        }
    }

    /// <summary>
    /// Drops the z component of mousePosition.
    /// </summary>
    public static Vector2 mousePosition2D
    {
        get
        {
            return mousePosition;
        }
    }

    /// <summary>
    /// Synchronous load with no loading animation.
    /// </summary>
    public static void LoadLevel(string levelID)
    {
        bool @async = false;
        bool showAnimation = false;
        LoadLevel(levelID, @async, showAnimation);
    }

    public static void UnloadUnusedData()
    {
        AudioSystem.UnloadUnusedData();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Shows the loading animation, empties the screen stack, releases unused audio and assets and
    /// clears the responder filter before the additive load starts, so no screen or target of the
    /// previous level remains.
    /// </summary>
    public static void LoadLevel(string levelID, bool @async, bool showAnimation)
    {
        LoadingAnimation.ShowLoadingAnim(true, showAnimation);
        screenStack.Clear();
        UnloadUnusedData();
        SetTargetResponder(null);
        if (@async)
        {
            Application.LoadLevelAdditiveAsync(levelID);
        }
        else
        {
            Application.LoadLevelAdditive(levelID);
        }
    }

    public static void LoadLevelWithoutAnim(string levelID)
    {
        LoadLevel(levelID, false, false);
    }

    /// <summary>
    /// Delays the load through a timer on the App instance; s_instance must already exist.
    /// </summary>
    public static void LoadLevel(string levelID, float delay)
    {
        s_instance.AddTimer(delay, timer => LoadLevel(levelID));
    }

    /// <summary>
    /// Shows the loading animation here and again inside LoadLevel with the same arguments, then
    /// starts an asynchronous load.
    /// </summary>
    public static void LoadLevelAsync(string levelID)
    {
        bool showAnimation = false;
        LoadingAnimation.ShowLoadingAnim(true, showAnimation);
        LoadLevel(levelID, true, showAnimation);
    }

    /// <summary>
    /// Passes isShowAnimation (false) as both the async and the animation flag, so the load is
    /// synchronous; the stack clearing and asset unloading done here are repeated inside LoadLevel.
    /// </summary>
    public static void MobileLoadLevel(string levelID)
    {
        bool isShowAnimation = false;
        LoadingAnimation.ShowLoadingAnim(true, isShowAnimation);
        screenStack.Clear();

        Resources.UnloadUnusedAssets();
        SetTargetResponder(null);
        LoadLevel(levelID, isShowAnimation, isShowAnimation);
    }

    public static void LoadScreen(string levelID)
    {
        LoadScreenStandalone(levelID);
    }

    /// <summary>
    /// Freezes the current top screen before loading the new screen additively on top of it.
    /// </summary>
    private static void LoadScreenStandalone(string levelID)
    {
        Screen screen = screenStack.Top();
        if (screen != null)
        {
            screen.Freeze();
        }
        Application.LoadLevelAdditive(levelID);
    }

    public static void LoadScreen(string levelID, float delay)
    {
        s_instance.AddTimer(delay, timer => LoadScreen(levelID));
    }

    public static void LoadScreenAsync(string levelID)
    {
        bool showAnimation = false;
        LoadScreen(levelID, true, showAnimation);
    }

    /// <summary>
    /// Unlike LoadLevel, this keeps the existing screens and passes false as the first flag to
    /// ShowLoadingAnim, freezing the top screen before the new one loads.
    /// </summary>
    public static void LoadScreen(string levelID, bool @async, bool showAnimation)
    {
        LoadingAnimation.ShowLoadingAnim(false, showAnimation);
        Screen screen = screenStack.Top();
        if (screen != null)
        {
            screen.Freeze();
        }
        if (@async)
        {
            Application.LoadLevelAdditiveAsync(levelID);
        }
        else
        {
            Application.LoadLevelAdditive(levelID);
        }
    }

    private void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// On focus loss audio is muted, the pause screen requested, and App plus every MonoBehaviourEx
    /// returned by GetObjects(true) frozen; focus gain reverses each step in the same order.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            AudioSystem.Mute();
            OnFocusLost();
            Freeze();

            List<MonoBehaviourEx> objectsToFreeze = this.GetObjects<MonoBehaviourEx>(true);
            foreach (var obj in objectsToFreeze)
            {
                obj.Freeze();
            }
        }
        else
        {
            AudioSystem.UnMute();
            OnFocusGain();
            UnFreeze();

            List<MonoBehaviourEx> objectsToUnFreeze = this.GetObjects<MonoBehaviourEx>(true);
            foreach (var obj in objectsToUnFreeze)
            {
                obj.UnFreeze();
            }
        }
    }

    /// <summary>
    /// Comparator for hits: ascending z, so the smallest z, nearest to a camera looking along +z,
    /// sorts first. Equal z returns 0, and List.Sort is not stable, so the order of equal-z hits is
    /// not guaranteed.
    /// </summary>
    public static int HitCloser(RaycastHit r1, RaycastHit r2)
    {
        if (r1.transform.position.z == r2.transform.position.z)
            return 0;
        return r1.transform.position.z > r2.transform.position.z ? 1 : -1;
    }

    /// <summary>
    /// Casts a ray from the mouse point plus seek, starting at z = -10000 and running 10000 units
    /// along +z, so only the collider's surface between z -10000 and 0 can be hit; a null collider
    /// gives false.
    /// </summary>
    public static bool HitTestItemWithSeek(Collider collider, Vector2 seek)
    {
        if (collider == null)
        {
            return false;
        }

        Vector3 ptWithZ = mousePosition;
        ptWithZ.z = -10000;        

        RaycastHit hit;

        return collider.Raycast(new Ray(ptWithZ + new Vector3(seek.x, seek.y, 0f), new Vector3(0, 0, 1)),
                                       out hit,
                                       10000);
    }

    /// <summary>
    /// Tests with the inventory icon offset, matching the point CorrectMousePosition uses while a
    /// tool is held.
    /// </summary>
    public static bool HitTestItemWithSeek(Collider collider)
    {
        return HitTestItemWithSeek(collider, InventoryPanel.iconSeek);
    }

    public static bool HitTestItem(Collider collider)
    {
        return HitTestItemWithSeek(collider, Vector2.zero);
    }

    private static bool s_wideScreen = false;

    public static App instance
    {
        get
        {
            return s_instance;
        }
    }

    /// <summary>
    /// When null every responder receives mouse events; otherwise only the listed ones do, and
    /// others just get the default cursor when the pointer enters them.
    /// </summary>
    private static List<MouseResponder> s_targetResponders = null;

    public static List<MouseResponder> targetResponders
    {
        get
        {
            return s_targetResponders;
        }
    }

    /// <summary>
    /// The cursor object currently shown; null when the selected type has no entry in s_cursors.
    /// </summary>
    private static Cursor s_currentCursor = null;

    /// <summary>
    /// Logical-per-physical pixel ratio, recomputed each frame in _UpdateMouse so window resizes
    /// take effect immediately.
    /// </summary>
    private static Vector3 s_mouseScale;

    /// <summary>
    /// Per-frame mouse dispatch: finds the responder under the pointer (or the top screen), sends
    /// leave and enter when it changes or move when the pointer moves, then forwards button and
    /// zoom events and updates the cursor. It returns early during a drag or track, which own the
    /// mouse until they finish.
    /// </summary>
    private static void _UpdateMouse()
    {
        s_mouseScale = new Vector3(1f * ScreenWidth / UnityEngine.Screen.width, 1f * ScreenHeight / UnityEngine.Screen.height, 1f);
        Vector3 ptWithZ = mousePosition;

        if (s_trackingMouse)
        {
            return;
        }

        Vector2 ptWithoutZ = new Vector2(ptWithZ.x, ptWithZ.y);
        ptWithZ.z = -10000;

        // The pointer counts as outside when it leaves 0 to ScreenWidth on an axis whose view size
        // is not larger than the logical size; with a 1024-wide view, x = -5 is outside.
        bool mouseInScreen = !(UI.viewSize.x <= ScreenWidth && (ptWithZ.x < 0 || ptWithZ.x > ScreenWidth) ||
                UI.viewSize.y <= ScreenHeight && (ptWithZ.y < 0 || ptWithZ.y > ScreenHeight));
        // Outside the screen the hovered responder gets MouseLeft, the custom cursor is hidden and
        // the OS cursor shown, and no other events are processed this frame.
        if (!mouseInScreen)
        {
            if (s_objUnderMouse)
            {
                s_objUnderMouse.MouseLeft(ptWithoutZ);
                s_objUnderMouse = null;
            }

            if (s_currentCursor != null)
                s_currentCursor.Hide();
            UnityEngine.Screen.showCursor = true;
            return;
        }

        // With nothing hit, the top screen receives events, so a click on empty space still
        // reaches the current screen.
        MouseResponder active = _GetObjUnderMouse();

        if (active == null)
        {
            active = screenStack.Top();
        }

        if(!s_pinchedNow)
        {            
            if (s_objUnderMouse != active)
            {
                if (s_objUnderMouse)
                {
                    s_objUnderMouse.MouseLeft(ptWithoutZ);
                }

                if (active)
                {
                    // A responder outside the target list becomes s_objUnderMouse but receives no
                    // MouseEntered; the default cursor is pushed instead unless it is already
                    // showing.
                    if (s_targetResponders == null || s_targetResponders.Contains(active))
                    {
                        active.MouseEntered(ptWithoutZ);
                    }
                    else if (currentCursor != Cursor.Type.Default)
                    {
                            PushCursor(Cursor.Type.Default);
                    }
                }
                s_objUnderMouse = active;
            }
            else if (s_objUnderMouse && s_mousePosition != ptWithoutZ)
            {
                if (s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse))
                {
                    s_objUnderMouse.MouseMoved(ptWithoutZ);
                }
            }
        }

        // Stored even while pinching, so the next frame's move check compares against the latest
        // position.
        s_mousePosition = ptWithoutZ;
        
        if (s_objUnderMouse)
        {
            if (s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse))
            {
                if (!s_pinchedNow)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        s_objUnderMouse.LeftMouseDown(s_mousePosition);
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        // The flag is cleared before LeftMouseUp so the responder can set it to
                        // keep the tool in hand; otherwise the tool is dropped after the optional
                        // wrongToolApplyingByClick check and the wrongToolApplying callback.
                        Scene.m_dontDropTool = false;
                        s_objUnderMouse.LeftMouseUp(s_mousePosition);
                        if (!Scene.m_dontDropTool && GenericPanel<InventoryPanel>.instance != null)
                        {
                            bool drop = true;
                            bool toolTaked = GenericPanel<InventoryPanel>.instance.toolTakedByClick;
                            if(toolTaked && wrongToolApplyingByClick != null)
                            {
                                drop = wrongToolApplyingByClick(s_objUnderMouse);
                            }

                            if(drop)
                            {
                                 if (wrongToolApplying != null)
                                {
                                    wrongToolApplying(s_objUnderMouse);
                                }
                                GenericPanel<InventoryPanel>.instance.DropActiveTool(true,true);
                            }
                        }
                    }
                    if (Input.GetMouseButtonDown(1))
                    {
                        s_objUnderMouse.RightMouseDown(s_mousePosition);
                    }
                    if (Input.GetMouseButtonUp(1))
                    {
                        s_objUnderMouse.RightMouseUp(s_mousePosition);
                    }
                }

                // Zoom only starts and continues when no inventory tool is held.
                bool toolTakeFound = (GenericPanel<InventoryPanel>.instance != null) && (GenericPanel<InventoryPanel>.instance.activeTool != null);
                if (UnityEngine.Input.touchCount == 2)
                {
                    // A zoom begins when either of two touches has just started, and the responder
                    // that receives BegamZoom is remembered in s_zoomedObj.
                    if (UnityEngine.Input.touches[0].phase == TouchPhase.Began || UnityEngine.Input.touches[1].phase == TouchPhase.Began)
                    {
                        if (!toolTakeFound)
                        {
                            s_objUnderMouse.BegamZoom();
                            s_zoomedObj = s_objUnderMouse;
                        }
                    }
                }

                if (!toolTakeFound && s_zoomedObj == s_objUnderMouse)
                {
                    float factor;
                    if (Input.ZoomGestur(out factor))
                    {
                        s_objUnderMouse.Zoom(factor);
                    }
                }
            }
        }

        // The pinch suppression lasts until every finger has left the screen.
        if (UnityEngine.Input.touchCount == 0)
            s_pinchedNow = false;

        _ShowCurrentCursor();
        
        // The OS cursor is shown when the system cursor is preferred, and otherwise only when
        // there is no custom cursor object and the selected type is not None.
        UnityEngine.Screen.showCursor = s_useSystemCursor || !(s_currentCursor != null || s_currentCursorType == Cursor.Type.None);
    }

    /// <summary>
    /// Wrapper for gesture code: a detected pinch sets s_pinchedNow so _UpdateMouse stops sending
    /// pointer events until all touches end.
    /// </summary>
    public static bool ZoomGestur(out float factor, out float delta)
    {
        bool zoomed = Input.ZoomGestur(out factor, out delta);
        if (zoomed)
            s_pinchedNow = true;
        return zoomed;
    }

    /// <summary>
    /// Removes hits that have no MouseResponder, whose responder ignores the mouse, or whose
    /// responder's own HitTest rejects the hit point.
    /// </summary>
    static bool hitRemove(RaycastHit hit)
    {
        MouseResponder responder = hit.collider.GetComponent<MouseResponder>();
        return responder == null || responder.ignoreMouse || !responder.HitTest(hit);
    }

    /// <summary>
    /// Raycasts from the logical mouse point at z = -10000 along +z with a fixed layer mask, keeps
    /// the accepted hits, sorts them nearest first with HitCloser and returns the first hit's
    /// responder, or null when none remains.
    /// </summary>
    private static MouseResponder _GetObjUnderMouse()
    {
        Vector3 ptWithZ = mousePosition;
        ptWithZ.z = -10000;

        List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(ptWithZ, new Vector3(0, 0, 1), Mathf.Infinity, 268402687));
        hits.RemoveAll(hitRemove);
        hits.Sort(HitCloser);

        MouseResponder active;
        if (hits.Count > 0)
        {
            active = hits[0].collider.GetComponent<MouseResponder>();
        }
        else
        {
            active = null;
        }

        // With cheats on, all accepted hits are copied to the debug informer after sorting, so it
        // shows them in the same order used to pick the result.
        if (CHEATS_ENABLED)
        {
            if (s_debugInformer != null)
                s_debugInformer.rayHits = hits.ToArray();
        }

        return active;
    }

    /// <summary>
    /// Type currently shown; null until the first _SetCursor, so the first push always applies.
    /// </summary>
    static System.Nullable<Cursor.Type> s_currentCursorType = null;
    /// <summary>
    /// When non-null, this type is shown whatever is on the cursor stack.
    /// </summary>
    static System.Nullable<Cursor.Type> s_cursorOverride = null;

    /// <summary>
    /// Requested cursor types, newest on top; recreated by _InitCursors, so PushCursor and
    /// PopCursor need Init to have run.
    /// </summary>
    static Stack<Cursor.Type> s_cursorStack;

    /// <summary>
    /// Keeps the custom cursor at the logical mouse point at z = -9999 and hides the sprite
    /// whenever the system cursor is in use.
    /// </summary>
    private static void _ShowCurrentCursor()
    {
        if (s_currentCursor)
        {
            s_currentCursor.transform.position = new Vector3(mousePosition.x, mousePosition.y, -9999f);
            s_currentCursor.visible = !s_useSystemCursor;
        }
    }

    public static bool useSystemCursor
    {
        get { return s_useSystemCursor; }
        set { s_useSystemCursor = value; }
    }

    static bool s_useSystemCursor = false;

    /// <summary>
    /// Survey builds open the survey link first; Close then saves the profiles before
    /// OnApplicationQuitEx handles quit blocking, the URL and the external program.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (SURVEY || DEMO)
        {
            OpenSurveyURL();
        }
        Close();

        OnApplicationQuitEx();
    }

    /// <summary>
    /// Opens the whole text of survey_link.txt as a URL; any I/O or URL exception is swallowed.
    /// </summary>
    public static void OpenSurveyURL()
    {
        try
        {
            string adsSite = Application.dataPath + "/../survey_link.txt";
            if(File.Exists(adsSite))
            {
                StreamReader reader = new StreamReader(adsSite);
                string link = reader.ReadToEnd();
                reader.Close();
                Application.OpenURL(link);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Minimizes the foreground window (ShowWindow command 6); nothing happens in the editor.
    /// </summary>
    public static void MinimizeWindow()
    {
        if (!Application.isEditor)
        {
            IntPtr hwnd = GetForegroundWindow();
            ShowWindow(hwnd, 6);
        }
    }

    /// <summary>
    /// Maximizes the foreground window (ShowWindow command 3); nothing happens in the editor.
    /// </summary>
    public static void MaximizeWindow()
    {
        if (!Application.isEditor)
        {
            IntPtr hwnd = GetForegroundWindow();
            ShowWindow(hwnd, 3);
        }
    }

    /// <summary>
    /// In windowed mode, a window wider than the desktop is resized to its current height times the
    /// camera aspect: height 768 at aspect 4/3 gives width 1024. It uses s_instance's camera, so it
    /// must not run before Awake.
    /// </summary>
    public static void AdjustWindowSize()
    {
        if (!UnityEngine.Screen.fullScreen)
        {
            if (UnityEngine.Screen.width > UnityEngine.Screen.currentResolution.width)
            {
                UnityEngine.Screen.SetResolution(
                    (int)(UnityEngine.Screen.height * s_instance.camera.aspect),
                    UnityEngine.Screen.height,
                    false);
            }
        }
    }

    private static void RegisterLogCallback()
    {
        bool enabled = CHEATS_ENABLED;
        if (enabled)
        {
            Application.RegisterLogCallback(new Application.LogCallback(DoLogError));
        }
    }

    /// <summary>
    /// Ignores plain log messages. Warnings and above go to the console, and errors, exceptions and
    /// asserts also open it and print the stack trace. Every such entry is appended as a Log
    /// element with time and type attributes to gameLogs.xml in the current directory, which is
    /// created with an empty Logs root first if absent; the whole file is loaded and saved again
    /// each time.
    /// </summary>
    private static void DoLogError(string condition, string trace, LogType logType)
    {
        if (logType != LogType.Log)
        {
            Console.LOG(logType.ToString() + ": " + condition);

            if (logType == LogType.Error || logType == LogType.Exception || logType == LogType.Assert)
            {
                Console.Show();
                Console.LOG(trace);
            }

            string logFile = "gameLogs.xml";
            if (!File.Exists(logFile))
            {
                XmlTextWriter writer = new XmlTextWriter(logFile, System.Text.Encoding.UTF8);
                writer.WriteStartDocument();
                writer.WriteStartElement("Logs");
                writer.WriteEndElement();
                writer.Close();
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(logFile);
            XmlNode newElem = doc.CreateElement("Log");
            doc.DocumentElement.AppendChild(newElem);
            XmlAttribute time = doc.CreateAttribute("time");
            time.Value = DateTime.Now.ToString();
            newElem.Attributes.Append(time);
            XmlAttribute typeAttr = doc.CreateAttribute("type");
            typeAttr.Value = logType.ToString();
            newElem.Attributes.Append(typeAttr);
            XmlNode condNode = doc.CreateElement("Condition");
            condNode.InnerText = condition;
            newElem.AppendChild(condNode);
            XmlNode traceNode = doc.CreateElement("Trace");
            traceNode.InnerText = trace;
            newElem.AppendChild(traceNode);
            doc.Save(logFile);
        }
    }

    
    /// <summary>
    /// Cheats are forced off in survey builds regardless of what IS_REALLY_CHEATS_ENABLED reports.
    /// </summary>
    public static bool CHEATS_ENABLED
    {
        get
        {
            bool res = false;
            IS_REALLY_CHEATS_ENABLED(ref res);
            return res && !SURVEY;
   }
    }
    
    public static bool SURVEY
    {
        get
        {
            bool res = false;
            IS_REALLY_SURVEY(ref res);
            return res;
    }
    }
    
    public static bool COLLECTORS_EDITION
    {
        get
        {
            bool res = false;
            IS_REALLY_COLLECTORS_EDITION(ref res);
            return res;
    }
    }
    
    public static bool DEMO
    {
        get
        {
            bool res = false;
            IS_REALLY_DEMO(ref res);
            return res;
        }
    }

    public static string COMPANY_NAME { get { return "QuaraVio"; } }

    /// <summary>
    /// Starts from a generic name that GET_REAL_PRODUCT_NAME always overwrites.
    /// </summary>
    public static string PRODUCT_NAME
    {
        get
        {
            string name = "Application";
            GET_REAL_PRODUCT_NAME(ref name);
            return name;
        }
    }

    /// <summary>
    /// GET_REAL_PRODUCT_CODENAME overwrites the default; _UpdateKeyboard uses this value as the
    /// screenshot file prefix.
    /// </summary>
    public static string PRODUCT_CODENAME
    {
        get
        {
            string codeName = "app";
            GET_REAL_PRODUCT_CODENAME(ref codeName);
            return codeName;
        }
    }

    /// <summary>
    /// Publisher.Default is only the starting value; GET_REAL_PUBLISHER overwrites it on every
    /// read.
    /// </summary>
    public static Publisher PUBLISHER
    {
        get
        {
            Publisher publisher = Publisher.Default;
            GET_REAL_PUBLISHER(ref publisher);
            return publisher;
        }
    }

    public static bool HARDCORE
    {
        get
        {
            return false;
        }
    }

    public enum Publisher
    {
        Default,
        PELLARA,
        G5,
        SOLVELIX,
        C1,
        CYDERIX
    }

    static string s_cachedMacAddress = string.Empty;
    public static string macAddress
    {
        get
        {
            if (s_cachedMacAddress == string.Empty)
            {
                s_cachedMacAddress = string.Empty;
            }

            return s_cachedMacAddress;
        }
    }

    public static bool isFreemium 
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Null removes the restriction so every responder receives events again; otherwise a fresh
    /// one-element list replaces any previous targets.
    /// </summary>
    public static void SetTargetResponder(MouseResponder responder)
    {
        if (responder == null)
        {
            s_targetResponders = null;
        }
        else
        {
            List<MouseResponder> respList = new List<MouseResponder>();
            respList.Add(responder);
            s_targetResponders = respList;
        }
    }

    /// <summary>
    /// Keeps the caller's list object, so later changes to that list change which responders
    /// receive events; null removes the restriction.
    /// </summary>
    public static void SetTargetResponders(List<MouseResponder> responders)
    {
        s_targetResponders = responders;
    }

    public static Cursor CurrentCursor
    {
        get
        {
            return s_currentCursor;
        }
    }

    public static System.Nullable<Cursor.Type> currentCursor
    {
        get
        {
            return s_currentCursorType;
        }
    }

    /// <summary>
    /// Applies the override if one is set, otherwise the requested type, and does nothing when that
    /// type is already shown. The previous cursor is hidden, and a type with no entry in s_cursors
    /// leaves no custom cursor, so _UpdateMouse shows the OS cursor unless the type is None.
    /// </summary>
    private static void _SetCursor(Cursor.Type cursor)
    {
        Cursor.Type toSet = s_cursorOverride != null ? (Cursor.Type)s_cursorOverride : cursor;
        if (s_currentCursorType != toSet)
        {
            if (s_currentCursor != null)
                s_currentCursor.Hide();

            if (s_cursors.ContainsKey(toSet))
            {
                GameObject obj = s_cursors[toSet];
                s_currentCursor = obj.GetComponent<Cursor>();
                s_currentCursor.visible = !s_useSystemCursor;
            }
            else
                s_currentCursor = null;

            s_currentCursorType = toSet;
            if (s_currentCursor)
                s_currentCursor.transform.position = new Vector3(mousePosition.x, mousePosition.y, -9999f);
        }
    }

    public static Dictionary<Cursor.Type, GameObject> cursors
    {
        get { return s_cursors; }
    }

    /// <summary>
    /// The requested type is pushed even while an override is active, so it becomes visible once
    /// the override is removed.
    /// </summary>
    public static void PushCursor(Cursor.Type cursor)
    {
        s_cursorStack.Push(cursor);
        _SetCursor(cursor);
    }

    /// <summary>
    /// Popping an empty stack does nothing, and when the last entry is popped the cursor on screen
    /// stays as it was.
    /// </summary>
    public static void PopCursor()
    {
        if (s_cursorStack.Count > 0)
            s_cursorStack.Pop();

        if (s_cursorStack.Count > 0)
            _SetCursor(s_cursorStack.Peek());
    }

    public static System.Nullable<Cursor.Type> overridenCursor
    {
        get
        {
            return s_cursorOverride;
        }
    }

    /// <summary>
    /// Setting a type shows it at once; clearing it restores the stack top. For example, with
    /// Default and Hand on the stack, overriding with Zoom shows Zoom, and OverrideCursor(null)
    /// brings back Hand.
    /// </summary>
    public static void OverrideCursor(System.Nullable<Cursor.Type> cursorOverride)
    {
        if (s_cursorOverride != cursorOverride)
        {
            s_cursorOverride = cursorOverride;
            if (s_cursorOverride != null)
                _SetCursor((Cursor.Type)s_cursorOverride);
            else
                if (s_cursorStack.Count > 0)
                    _SetCursor(s_cursorStack.Peek());
        }
    }

    /// <summary>
    /// Creates a fresh stack with Default at the bottom; s_cursors is created empty only when
    /// PrepareCursors has not run, in which case no custom cursor can be shown.
    /// </summary>
    private static void _InitCursors()
    {
        s_cursorStack = new Stack<Cursor.Type>();
        if (s_cursors == null)
            s_cursors = new Dictionary<Cursor.Type, GameObject>();
        PushCursor(Cursor.Type.Default);
    }

    public static Point screenSize
    {
        get { return s_screenSize; }
    }

    public static bool widescreen
    {
        get { return s_wideScreen; }
        set { s_wideScreen = value; }
    }

    /// <summary>
    /// Also created by the static constructor; the getter creates one again if the field is ever
    /// null.
    /// </summary>
    static ScreenStack s_screenStack = null;
    public static ScreenStack screenStack 
    {
        get
        {
            if (s_screenStack == null)
                s_screenStack = new ScreenStack();
            return s_screenStack;
        }
    }

    /// <summary>
    /// Responder that last received MouseEntered or that the top screen fell back to; the focus of
    /// every button and zoom event.
    /// </summary>
    static MouseResponder s_objUnderMouse = null;
    /// <summary>
    /// Last logical mouse position seen by _UpdateMouse, used to detect movement between frames.
    /// </summary>
    static Vector2 s_mousePosition = new Vector2(0f, 0f);

    public static string bundleIdentifier
    {
        get
        {            
            if (s_bundleIdentifier != string.Empty)
                return s_bundleIdentifier;
            return s_bundleIdentifier;
        }
    }

    /// <summary>
    /// Convenience overload that passes no scene transform.
    /// </summary>
    public static void DragItem(
        GameElement item, 
        Func<Vector2, bool> onDragFinish, 
        Action<Vector2> onDragAbort,
        bool ignorePointAndTap = false)
    {
        DragItem(item, onDragFinish, onDragAbort, null, ignorePointAndTap);
    }

    /// <summary>
    /// Optional mapping applied to every position a dragged item is moved to; DoDragItem resets it
    /// to null at the end of each drag, so callers set it anew for every drag.
    /// </summary>
    public static System.Func<Vector2, Vector2> s_correctDragPos = null;
    public static System.Func<Vector2, Vector2> correctDragPos { get { return s_correctDragPos; } set { s_correctDragPos = value; } }
    static Vector2 CorrectDragPos(Vector2 v)
    {
        if (correctDragPos != null)
            v = correctDragPos(v);

        return v;
    }
    /// <summary>
    /// True while a drag or mouse track is running; a new DragItem or TrackMouse call is ignored
    /// until it clears, and _UpdateMouse sends no events meanwhile.
    /// </summary>
    static bool s_trackingMouse = false;

    static Action<Vector2> s_onMouseTrackUpdate = null;
    static Action<Vector2> s_onMouseTrackFinalize = null;

    static GameElement s_draggedItem = null;
    static Func<Vector2, bool> s_onDragFinish = null;
    static Action<Vector2> s_onDragAbort = null;

    /// <summary>
    /// Stores the item and callbacks in statics and starts DoDragItem on the App instance; the
    /// s_trackingMouse guard makes a second drag request during a running one return without
    /// effect.
    /// </summary>
    public static void DragItem(
        GameElement item,
        Func<Vector2, bool> onDragFinish, 
        Action<Vector2> onDragAbort, 
        Transform sceneTransform,
        bool ignorePointAndTap = false)
    {
        if (s_trackingMouse)
        {
            return;
        }

        s_trackingMouse = true;

        s_onDragFinish = onDragFinish;
        s_onDragAbort = onDragAbort;
        s_draggedItem = item;
        s_instance.StartCoroutine(s_instance.DoDragItem(sceneTransform, ignorePointAndTap));
    }

    /// <summary>
    /// Coroutine that moves the item with the pointer. The first phase follows the mouse until left
    /// release, with a right press aborting. A release close to the start point switches to
    /// point-and-tap, where the item keeps following until the next left click places it or a right
    /// click aborts. Abort restores the position and calls onDragAbort; otherwise onDragFinish
    /// decides, and false restores the position.
    /// </summary>
    private IEnumerator DoDragItem(Transform sceneTransform, bool ignorePointAndTap = false)
    {
        bool waitingForNextClick = false;
        Vector2 initialMousePos = mousePosition;
        Vector2 initialItemPos = s_draggedItem.pos;
        float originalZ = s_draggedItem.z;
        OverrideCursor(Cursor.Type.Hand);

        bool aborted = false;

        while (!Input.GetMouseButtonUp(0))
        {
            _ShowCurrentCursor();
            s_draggedItem.globalPos = CorrectDragPos(mousePosition);
            // Pushes the item to z = -450 while dragged so it sorts ahead of scene objects; the
            // original z is restored at the end.
            s_draggedItem.z = -450;
            if (Input.GetMouseButtonDown(1))
            {
                aborted = true;
                break;
            }

            yield return null;
        }

        if(!ignorePointAndTap && !waitingForNextClick && !aborted)
        {
            Vector2 currentMousePos = mousePosition;
            // A press at (100, 100) released at (103, 102) moved about 3.6 units, below 5, so it
            // counts as a tap rather than a drag.
            if (Vector2.Distance(initialMousePos, currentMousePos) < 5f)
            {
                waitingForNextClick = true;
                while (true)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        s_draggedItem.globalPos = CorrectDragPos(mousePosition);
                        break;
                    }

                    _ShowCurrentCursor();
                    s_draggedItem.globalPos = CorrectDragPos(mousePosition);
                    if (Input.GetMouseButtonDown(1))
                    {
                        aborted = true;
                        break;
                    }
                    
                    yield return null;
                }
            }
        }
        
        if (aborted)
        {
            s_draggedItem.pos = initialItemPos;

            if (s_onDragAbort != null)
            {
                s_onDragAbort(mousePosition);
            }
        }
        else
        {
            if (s_onDragFinish != null)
            {
                if (!s_onDragFinish(mousePosition))
                    s_draggedItem.pos = initialItemPos;
            }            
        }

        // Cleanup always runs, on abort as well as on finish: z restored, drag state cleared,
        // tracking ended and the hand cursor override removed.
        s_draggedItem.z = originalZ;
        s_draggedItem = null;
        s_onDragFinish = null;
        s_correctDragPos = null;
        s_trackingMouse = false;
        OverrideCursor(null);
        yield return null;
    }

    /// <summary>
    /// Calls onTrackUpdate with the logical mouse position each frame until the left button is
    /// released, then calls onTrackFinish once and ends tracking; ignored while another drag or
    /// track runs.
    /// </summary>
    public static void TrackMouse(
        Action<Vector2> onTrackUpdate,
        Action<Vector2> onTrackFinish = null)
    {
        if (s_trackingMouse)
        {
            return;
        }

        s_trackingMouse = true;

        s_onMouseTrackUpdate = onTrackUpdate;
        s_onMouseTrackFinalize = onTrackFinish;
        s_instance.StartCoroutine(s_instance.DoTrackMouse());
    }

    private IEnumerator DoTrackMouse()
    {
        while (!Input.GetMouseButtonUp(0))
        {
            _ShowCurrentCursor();
            ContinueMouseTracking();
            yield return null;
        }
        _ShowCurrentCursor();
        FinishMouseTracking();
        yield return null;
    }

    private static void ContinueMouseTracking()
    {
        if (s_onMouseTrackUpdate != null)
        {
            s_onMouseTrackUpdate(mousePosition);
        }
    }

    /// <summary>
    /// Clears s_trackingMouse after the final callback, so _UpdateMouse resumes normal dispatch
    /// from the next frame.
    /// </summary>
    private static void FinishMouseTracking()
    {
        if (s_onMouseTrackFinalize != null)
        {
            s_onMouseTrackFinalize(mousePosition);
        }
        s_trackingMouse = false;
    }

    /// <summary>
    /// During tracking s_objUnderMouse is not updated, so a fresh raycast is done on every read
    /// instead.
    /// </summary>
    public static MouseResponder objectUnderMouse
    {
        get
        {
            return !s_trackingMouse ? s_objUnderMouse : _GetObjUnderMouse();
        }
    }

    public static bool trackingMouse
    {
        get
        {
            return s_trackingMouse;
        }
    }

    /// <summary>
    /// F11 saves a screenshot to the user's Pictures folder named after PRODUCT_CODENAME with the
    /// next free number: with files numbered 3 and 7 already present the new file gets 8, and with
    /// none it gets 1. Suffixes that are not integers are skipped by TryParse.
    /// </summary>
    static void _UpdateKeyboard()
    {
		if (Input.GetKeyDown(KeyCode.F11)) 
		{
			string screenshotPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
			DirectoryInfo dInfo = new DirectoryInfo(screenshotPath);
			FileInfo[] files = dInfo.GetFiles(PRODUCT_CODENAME + "_screenshot*.png");
			int maxIndex = 0;
			int curIndex = 0;
			foreach (FileInfo file in files)
			{
				int indexStart = file.Name.IndexOf("_screenshot") + "_screenshot".Length;
				int indexEnd = file.Name.IndexOf(".png");
				if (!int.TryParse(file.Name.Substring(indexStart, indexEnd - indexStart), out curIndex))
					continue;
				if (curIndex > maxIndex)
					maxIndex = curIndex;
			}
			Application.CaptureScreenshot(screenshotPath + "/" + PRODUCT_CODENAME + "_screenshot" + (maxIndex + 1) + ".png");
		}
    }

    /// <summary>
    /// Called from OnRenderObject on every render pass; it has no body, so rendering adds no work.
    /// </summary>
    public static void Render()
    {
    }
}

/*
 * Shows a zoomed-in close-up over the current screen: sprites and text meshes under this object go
 * on layer 20 and are drawn by a private orthographic camera into a 640x480 render texture, which
 * a root sprite displays inside a border with looping sand animations and a close button. Awake
 * first builds a half-transparent black plane covering the screen, which closes the scene when
 * clicked outside the framed area, then calls OnAwake to build the rest. Gaining or losing the top
 * of the screen stack fades the parts in or out, and the m_fading flag blocks closing for 0.5 s
 * after each fade starts. Every close path ends in DoClose, which runs once, notifies onClose and
 * pops the scene from the stack. HintCandidate picks a responder position to hint at, preferring
 * tool-application tasks.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class ZoomScene : Scene
{
    /// <summary>
    /// Cleared only by Disable; while false, FadeBackFromNowhere leaves the scene faded out.
    /// </summary>
    private bool m_enabled = true;
    private RenderTexture m_renderTexture;
    private Sprite m_rootSprite;
    /// <summary>
    /// Set while a postcard covers the scene, so OnBecameTop does not fade back in early.
    /// </summary>
    protected bool m_stayFadedOut = false;

    /// <summary>
    /// Loaded on first use and shared by every instance, so later scenes skip Resources.Load.
    /// </summary>
    private static Texture s_borderTexture = null;
    private static Texture s_closeButtonTexture = null;
    private static Texture s_sandGlassAnim = null;
    private static Texture s_sandAnim1 = null;
    private static Texture s_sandAnim2 = null;

    protected Sprite m_border;
    protected Sprite m_glow;

    private bool m_disabling;
    protected ColorPlane m_closeZone;
    protected Button m_closeButton;
    public System.Action<ZoomScene> onClose;

    /// <summary>
    /// Runs at the end of Awake, after the close zone exists.
    /// </summary>
    void OnAwake()
    {
        // Layer 20 matches the culling mask of the zoom camera below, so these objects appear only
        // in the render texture.
        foreach (var sprite in GetComponentsInChildren<Sprite>())
        {
            sprite.gameObject.layer = 20;
        }

        foreach (var tmesh in GetComponentsInChildren<TextMesh>())
        {
            tmesh.gameObject.layer = 20;
        }

        var clNode = new GameObject("zoom_cam");
        clNode.transform.parent = transform;
        var cl = clNode.AddComponent<Camera>();
        cl.orthographic = true;

        // On non-phones 240 is half the 480-pixel texture height, giving one world unit per texel
        // vertically; phones use 268 to show a little more.
        if (App.isPhone)
        {
            cl.orthographicSize = 268.0f;
        }
        else
        {
            cl.orthographicSize = 240.0f;
        }

        // With far at 11000 the camera covers z from about -1999 to 9001.
        cl.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -1999);
        cl.far = 11000.0f;
        cl.clearFlags = CameraClearFlags.Color;
        cl.cullingMask = 1 << 20;
        cl.depth = -10;

        m_renderTexture = new RenderTexture(640, 480, 24);

        // Aspect follows the screen, not the 640/480 ratio of the texture.
        cl.aspect = (float)App.ScreenWidth / (float)App.ScreenHeight;
        cl.targetTexture = m_renderTexture;

        clNode.AddComponent<AlphaFill>();

        var rsNode = new GameObject("root_sprite");
        rsNode.transform.parent = transform;
        rsNode.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -900);

        m_rootSprite = rsNode.AddComponent<Sprite>();
        // The hotspot is the centre of the 640x480 sprite, so the picture is centred on the screen
        // position set above.
        m_rootSprite.hotSpot = new Vector2(320, 240);
        m_rootSprite.omitColliderAutoCreation = true;
        m_rootSprite.width = 640;
        m_rootSprite.height = 480;

        m_rootSprite.Init(Shader.Find("evnodor/Sprites/Normal"), m_renderTexture);

        if (s_borderTexture == null)
        {
            // Phones get their own border and close-button art.
            var borderTextureName = App.isPhone ? "zoom_border_ios" : "zoom_border";
            
            s_borderTexture = Resources.Load("gui/zoom/" + borderTextureName) as Texture;
        }

        var border = Sprite.Create("zoom_border", null, s_borderTexture, new Vector2(730, 534));
        border.transform.parent = transform;
        border.ignoreMouse = true;
        border.hotSpot = new Vector2(376, 308);
        border.transform.position = new Vector3(524.75f, 435f, -990);
        border.Resize();
        m_border = border;

        if (s_sandGlassAnim == null)
        {
            s_sandGlassAnim = Resources.Load("gui/zoom/sand_glass") as Texture;
        }

        if (s_sandAnim1 == null)
        {
            s_sandAnim1 = Resources.Load("gui/zoom/sand_anim_1") as Texture;
        }

        if (s_sandAnim2 == null)
        {
            s_sandAnim2 = Resources.Load("gui/zoom/sand_anim_2") as Texture;
        }

        // Each animated sheet is split into rows times columns frames, here 3x4 = 12, and at 24
        // FPS a 12-frame loop repeats twice per second.
        var glassAnim1 = Sprite.Create("sand_glass_anim_1", null, s_sandGlassAnim, new Vector2(88, 144));
        glassAnim1.AttachTo(border.gameObject);

        glassAnim1.rowsCount = 3;
        glassAnim1.colsCount = 4;
        glassAnim1.framesCount = glassAnim1.rowsCount * glassAnim1.colsCount;
        glassAnim1.FPS = 24;
        glassAnim1.autoPlayType = ChangeType.StartToEndCycled;
        glassAnim1.FitToFrame();
        glassAnim1.Resize();
        glassAnim1.HotSpotToCenter();

        // Children are placed relative to the border; z -1 keeps them just in front of it.
        glassAnim1.transform.localPosition = new Vector3(-335.5f, -165.5f, -1);
        glassAnim1.ignoreMouse = true;

        var glassAnim2 = Sprite.Create("sand_glass_anim_2", null, s_sandGlassAnim, new Vector2(88, 144));
        glassAnim2.AttachTo(border.gameObject);

        glassAnim2.rowsCount = 3;
        glassAnim2.colsCount = 4;
        glassAnim2.framesCount = glassAnim2.rowsCount * glassAnim2.colsCount;
        glassAnim2.FPS = 24;
        glassAnim2.autoPlayType = ChangeType.StartToEndCycled;
        glassAnim2.FitToFrame();
        glassAnim2.Resize();
        glassAnim2.HotSpotToCenter();

        glassAnim2.transform.localPosition = new Vector3(308.5f, 48.5f, -1);
        glassAnim2.ignoreMouse = true;

        var anim1 = Sprite.Create("sand_anim_1", null, s_sandAnim1, new Vector2(336, 258));
        anim1.AttachTo(border.gameObject);

        anim1.rowsCount = 1;
        anim1.colsCount = 12;
        anim1.framesCount = anim1.rowsCount * anim1.colsCount;
        anim1.FPS = 24;
        anim1.autoPlayType = ChangeType.StartToEndCycled;
        anim1.FitToFrame();
        anim1.Resize();
        anim1.HotSpotToCenter();

        anim1.transform.localPosition = new Vector3(-348.0f, -5.0f, -1);
        anim1.ignoreMouse = true;

        var anim2 = Sprite.Create("sand_anim_2", null, s_sandAnim2, new Vector2(128, 312));
        anim2.AttachTo(border.gameObject);

        anim2.rowsCount = 3;
        anim2.colsCount = 4;
        anim2.framesCount = anim2.rowsCount * anim2.colsCount;
        anim2.FPS = 24;
        anim2.autoPlayType = ChangeType.StartToEndCycled;
        anim2.FitToFrame();
        anim2.Resize();
        anim2.HotSpotToCenter();

        anim2.transform.localPosition = new Vector3(312.0f, -274, -1);
        anim2.ignoreMouse = true;

        if (s_closeButtonTexture == null)
        {
            var closeButtonTextureName = App.isPhone ? "button_close_ios" : "button_close";

            s_closeButtonTexture = Resources.Load("gui/zoom/" + closeButtonTextureName) as Texture;
        }

        m_closeButton = Button.Create("close_zone", null, s_closeButtonTexture, App.isPhone ? new Vector2(64, 53.5f) : new Vector2(35, 31));
        m_closeButton.transform.parent = border.transform;

        if (App.isPhone)
        {
            m_closeButton.transform.localPosition = new Vector3(304.0f, 178f, -2.0f);
        }
        else
        {
            m_closeButton.transform.localPosition = new Vector3(307.0f, 191f, -2.0f);
        }

        // The button passes itself to Close, so the inside-the-frame check there applies only to
        // the close zone.
        m_closeButton.onMouseClick = Close;
        PlaySound("common/zoom_open", false);

        // On phones the whole scene is scaled by 1.12 and shifted to fit the larger border.
        if (App.isPhone)
        {
            transform.localPosition = new Vector3(-64.0f, -19, -1000.0f);
            transform.localScale = new Vector3(1.12f, 1.12f, 1.12f);
        }
    }

    /// <summary>
    /// Strict inequalities, so the 640x480 rectangle centred on the screen excludes its edges; with
    /// a 1024-wide screen x must lie strictly between 192 and 832.
    /// </summary>
    void IsPointInside(Vector2 point, ref bool res)
    {
        res = point.x < App.ScreenWidth/2 + 320 && point.x > App.ScreenWidth/2 - 320 &&
              point.y < App.ScreenHeight/2 + 240 && point.y > App.ScreenHeight/2 - 240;
    }

    /// <summary>
    /// True from the start of a fade until DropFadingFlag runs 0.5 s later; Close ignores clicks
    /// meanwhile.
    /// </summary>
    private bool m_fading;

    /// <summary>
    /// Every call adds fresh OpacityChanger components. The root sprite fades in over 0.25 s, the
    /// rest over 0.5 s, and the backdrop is capped at 0.5 opacity.
    /// </summary>
    public override void FadeIn(float to)
    {
        m_border.hitTestBoundsOnly = false;

        m_fading = true;

        if (m_rootSprite != null)
        {
            m_rootSprite.gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, 0.25f, ChangeType.StartToEnd);
        }

        if (m_closeZone != null)
        {
            m_closeZone.gameObject.AddComponent<OpacityChanger>().Change(0, Mathf.Min(0.5f, to), 0, 0.5f, ChangeType.StartToEnd);
        }

        if (m_closeButton != null)
        {
            m_closeButton.gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, 0.5f, ChangeType.StartToEnd);
        }

        if (m_border != null)
        {
            m_border.gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, 0.5f, ChangeType.StartToEnd);
        }

        Invoke("DropFadingFlag", 0.5f);
    }

    /// <summary>
    /// Unlike FadeIn this requires the root sprite, close zone, button and border to all exist.
    /// </summary>
    public override void FadeOut()
    {
        m_border.hitTestBoundsOnly = true;

        m_fading = true;

        m_rootSprite.FadeOut();
        m_closeZone.FadeOut();
        m_closeButton.FadeOut();
        m_border.FadeOut();

        // 0.5 s matches the longest fade duration.
        Invoke("DropFadingFlag", 0.5f);
    }

    void DropFadingFlag()
    {
        m_fading = false;
    }

    public override void CorrectSparkle(Sparkle sp)
    {
        base.CorrectSparkle(sp);

        // Sparkles must be on layer 20 to be drawn by the zoom camera.
        sp.gameObject.layer = 20;
    }

    public override void OnResignTop()
    {
        // Fades out whenever another scene is pushed above this one.
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        if (!m_stayFadedOut)
        {
            FadeIn();
        }
        base.OnBecameTop();
    }

    void OpenInventory()
    {
    }

    /// <summary>
    /// Fades the scene out and keeps it out while the postcard is shown, then fades back in after
    /// the postcard's own finish callback.
    /// </summary>
    protected override void ShowPostCard(GameElement postcard, Action onFinish)
    {
        FadeOutAndStayThere();

        // Moves the shared fade plane to -995 for the postcard; FadeBackFromNowhere returns it to
        // -700.
        m_fade.z = -995.0f;

        if (onFinish != null)
        {
            // Adding to the delegate keeps the caller's callback and runs FadeBackFromNowhere
            // after it.
            onFinish += FadeBackFromNowhere;
        }
        else
        {
            onFinish = FadeBackFromNowhere;
        }

        base.ShowPostCard(postcard, onFinish);
    }

    void FadeOutAndStayThere()
    {
        FadeOut();
        m_stayFadedOut = true;
    }

    void FadeBackFromNowhere()
    {
        // The fade plane depth is restored even when the scene was disabled meanwhile, which then
        // stays faded out.
        m_fade.z = -700.0f;
        if (!m_enabled)
        {
            return;
        }
        m_stayFadedOut = false;
        FadeIn();
    }

    /// <summary>
    /// Outlines the 640x480 area of IsPointInside for a 1024x768 screen: x 192 to 832, y 144 to
    /// 624.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3(192, 144), new Vector3(832, 144));
        Gizmos.DrawLine(new Vector3(832, 144), new Vector3(832, 624));
        Gizmos.DrawLine(new Vector3(832, 624), new Vector3(192, 624));
        Gizmos.DrawLine(new Vector3(192, 624), new Vector3(192, 144));
    }

    /// <summary>
    /// The close zone is built before OnAwake so the fade methods and Close can rely on it.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        var cz = new GameObject("close_zone");
        cz.transform.parent = transform;
        m_closeZone = cz.AddComponent<ColorPlane>();
        // z = 1 puts the backdrop behind the framed picture.
        m_closeZone.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, 1);

        // Takes the larger of screen size and UI view size on each axis so the backdrop covers the
        // whole visible area.
        var screenSize = new Vector2(Mathf.Max(App.ScreenWidth, UI.viewSize.x), Mathf.Max(App.ScreenHeight, UI.viewSize.y));

        m_closeZone.hotSpot = screenSize/2;

        m_closeZone.Init(screenSize);
        m_closeZone.transform.parent = transform;
        m_closeZone.renderer.sharedMaterial.color = Color.black;
        m_closeZone.opacity = 0.5f;
        m_closeZone.onMouseClick = Close;
        OnAwake();
    }

    public override void Start()
    {
        base.Start();
    }

    public bool enabled
    {
        get
        {
            return m_enabled;
        }
    }

    public void Close(MouseResponder closeZone)
    {
        // Clicks are dropped while a delayed disable is pending, a close has started or a fade is
        // in progress.
        if (m_disabling || m_closing || m_fading)
        {
            return;
        }

        // Clicking the backdrop inside the framed picture must not close the scene; only clicks
        // outside it do.
        if (m_closeZone == closeZone)
        {
            bool inside = false;
            Vector2 globalMousePosition = (Vector2)App.mousePosition;
            IsPointInside(globalMousePosition, ref inside);
            if (inside)
            {
                return;
            }
        }

        DoClose();

        m_dontDropTool = true;
    }

    /// <summary>
    /// Casting the event author throws if it is not a MouseResponder. The event counts as processed
    /// only when this or an earlier call started closing.
    /// </summary>
    public void Close(GameEvent gameEvent)
    {
        Close((MouseResponder)gameEvent.author);
        gameEvent.processed = m_closing;
    }

    public void CloseAt(float time)
    {
        // Delay is in seconds; DoClose's own guard makes repeated or mixed calls harmless.
        Invoke("DoClose", time);
    }

    /// <summary>
    /// Nothing here clears this, so a scene closes at most once.
    /// </summary>
    bool m_closing = false;

    void DoClose()
    {
        if (m_closing)
        {
            return;
        }

        m_closing = true;

        // Input is shut off before onClose and the pop, so nothing can re-enter Close during
        // teardown.
        if (m_closeZone != null)
        {
            m_closeZone.ignoreMouse = true;
        }

        if (m_closeButton != null)
        {
            m_closeButton.Disable();
        }

        if (onClose != null)
            onClose(this);

        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }
    }

    public void Disable()
    {
        m_enabled = false;
        // Records the disable under a key built from the object name, e.g. a scene named
        // "zoom_box" stores "zoom_box_disabled" = 1.
        GameState.Set(name + "_disabled", 1);
        DoClose();
    }

    public void DisableAt(float time)
    {
        // The button is disabled at once and m_disabling blocks Close until the delayed Disable
        // runs.
        if (m_closeButton != null)
        {
            m_closeButton.Disable();
        }
        m_disabling = true;
        Invoke("Disable", time);
    }

    /// <summary>
    /// Returns the first responder with an exactly matching name, searching the given list or else
    /// this scene's responders; null when none matches.
    /// </summary>
    MouseResponder GetResponderByName(string name, List<MouseResponder> searchContainer = null)
    {
        List<MouseResponder> resps;
        if (searchContainer != null)
        {
            resps = searchContainer;
        }
        else
        {
            resps = this.GetObjects<MouseResponder>(true);
        }
        foreach (var r in resps)
        {
            if (r.name == name)
                return r;
        }
        return null;
    }

    /// <summary>
    /// Returns a world position to hint at, or null when no task qualifies.
    /// </summary>
    public override Vector2? HintCandidate()
    {
        List<MouseResponder> applyCandidates = new List<MouseResponder>();
        foreach (var item in activeTasks)
        {
            foreach (var task in item.Value)
            {
                // First pass: incomplete, not hint-ignored ApplyToolTasks whose trigger accepts
                // the mouse and whose tool is still alive. At most one responder per task key,
                // because the loop breaks after the first match even if no responder is found.
                if (!m_hintIgnoredTasks.Contains(task.name) && task is ApplyToolTask && !task.complete && !((task as ApplyToolTask).trigger.ignoreMouse) && Tools.GetAllAliveNames().Contains((task as ApplyToolTask).toolName))
                {
                    var responder = GetResponderByName(item.Key);
                    if (responder != null)
                        applyCandidates.Add(responder);
                    break;
                }
            }
        }
        // Any tool-application candidate takes priority over find and trigger tasks.
        if (applyCandidates.Count != 0)
        {
            if (applyCandidates.Count == 1)
            {
                OpenInventory();
                lastHintedName = applyCandidates[0].name;
                return applyCandidates[0].transform.position;
            }
            // With several candidates the filter passed to Randomizer.Select excludes the
            // previously hinted name, so a repeated hint request can move to another target.
            var candidate = Randomizer.Select(applyCandidates, zone => zone.name != lastHintedName);
            OpenInventory();
            lastHintedName = candidate.name;
            return candidate.transform.position;
        }
        List<MouseResponder> hintCandidates = new List<MouseResponder>();
        foreach (var item in activeTasks)
        {
            foreach (var task in item.Value)
            {
                // Second pass: incomplete find-tool or trigger tasks; here the loop breaks only
                // after a responder that accepts the mouse is added.
                if (!m_hintIgnoredTasks.Contains(task.name) && !task.complete && (task is FindToolTask || task is TriggerTask))
                {
                    var candidate = GetResponderByName(item.Key);
                    if (candidate != null && !candidate.ignoreMouse)
                    {
                        hintCandidates.Add(candidate);
                        break;
                    }
                }
            }
        }
        if (hintCandidates.Count != 0)
        {
            if (hintCandidates.Count == 1)
            {
                lastHintedName = hintCandidates[0].name;
                return hintCandidates[0].transform.position;
            }
            var candidate = Randomizer.Select(hintCandidates, zone => zone.name != lastHintedName);
            lastHintedName = candidate.name;
            return candidate.transform.position;
        }
        return null;
    }
}

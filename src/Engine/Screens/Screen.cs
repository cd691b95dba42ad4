/*
 * Base for every screen. On Awake it builds a hidden, transparent full-screen input blocker with a
 * collider, then pushes itself onto App's screen stack, which sets m_screenStack. Start then
 * places it in front of the screen beneath it in depth. OnDestroy takes it out of whatever stack
 * still holds it, and the three On hooks are left empty for subclasses to fill.
 */
using UnityEngine;

// Scene derives from Screen: App takes ScreenStack.Top() as a MouseResponder and casts it to Scene or MinigameScene.
public partial class Screen : GameElement
{
    const float s_fadeTime = 0.25f;

    protected internal ScreenStack m_screenStack;
    protected internal ColorPlane m_inputBlocker;

    public ScreenStack screenStack
    {
        get { return m_screenStack; }
    }

    public static int width
    {
        get { return UnityEngine.Screen.width; }
    }

    public static int height
    {
        get { return UnityEngine.Screen.height; }
    }

    public override void Awake()
    {
        base.Awake();
        m_inputBlocker = new GameObject("input_blocker").AddComponent<ColorPlane>();
        m_inputBlocker.gameObject.AddComponent<BoxCollider>();
        m_inputBlocker.Init(new Vector2(App.ScreenWidth, App.ScreenHeight));
        m_inputBlocker.transform.parent = transform;
        m_inputBlocker.transform.localPosition = new Vector3(0f, 0f, -50f);
        m_inputBlocker.opacity = 0f;
        m_inputBlocker.Hide();
        App.screenStack.Push(this);
    }

    public override void Start()
    {
        base.Start();
        if (m_screenStack != null)
        {
            m_screenStack.PlaceInFront(this);
        }
    }

    public virtual void OnBecameTop()
    {
    }

    public virtual void OnResignTop()
    {
    }

    public virtual void OnLeave()
    {
    }

    /// <summary>
    /// The argument is the target opacity; the duration is always the fixed 0.25 seconds.
    /// </summary>
    public override void FadeIn(float to)
    {
        Fade(to, s_fadeTime);
    }

    public override void FadeOut()
    {
        Fade(0f, s_fadeTime);
    }

    /// <summary>
    /// Each call adds a new OpacityChanger component to every child Sprite rather than reusing an
    /// existing one.
    /// </summary>
    protected void Fade(float to, float time)
    {
        foreach (Sprite sprite in GetComponentsInChildren<Sprite>())
        {
            sprite.gameObject.AddComponent<OpacityChanger>().Change(to, 0f, time, ChangeType.StartToEnd);
        }
    }

    public AudioItem PlaySound(string name, bool loop = false)
    {
        return AudioSystem.PlaySound(name, loop);
    }

    public void StopSound(string name)
    {
        AudioSystem.StopSound(name);
    }

    public override void OnDestroy()
    {
        // After ScreenStack.Pop or Clear this field is already null, so a screen is not removed
        // twice.
        if (m_screenStack != null)
        {
            m_screenStack.Remove(this);
        }
        base.OnDestroy();
    }
}

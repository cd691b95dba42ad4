/*
 * A Screen that also owns a full-screen black plane, hidden at first, for fading the scene. It
 * finds the current scene on the app's screen stack.
 */
using UnityEngine;

public partial class Scene : Screen
{
    protected ColorPlane m_fade;
    protected float m_scrollLeftDistance;
    protected float m_scrollRightDistance;

    public static Scene CurrentScene
    {
        // Returns the topmost Scene in the stack, skipping non-scene screens such as dialogs above
        // it, or null when the stack holds no Scene.
        get { return App.screenStack.TopScene(); }
    }

    public static Scene scene
    {
        get { return CurrentScene; }
    }

    public bool scrolled { get; set; }

    public float scrollLeftDistance
    {
        get { return m_scrollLeftDistance; }
    }

    public float scrollRightDistance
    {
        get { return m_scrollRightDistance; }
    }

    public override void Awake()
    {
        base.Awake();
        m_fade = ColorPlane.Create("fade", new Vector2(App.ScreenWidth, App.ScreenHeight));
        m_fade.transform.parent = transform;
        m_fade.transform.localPosition = new Vector3(0f, 0f, -700f);
        m_fade.color = Color.black;
        m_fade.Hide();
    }
}

/*
 * Screens that open as modal dialogs over a black shade. Load puts the callback and arguments in
 * static fields and then loads the screen, and the new dialog's Awake takes them over. A Load must
 * therefore be followed by that dialog's Awake before the next Load. Close calls the callback once
 * and pops the dialog from its stack.
 */
using System;
using UnityEngine;

public class Dialog : Screen
{
    const float s_shadeOpacity = 0.5f;

    static Action<Dialog> s_callback;
    static object[] s_args;

    Action<Dialog> m_callback;
    protected object[] m_args;

    // DoShow's arguments go to the dialog that loading the screen makes; its callback is called when it closes.
    protected static void Load<T>(string name, Action<T> callback, params object[] args) where T : Dialog
    {
        // Wraps the typed callback so it can be stored as an Action<Dialog> and cast back on the
        // call.
        s_callback = callback == null ? null : (Action<Dialog>)(dialog => callback((T)dialog));
        s_args = args;
        App.LoadScreen(name);
    }

    public override void Awake()
    {
        base.Awake();
        m_callback = s_callback;
        m_args = s_args;
        s_callback = null;
        // Placed at z 50, black at half opacity, so it shades the screens below.
        m_inputBlocker.transform.localPosition = new Vector3(0f, 0f, 50f);
        m_inputBlocker.color = Color.black;
        m_inputBlocker.opacity = s_shadeOpacity;
        m_inputBlocker.Show();
    }

    protected virtual void Close()
    {
        Action<Dialog> callback = m_callback;
        // Cleared before the call, so a second Close does not call the callback again.
        m_callback = null;
        if (callback != null)
        {
            callback(this);
        }
        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }
    }
}

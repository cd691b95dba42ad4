using System;
using UnityEngine;

public class MessageDialog : Dialog
{
    static string s_text;
    static Action<MessageDialog> s_callback;
    static float s_time;
    static float s_fade;

    [SerializeField] TextMesh m_text;
    [SerializeField] Button m_btnOk;

    Action<MessageDialog> m_callback;

    public static void DoShow(string name, string text, Action<MessageDialog> callback, float time = 0f, float fade = 1f)
    {
        s_text = text;
        s_callback = callback;
        s_time = time;
        s_fade = fade;
        App.LoadScreen(name);
    }

    public override void Awake()
    {
        base.Awake();
        m_callback = s_callback;
        m_text.text = s_text;
        m_btnOk.onMouseClick += ok => Close();
        FadeIn(s_fade);
        if (s_time > 0f)
        {
            AddTimer(s_time, timer => Close());
        }
    }

    protected override void Close()
    {
        Action<MessageDialog> callback = m_callback;
        m_callback = null;
        if (callback != null)
        {
            callback(this);
        }
        base.Close();
    }
}

using System;
using UnityEngine;

public class RequestDialog<T> : Dialog
{
    static Action<RequestDialog<T>> s_callback;
    static string s_text;
    static object s_userInfo;

    Action<RequestDialog<T>> m_callback;
    protected string m_text;
    protected object m_userInfo;

    public T result;

    public static void DoShow(string name, Action<RequestDialog<T>> callback, string text = null, object userInfo = null)
    {
        s_callback = callback;
        s_text = text;
        s_userInfo = userInfo;
        App.LoadScreen(name);
    }

    public override void Awake()
    {
        base.Awake();
        m_callback = s_callback;
        m_text = s_text;
        m_userInfo = s_userInfo;
    }

    protected override void Close()
    {
        Action<RequestDialog<T>> callback = m_callback;
        m_callback = null;
        if (callback != null)
        {
            callback(this);
        }
        base.Close();
    }
}

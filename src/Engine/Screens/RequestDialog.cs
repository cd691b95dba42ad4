/*
 * Base for dialogs that return a value of type T in result. Awake reads back the text and user
 * info that DoShow passes to Load, in that order.
 */
using System;

public class RequestDialog<T> : Dialog
{
    protected string m_text;
    protected object m_userInfo;

    public T result;

    public static void DoShow(string name, Action<RequestDialog<T>> callback, string text = null, object userInfo = null)
    {
        Load(name, callback, text, userInfo);
    }

    public override void Awake()
    {
        base.Awake();
        m_text = (string)m_args[0];
        m_userInfo = m_args[1];
    }
}

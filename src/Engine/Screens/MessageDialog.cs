using System;
using UnityEngine;

public class MessageDialog : Dialog
{
    [SerializeField] TextMesh m_text;
    [SerializeField] Button m_btnOk;

    public static void DoShow(string name, string text, Action<MessageDialog> callback, float time = 0f, float fade = 1f)
    {
        Load(name, callback, text, time, fade);
    }

    public override void Awake()
    {
        base.Awake();
        m_text.text = (string)m_args[0];
        m_btnOk.onMouseClick += ok => Close();
        FadeIn((float)m_args[2]);
        if ((float)m_args[1] > 0f)
        {
            AddTimer((float)m_args[1], timer => Close());
        }
    }
}

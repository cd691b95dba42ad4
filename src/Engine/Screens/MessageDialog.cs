/*
 * Shows a text message dialog that closes on its OK button or, when given a positive time, by
 * itself after that many seconds.
 */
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
        // Awake reads the arguments back by position, in the order DoShow passes them: text, time,
        // fade. The fade value is the opacity that FadeIn goes to.
        string text = (string)m_args[0];
        float time = (float)m_args[1];
        float fade = (float)m_args[2];
        m_text.text = text;
        m_btnOk.onMouseClick += ok => Close();
        FadeIn(fade);
        if (time > 0f)
        {
            AddTimer(time, timer => Close());
        }
    }
}

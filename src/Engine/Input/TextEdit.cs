/*
 * Single-line text field fed each frame from Unity's inputString while it has focus. Enter or
 * return drops focus, raises onFocusOut and discards the rest of that frame's input. Backspace
 * removes the last character, and other characters are appended when SymbolValidating is null or
 * accepts them. Every change goes through Text, which raises onTextChange, and a click gives focus
 * back.
 */
using System;
using UnityEngine;

public class TextEdit : MouseResponder
{
    public Action<TextEdit> onTextChange;
    public Action<TextEdit> onFocusOut;
    public Func<char, bool> SymbolValidating;

    [SerializeField]
    TextMesh m_text;

    /// <summary>
    /// Starts focused, so typing is captured from the first frame without a click.
    /// </summary>
    bool m_focused = true;

    public MouseResponder editField
    {
        get { return this; }
    }

    public string Text
    {
        get { return m_text.text; }
        set
        {
            m_text.text = value;
            if (onTextChange != null)
                onTextChange(this);
        }
    }

    public override void Awake()
    {
        base.Awake();
        onMouseClick += field => m_focused = true;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (!m_focused)
            return;
        foreach (char c in UnityEngine.Input.inputString)
        {
            if (c == '\n' || c == '\r')
            {
                m_focused = false;
                if (onFocusOut != null)
                    onFocusOut(this);
                return;
            }
            if (c == '\b')
            {
                if (Text.Length > 0)
                    Text = Text.Substring(0, Text.Length - 1);
            }
            else if (SymbolValidating == null || SymbolValidating(c))
            {
                Text += c;
            }
        }
    }
}

/*
 * Turns mouse events passed to its virtual methods into hover and press state and the matching
 * callbacks. Hovering pushes this responder's cursor type onto the app cursor stack and leaving
 * pops it, so each enter must be matched by a leave or by destruction. A click fires only when a
 * button is pressed and released here without leaving in between.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MouseResponder : MonoBehaviourEx
{
    public Cursor.Type m_cursor = Cursor.Type.Default;
    public Action<MouseResponder> onMouseClick;
    public Action<MouseResponder> onMouseDown;
    public Action<MouseResponder> onMouseUp;
    public Action<MouseResponder> onMouseEnter;
    public Action<MouseResponder> onMouseLeave;
    public Action<MouseResponder, Vector2> onMouseMoved;
    public Action<MouseResponder> onRightMouseClick;
    public Action<MouseResponder> onRightMouseDown;
    public bool ignoreMouse;

    bool m_mouseOver;
    bool m_leftPressed;
    bool m_rightPressed;
    Dictionary<string, object> m_userInfo = new Dictionary<string, object>();

    public Cursor.Type cursor
    {
        get { return m_cursor; }
        set
        {
            // While hovered, a change replaces the top of the stack, so the new cursor shows at
            // once and pushes and pops stay balanced.
            if (m_mouseOver && m_cursor != value)
            {
                App.PopCursor();
                App.PushCursor(value);
            }
            m_cursor = value;
        }
    }

    public bool mouseOver
    {
        get { return m_mouseOver; }
    }

    public Dictionary<string, object> userInfo
    {
        get { return m_userInfo; }
    }

    public virtual bool HitTest(RaycastHit hit)
    {
        return true;
    }

    public virtual void MouseEntered(Vector2 pos)
    {
        m_mouseOver = true;
        App.PushCursor(cursor);
        if (onMouseEnter != null)
            onMouseEnter(this);
    }

    public virtual void MouseLeft(Vector2 pos)
    {
        m_mouseOver = false;
        m_leftPressed = false;
        // Leaving clears presses, so pressing, moving out, coming back and releasing gives no
        // click.
        m_rightPressed = false;
        App.PopCursor();
        if (onMouseLeave != null)
            onMouseLeave(this);
    }

    public virtual void MouseMoved(Vector2 pos)
    {
        if (onMouseMoved != null)
            onMouseMoved(this, pos);
    }

    public virtual void LeftMouseDown(Vector2 pos)
    {
        m_leftPressed = true;
        if (onMouseDown != null)
            onMouseDown(this);
    }

    public virtual void LeftMouseUp(Vector2 pos)
    {
        // The flag is read before it is cleared, so a release is a click only after a press here;
        // onMouseUp fires either way.
        bool click = m_leftPressed;
        m_leftPressed = false;
        if (onMouseUp != null)
            onMouseUp(this);
        if (click)
            MouseClick();
    }

    protected virtual void MouseClick()
    {
        if (onMouseClick != null)
            onMouseClick(this);
    }

    public virtual void RightMouseDown(Vector2 pos)
    {
        m_rightPressed = true;
        if (onRightMouseDown != null)
            onRightMouseDown(this);
    }

    public virtual void RightMouseUp(Vector2 pos)
    {
        bool click = m_rightPressed;
        m_rightPressed = false;
        if (click && onRightMouseClick != null)
            onRightMouseClick(this);
    }

    public void BegamZoom()
    {
    }

    public void Zoom(float factor)
    {
    }

    public override void OnDestroy()
    {
        // Pops the cursor pushed on enter if the object is destroyed while hovered, keeping the
        // stack balanced.
        if (m_mouseOver)
            App.PopCursor();
        base.OnDestroy();
    }
}

/*
 * Switches a two-frame sprite between frames 0 and 1 on each enabled click, then reports the
 * change; setting Value directly raises no onChange.
 */
using System;

public class CheckBox : Button
{
    public Action<CheckBox> onChange;

    bool m_value;

    public bool Value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            frame = m_value ? 1 : 0;
        }
    }

    protected override void MouseClick()
    {
        base.MouseClick();
        if (!enabled)
            return;
        Value = !m_value;
        if (onChange != null)
            onChange(this);
    }
}

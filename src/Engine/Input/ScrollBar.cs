/*
 * Horizontal slider whose value from 0 to 1 sets a knob sprite's x along a track m_range wide,
 * centred on this object. A left press starts a drag, and DoUpdate keeps it going each frame while
 * mouse button 0 is held. Each drag step that changes the value reports it through onChange.
 */
using System;
using UnityEngine;

public class ScrollBar : MouseResponder
{
    public Action<ScrollBar> onChange;

    [SerializeField]
    Sprite m_slider;
    [SerializeField]
    float m_range = 200f;

    float m_value;
    bool m_dragging;

    public Sprite slider
    {
        get { return m_slider; }
    }

    public float range
    {
        get { return m_range; }
    }

    public float Value
    {
        get { return m_value; }
        set
        {
            m_value = Mathf.Clamp01(value);
            UpdateKnobPosition();
        }
    }

    public override void Awake()
    {
        base.Awake();
        m_slider.ignoreMouse = true;
        UpdateKnobPosition();
    }

    public void Disable()
    {
        ignoreMouse = true;
        m_dragging = false;
    }

    protected virtual void UpdateKnobPosition()
    {
        // Maps 0..1 onto -range/2..+range/2, so with the default range of 200, a value of 0.25
        // puts the knob at x = -50.
        m_slider.x = (m_value - 0.5f) * m_range;
    }

    public override void LeftMouseDown(Vector2 pos)
    {
        base.LeftMouseDown(pos);
        m_dragging = true;
        Drag();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (!m_dragging)
            return;
        if (Input.GetMouseButton(0))
            Drag();
        else
            m_dragging = false;
    }

    void Drag()
    {
        // The inverse of UpdateKnobPosition: with a range of 200, a mouse 50 units left of this
        // object's x gives 0.25, and points beyond the track clamp to 0 or 1.
        float value = Mathf.Clamp01((App.mousePosition.x - transform.position.x) / m_range + 0.5f);
        if (value != m_value)
        {
            Value = value;
            if (onChange != null)
                onChange(this);
        }
    }
}

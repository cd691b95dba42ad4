using UnityEngine;

public class ActiveZone : MouseResponder
{
    bool m_visible = true;

    protected virtual void Start()
    {
    }

    public bool visible
    {
        get { return m_visible; }
        set { m_visible = value; }
    }

    public void Show()
    {
        m_visible = true;
    }

    public void Hide()
    {
        m_visible = false;
    }

    public override bool HitTest(RaycastHit hit)
    {
        return m_visible;
    }

    public Vector2 pos
    {
        get { return transform.localPosition; }
        set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
    }

    public float z
    {
        get { return transform.localPosition.z; }
        set { transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value); }
    }

    public Vector2 globalPos
    {
        get { return transform.position; }
        set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public Vector2 scale
    {
        get { return transform.localScale; }
        set { transform.localScale = new Vector3(value.x, value.y, transform.localScale.z); }
    }
}

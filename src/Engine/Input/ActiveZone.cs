using UnityEngine;

public class ActiveZone : GameElement
{
    bool m_visible = true;

    protected new virtual void Start()
    {
        base.Start();
    }

    public override bool visible
    {
        get { return m_visible; }
    }

    // A hidden zone is out of play: ZoomScene's hint and IngamePanel's portal cursors skip zones by ignoreMouse.
    protected override void SetShown(bool shown)
    {
        m_visible = shown;
        ignoreMouse = !shown;
    }

    public override bool HitTest(RaycastHit hit)
    {
        return m_visible;
    }
}

using UnityEngine;

// The labyrinth's exit: opened while both switches are on; won when the ball reaches it open.
public class mg15_labirinth_door : Sprite
{
    bool m_open;

    public void Open()
    {
        if (!m_open)
        {
            m_open = true;
            collider.isTrigger = true;
            FadeOutAndHide();
        }
    }

    public void Close()
    {
        if (m_open)
        {
            m_open = false;
            collider.isTrigger = false;
            ShowAndFadeIn();
        }
    }

    public bool isWin
    {
        get
        {
            if (!m_open)
            {
                return false;
            }
            foreach (Rigidbody body in transform.root.GetComponentsInChildren<Rigidbody>())
            {
                if (body.GetComponent<mg15_labirinth_block>() == null && body.GetComponent<Collider>().bounds.Intersects(collider.bounds))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

using UnityEngine;

// The labyrinth's exit: opened (a trigger, faded out) while both switches are on; won when the ball reaches it open.
public class mg15_labirinth_door : Sprite
{
    bool m_open;
    bool m_won;

    public void Open()
    {
        if (!m_open)
        {
            m_open = true;
            collider.isTrigger = true;
            FadeOut();
        }
    }

    public void Close()
    {
        if (m_open)
        {
            m_open = false;
            m_won = false;
            collider.isTrigger = false;
            ShowAndFadeIn();
        }
    }

    public bool isWin
    {
        get { return m_won; }
    }

    // The ball (the body that is not a block) in the open door's trigger.
    void OnTriggerStay(Collider other)
    {
        m_won |= m_open && other.attachedRigidbody != null && other.GetComponent<mg15_labirinth_block>() == null;
    }

    void OnTriggerEnter(Collider other)
    {
        OnTriggerStay(other);
    }
}

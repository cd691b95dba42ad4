using UnityEngine;

// A pressure plate of the labyrinth: on while a sliding block lies on it (touches its trigger).
public class mg15_labirinth_switch : MonoBehaviourEx
{
    int m_blocks;

    public bool swtichOn
    {
        get { return m_blocks > 0; }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<mg15_labirinth_block>() != null)
        {
            m_blocks++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<mg15_labirinth_block>() != null)
        {
            m_blocks--;
        }
    }
}

/*
 * Holds an integer set in the Inspector and exposes it read-only through Index.
 */
using UnityEngine;

public class IndexedRock : MonoBehaviourEx
{
    [SerializeField]
    private int m_index;

    public int Index { get { return m_index; } }
}

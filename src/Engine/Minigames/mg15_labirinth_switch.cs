using UnityEngine;

// A pressure plate of the labyrinth: on while a sliding block lies on it.
public class mg15_labirinth_switch : MonoBehaviourEx
{
    public bool swtichOn
    {
        get
        {
            Bounds plate = GetComponent<Collider>().bounds;
            foreach (mg15_labirinth_block block in transform.root.GetComponentsInChildren<mg15_labirinth_block>())
            {
                if (block.GetComponent<Collider>().bounds.Intersects(plate))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

/*
 * Counts how many colliders overlap this wire and uses that count to set the LEDs on the wire's
 * two end items and the wire's own colour. OnTriggerEnter raises the count and acts only on the
 * first contact: it turns off LEDs and colours the wire red. OnTriggerExit lowers the count and
 * acts only when it returns to zero: it turns LEDs back on and colours the wire white. An item is
 * complete only when every wire in its list has a zero count, so each LED depends on the counters
 * of all that item's wires.
 */
using UnityEngine;

public class Game31_VertexCollision : MonoBehaviourEx
{
    /// <summary>
    /// The count excludes the two end items and any collider with this object's name.
    /// </summary>
    public int              CollisionContacts = 0;
    public Sprite           m_first;
    public Sprite           m_second;
    
    /// <summary>
    /// Returns false as soon as one wire has contacts, and true when every wire is clear or the
    /// list is empty.
    /// </summary>
    bool CheckItemToComplete(Game31_Item item)
    {
        foreach (var wire in item.wires)
        {
            if (wire.CollisionContacts != 0)
            {
                return false;
            }
        }
        return true;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.name == this.name) return;
        if (col.name != m_first.name && col.name != m_second.name)
        {
            CollisionContacts++;
            // Only the 0→1 step repaints; for example, a third overlapping collider moves the
            // count from 1 to 2 and changes nothing else.
            if (CollisionContacts == 1)
            {    
                if (!CheckItemToComplete(m_first.GetComponent<Game31_Item>()))
                {
                    m_first.GetComponent<Game31_Item>().OffLed();
                }

                if (!CheckItemToComplete(m_second.GetComponent<Game31_Item>()))
                {
                    m_second.GetComponent<Game31_Item>().OffLed();
                }

                if (col.name.Contains("wire"))
                {
                    var wire = col.gameObject.GetComponent<Game31_VertexCollision>();

                    if (CheckItemToComplete(wire.m_first.GetComponent<Game31_Item>()))
                    {
                        wire.m_first.GetComponent<Game31_Item>().OffLed();
                    }

                    if (CheckItemToComplete(wire.m_second.GetComponent<Game31_Item>()))
                    {
                        wire.m_second.GetComponent<Game31_Item>().OffLed();
                    }
                }

                this.gameObject.GetComponent<Sprite>().color = Color.red;
            }
        }   
    }

    void OnTriggerExit(Collider col)
    {
        if (col.name == this.name) return;
        if (col.name != m_first.name && col.name != m_second.name)
        {
            CollisionContacts--;
            // Zero is reached only after every counted overlap has exited. Each end item's LED
            // comes back on only if all of that item's other wires are also clear.
            if (CollisionContacts == 0)
            {
                if (CheckItemToComplete(m_first.GetComponent<Game31_Item>()))
                {
                    m_first.GetComponent<Game31_Item>().OnLed();
                }

                if (CheckItemToComplete(m_second.GetComponent<Game31_Item>()))
                {
                    m_second.GetComponent<Game31_Item>().OnLed();
                }

                // When the leaving collider is another wire, that wire's end items are checked
                // too, so they light up as soon as their own wires are clear.
                if (col.name.Contains("wire"))
                {
                    var wire = col.gameObject.GetComponent<Game31_VertexCollision>();

                    if (CheckItemToComplete(wire.m_first.GetComponent<Game31_Item>()))
                    {
                        wire.m_first.GetComponent<Game31_Item>().OnLed();
                    }

                    if (CheckItemToComplete(wire.m_second.GetComponent<Game31_Item>()))
                    {
                        wire.m_second.GetComponent<Game31_Item>().OnLed();
                    }
                }

                this.gameObject.GetComponent<Sprite>().color = Color.white;
            }
        }        
    }
}

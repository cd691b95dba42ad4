/*
 * Holds an item's LED sprite and its attached wires; the LED methods set opacity to 1 or 0, doing
 * nothing without an LED.
 */
using System.Collections.Generic;
using UnityEngine;

public class Game31_Item : MonoBehaviourEx
{
    public Sprite led;
    public List<Game31_VertexCollision> wires = new List<Game31_VertexCollision>();

    public void OnLed()
    {
        if (led == null) return;        
        led.opacity = 1f;
    }
    public void OffLed()
    {
        if (led == null) return;        
        led.opacity = 0;
    }
}

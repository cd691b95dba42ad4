/*
 * A sprite holding a running light's grid position and its origin.
 */
using UnityEngine;

public class mg11runing_light : Sprite
{
    public int cameFrom;
    public Point currenPos;
    public bool onLamp;
    public bool cameFromCap;
}

/*
 * Each method sets one axis of a transform's local position. Vector3 is a struct, so the position
 * is copied, changed and assigned back.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void SetLocalY(this Transform transform, float y)
    {
        Vector3 pos = transform.localPosition;
        pos.y = y;
        transform.localPosition = pos;
    }

    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 pos = transform.localPosition;
        pos.z = z;
        transform.localPosition = pos;
    }
}

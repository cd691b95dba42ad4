/*
 * Compares floats or vectors within a tolerance, counting a difference equal to the tolerance as
 * the same.
 */
using UnityEngine;

public static class MathHelper
{
    public static bool IsSame(float a, float b, float epsilon)
    {
        return Mathf.Abs(a - b) <= epsilon;
    }

    public static bool IsSame(Vector3 a, Vector3 b, float epsilon)
    {
        return Vector3.Distance(a, b) <= epsilon;
    }
}

/*
 * Evaluates a cubic Bezier curve and samples it at evenly spaced parameters.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BezierSpline
{
    public static Vector3 Point(Vector3 start, Vector3 control1, Vector3 control2, Vector3 end, float t)
    {
        float u = 1f - t;
        return start * (u * u * u) + control1 * (3f * u * u * t) + control2 * (3f * u * t * t) + end * (t * t * t);
    }

    public static List<Vector3> MakeSimpleSpline(Vector3 start, Vector3 startControl, Vector3 end, Vector3 endControl, int count)
    {
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i < count; i++)
        {
            // With count 3 the parameters are 0, 0.5 and 1, so the list begins at start and ends
            // at end.
            points.Add(Point(start, startControl, endControl, end, i / (count - 1f)));
        }
        return points;
    }
}

/*
 * Small geometry helpers for minigames: a distance test, a point a set distance from one point
 * toward another, and a physics raycast check.
 */
using UnityEngine;

namespace MG_Tools
{
    public static class MG_Tool_Functions
    {
        public static bool IsNear(Vector2 a, Vector2 b, float distance)
        {
            return (a - b).magnitude <= distance;
        }

        public static Vector3 CalculateContainedPoint(Vector3 from, Vector3 to, float distance)
        {
            return from + (to - from).normalized * distance;
        }

        public static bool MeshCast(GameObject target, Vector3 screenPos)
        {
            // Casts along +z from z -10000 at the given x and y, and reports whether any hit
            // collider's GameObject is target.
            var ray = new Ray(new Vector3(screenPos.x, screenPos.y, -10000f), Vector3.forward);
            foreach (RaycastHit hit in Physics.RaycastAll(ray))
            {
                if (hit.collider.gameObject == target)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

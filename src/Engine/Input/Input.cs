/*
 * Static wrapper that forwards keyboard, mouse and touch queries to Unity's Input and shadows that
 * name for code in the global namespace. It adds two touch helpers: one checks that exactly the
 * given number of touches all share a phase, and the other measures pinch zoom between two
 * touches.
 */
using UnityEngine;

public static class Input
{
    public static Vector3 mousePosition
    {
        get { return UnityEngine.Input.mousePosition; }
    }

    public static bool GetKey(KeyCode key)
    {
        return UnityEngine.Input.GetKey(key);
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return UnityEngine.Input.GetKeyDown(key);
    }

    public static bool GetKeyUp(KeyCode key)
    {
        return UnityEngine.Input.GetKeyUp(key);
    }

    public static bool GetMouseButton(int button)
    {
        return UnityEngine.Input.GetMouseButton(button);
    }

    public static bool GetMouseButtonDown(int button)
    {
        return UnityEngine.Input.GetMouseButtonDown(button);
    }

    public static bool GetMouseButtonUp(int button)
    {
        return UnityEngine.Input.GetMouseButtonUp(button);
    }

    public static bool MultiTap(int count, TouchPhase phase)
    {
        if (UnityEngine.Input.touchCount != count)
            return false;
        foreach (Touch touch in UnityEngine.Input.touches)
        {
            if (touch.phase != phase)
                return false;
        }
        return true;
    }

    public static bool ZoomGestur(out float factor)
    {
        float delta;
        return ZoomGestur(out factor, out delta);
    }

    public static bool ZoomGestur(out float factor, out float delta)
    {
        factor = 1f;
        delta = 0f;
        if (UnityEngine.Input.touchCount != 2)
            return false;
        Touch t0 = UnityEngine.Input.touches[0];
        Touch t1 = UnityEngine.Input.touches[1];
        // Goes on if at least one of the two touches moved.
        if (t0.phase != TouchPhase.Moved && t1.phase != TouchPhase.Moved)
            return false;
        // Compares finger distance before and after this frame's movement: 100 apart growing to
        // 120 gives delta 20 and factor 1.2.
        float previous = Vector2.Distance(t0.position - t0.deltaPosition, t1.position - t1.deltaPosition);
        float current = Vector2.Distance(t0.position, t1.position);
        delta = current - previous;
        factor = current / previous;
        return true;
    }
}

/*
 * Tweens one property of a game object from a start to an end value over time, one component per
 * running tween. The shared base counts elapsed time, waits out the delay, turns the rest into a
 * progress fraction and hands it to each subclass's Apply, which interpolates its captured start
 * and end values. Non-cycled tweens remove themselves on completion and then raise onFinish;
 * cycled ones wrap the fraction and keep running. Each Change method captures its start value at
 * call time and returns the component for chaining.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Changer : MonoBehaviourEx
{
    public Action onFinish;
    float m_delay;
    float m_duration;
    float m_time;
    bool m_cycled;

    protected void Begin(float delay, float duration, ChangeType type)
    {
        m_delay = delay;
        m_duration = duration;
        m_time = 0f;
        m_cycled = type == ChangeType.StartToEndCycled;
    }

    public override void DoUpdate(float timeDelta)
    {
        m_time += timeDelta;
        if (m_time < m_delay)
        {
            return;
        }
        // After a delay of 1 and duration 2, an elapsed time of 2 gives t = 0.5; a zero duration
        // jumps straight to t = 1.
        float t = m_duration > 0f ? (m_time - m_delay) / m_duration : 1f;
        if (m_cycled)
        {
            // Keeps only the fractional part, so t = 1.25 applies 0.25; a cycled tween never ends
            // or raises onFinish.
            Apply(t - Mathf.Floor(t));
            return;
        }
        Apply(Mathf.Min(t, 1f));
        if (t >= 1f)
        {
            // Unity defers the removal to the end of the frame, so the callback still runs on a
            // live component.
            Destroy(this);
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    protected abstract void Apply(float t);
}

public class PositionChanger : Changer
{
    List<Vector3> m_points;

    public PositionChanger Change(Vector3 end, float delay, float duration, ChangeType type)
    {
        // Starts from the current world position, making a two-point path.
        return Change(new List<Vector3> { transform.position, end }, delay, duration, type);
    }

    public PositionChanger Change(List<Vector3> points, float delay, float duration, ChangeType type)
    {
        m_points = points;
        Begin(delay, duration, type);
        return this;
    }

    protected override void Apply(float t)
    {
        float index = t * (m_points.Count - 1);
        // With three points and t = 0.75 the index is 1.5, so it blends points 1 and 2 halfway; at
        // t = 1 the clamp keeps i on the last segment with fraction 1. Needs at least two points.
        int i = Mathf.Min((int)index, m_points.Count - 2);
        transform.position = Vector3.Lerp(m_points[i], m_points[i + 1], index - i);
    }
}

public class LocalPositionChanger : Changer
{
    public static class ChangeType
    {
        /// <summary>
        /// The nested class hides the global ChangeType enum inside this class, so the enum is
        /// named through global:: here.
        /// </summary>
        public const global::ChangeType StartToEnd = global::ChangeType.StartToEnd;
    }

    Vector3 m_begin;
    Vector3 m_end;

    public LocalPositionChanger Change(Vector3 end, float delay, float duration, global::ChangeType type = global::ChangeType.StartToEnd)
    {
        m_begin = transform.localPosition;
        m_end = end;
        Begin(delay, duration, type);
        return this;
    }

    protected override void Apply(float t)
    {
        transform.localPosition = Vector3.Lerp(m_begin, m_end, t);
    }
}

public class ScaleChanger : Changer
{
    Vector3 m_begin;
    Vector3 m_end;

    public ScaleChanger Change(Vector3 end, float delay, float duration, ChangeType type)
    {
        return Change(transform.localScale, end, delay, duration, type);
    }

    public ScaleChanger Change(Vector3 begin, Vector3 end, float delay, float duration, ChangeType type)
    {
        m_begin = begin;
        m_end = end;
        Begin(delay, duration, type);
        return this;
    }

    protected override void Apply(float t)
    {
        transform.localScale = Vector3.Lerp(m_begin, m_end, t);
    }
}

public class OpacityChanger : Changer
{
    float m_begin;
    float m_end;

    public static float GetOpacity(Component target)
    {
        GameElement element = target.GetComponent<GameElement>();
        if (element != null)
        {
            return element.opacity;
        }
        // Without a GameElement the renderer material's alpha is used, and with neither the
        // opacity reads as 1.
        return target.renderer != null ? target.renderer.material.color.a : 1f;
    }

    public static void SetOpacity(Component target, float opacity)
    {
        GameElement element = target.GetComponent<GameElement>();
        if (element != null)
        {
            element.opacity = opacity;
        }
        else if (target.renderer != null)
        {
            Color color = target.renderer.material.color;
            color.a = opacity;
            target.renderer.material.color = color;
        }
    }

    public OpacityChanger Change(float end, float delay, float duration, ChangeType type)
    {
        return Change(GetOpacity(this), end, delay, duration, type);
    }

    public OpacityChanger Change(float begin, float end, float delay, float duration, ChangeType type)
    {
        m_begin = begin;
        m_end = end;
        Begin(delay, duration, type);
        return this;
    }

    protected override void Apply(float t)
    {
        SetOpacity(this, Mathf.Lerp(m_begin, m_end, t));
    }
}

public class ColorChanger : Changer
{
    Color m_begin;
    Color m_end;

    public ColorChanger Change(Color end, float delay, float duration, ChangeType type)
    {
        return Change(renderer.material.color, end, delay, duration, type);
    }

    public ColorChanger Change(Color begin, Color end, float delay, float duration, ChangeType type)
    {
        m_begin = begin;
        m_end = end;
        Begin(delay, duration, type);
        return this;
    }

    protected override void Apply(float t)
    {
        renderer.material.color = Color.Lerp(m_begin, m_end, t);
    }
}

public class ShininessChanger : Changer
{
    public const string PROPERTY = "_Shininess";
    float m_begin;
    float m_end;

    public ShininessChanger Change(float end, float delay, float duration, ChangeType type)
    {
        m_begin = renderer.material.GetFloat(PROPERTY);
        m_end = end;
        Begin(delay, duration, type);
        return this;
    }

    protected override void Apply(float t)
    {
        renderer.material.SetFloat(PROPERTY, Mathf.Lerp(m_begin, m_end, t));
    }
}

public class LocalRotationChanger : Changer
{
    Vector3 m_begin;
    float m_end;

    public LocalRotationChanger Change(float angle, float delay, float duration, ChangeType type)
    {
        m_begin = transform.localEulerAngles;
        m_end = angle;
        Begin(delay, duration, type);
        return this;
    }

    protected override void Apply(float t)
    {
        // Signed shortest turn in [-180, 180): from 350 to 10 it gives Repeat(-160, 360) - 180 =
        // 20, so z goes from 350 to 370, the same as 10.
        float turn = Mathf.Repeat(m_end - m_begin.z + 180f, 360f) - 180f;
        transform.localEulerAngles = new Vector3(m_begin.x, m_begin.y, m_begin.z + turn * t);
    }
}

public class RotationChanger3D : Changer
{
    float m_angle;
    Vector3 m_axis;
    TransformSpace m_space;
    Quaternion m_begin;

    public RotationChanger3D Change(float angle, Vector3 axis, float delay, float duration, TransformSpace space, ChangeType type = ChangeType.StartToEnd)
    {
        m_angle = angle;
        m_axis = axis;
        m_space = space;
        // World space works on the world rotation; every other space works on the local rotation.
        m_begin = space == TransformSpace.World ? transform.rotation : transform.localRotation;
        Begin(delay, duration, type);
        return this;
    }

    protected override void Apply(float t)
    {
        Quaternion turn = Quaternion.AngleAxis(m_angle * t, m_axis);
        if (m_space == TransformSpace.World)
        {
            // Multiplying the turn on the left turns around an axis given in world coordinates.
            transform.rotation = turn * m_begin;
        }
        else
        {
            // Local space multiplies on the right, using the object's own axes; any other space
            // multiplies on the left, so the axis is in the parent's frame.
            transform.localRotation = m_space == TransformSpace.Local ? m_begin * turn : turn * m_begin;
        }
    }
}

public static class GameObjectExtensions
{
    public static T ReplaceComponent<T>(this GameObject gameObject) where T : Component
    {
        foreach (T old in gameObject.GetComponents<T>())
        {
            // Removes existing components at once rather than at frame end, so none remain beside
            // the one added next.
            Object.DestroyImmediate(old);
        }
        return gameObject.AddComponent<T>();
    }
}

/*
 * Keeps key frames per animated property in time-sorted lists and turns a time value into
 * position, rotation, scale and opacity by linear interpolation between the surrounding keys.
 * SetKey fills the lists, Sample applies one time to every keyed property, and DoUpdate advances
 * the standalone clock and samples it each frame.
 */
using System.Collections.Generic;
using UnityEngine;

// Key-frame animation of a sprite. Inside a composition the sequence samples it at the composition's time;
// elsewhere it runs on its own clock once played.
public class Animator : MonoBehaviourEx
{
    public enum Trace
    {
        Position,
        Rotation,
        Scale,
        Opacity
    }

    /// <summary>
    /// Starts paused, so nothing runs standalone until Play; a sequence also skips sampling a child
    /// whose flag is set.
    /// </summary>
    public bool m_paused = true;
    public bool m_lifeTimeDefined;
    public bool destroyOnEnd;
    float m_lifeStart;
    float m_lifeEnd;
    float m_time;
    readonly Dictionary<Trace, SortedList<float, Vector2>> m_keys = new Dictionary<Trace, SortedList<float, Vector2>>();

    public void SetLifeTime(float start, float end)
    {
        m_lifeStart = start;
        m_lifeEnd = end;
        m_lifeTimeDefined = true;
    }

    public void SetKey(Trace trace, float time, float value)
    {
        SetKey(trace, time, new Vector2(value, 0f));
    }

    public void SetKey(Trace trace, float time, Vector2 value)
    {
        if (!m_keys.ContainsKey(trace))
        {
            m_keys[trace] = new SortedList<float, Vector2>();
        }
        // A second key at the same time replaces the earlier value.
        m_keys[trace][time] = value;
    }

    public void Play()
    {
        m_time = 0f;
        m_paused = false;
    }

    public void MovePositionKeys(Vector2 offset)
    {
        SortedList<float, Vector2> keys;
        if (m_keys.TryGetValue(Trace.Position, out keys))
        {
            // Iterates over a copy because assigning through the indexer would invalidate an
            // enumerator over the list's own Keys.
            foreach (float time in new List<float>(keys.Keys))
            {
                keys[time] += offset;
            }
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        if (m_paused || GetComponent<CompositionElement>() != null)
        {
            return;
        }
        m_time += timeDelta;
        Sample(m_time);
        if (destroyOnEnd && m_time >= EndTime())
        {
            // Removes only this component; the sprite keeps its last sampled frame.
            Destroy(this);
        }
    }

    float EndTime()
    {
        float end = 0f;
        foreach (SortedList<float, Vector2> keys in m_keys.Values)
        {
            // SetKey never leaves a list empty, so the last key is that property's end.
            end = Mathf.Max(end, keys.Keys[keys.Count - 1]);
        }
        return end;
    }

    public void Sample(float time)
    {
        if (m_lifeTimeDefined)
        {
            GetComponent<GameElement>().visible = time >= m_lifeStart && time <= m_lifeEnd;
        }
        foreach (KeyValuePair<Trace, SortedList<float, Vector2>> trace in m_keys)
        {
            Vector2 value = Evaluate(trace.Value, time);
            Vector3 position = transform.localPosition;
            switch (trace.Key)
            {
                case Trace.Position:
                    transform.localPosition = new Vector3(value.x, value.y, position.z);
                    break;
                case Trace.Rotation:
                    transform.localEulerAngles = new Vector3(0f, 0f, value.x);
                    break;
                case Trace.Scale:
                    transform.localScale = new Vector3(value.x, value.y, transform.localScale.z);
                    break;
                case Trace.Opacity:
                    OpacityChanger.SetOpacity(this, value.x);
                    break;
            }
        }
    }

    static Vector2 Evaluate(SortedList<float, Vector2> keys, float time)
    {
        int next = 0;
        // Finds the first key at or after time: for keys at 0 and 2 and time 1 it stops at index
        // 1.
        while (next < keys.Count && keys.Keys[next] < time)
        {
            next++;
        }
        if (next == 0 || next == keys.Count)
        {
            return keys.Values[next == 0 ? 0 : keys.Count - 1];
        }
        float from = keys.Keys[next - 1];
        // Continuing, values (0,0) and (10,0) give fraction 0.5 and return (5,0); times outside
        // the keys hold the nearer end key.
        return Vector2.Lerp(keys.Values[next - 1], keys.Values[next], (time - from) / (keys.Keys[next] - from));
    }
}

/*
 * Drives a tree of key-framed sprites from one clock: each frame it moves its time forward or
 * backward, wraps or clamps it at the ends, and samples its own Animator and its children's
 * Animators at that time. A nested sequence is positioned by its parent's time while its own
 * children follow its own clock.
 */
using System;
using UnityEngine;

// An animation made of composition elements, each key-framed by its Animator over the sequence's time.
// Playing means that the sequence's own Animator is not paused.
public class CompositionSequence : CompositionElement
{
    [SerializeField]
    float m_duration;
    public bool m_cyclic;
    public bool manualUpdate;
    public Action<CompositionSequence> onFinish;
    float m_time;
    float m_delay;
    bool m_backwards;

    public float duration
    {
        get { return m_duration; }
        set { m_duration = value; }
    }

    public bool cyclic
    {
        get { return m_cyclic; }
        set { m_cyclic = value; }
    }

    public float currentTime
    {
        get { return m_time; }
    }

    public static CompositionSequence Create()
    {
        return new GameObject("composition").AddComponent<CompositionSequence>();
    }

    public void Play()
    {
        PlayFrom(0f);
    }

    public void PlayFrom(float time)
    {
        m_backwards = false;
        m_delay = 0f;
        Run(time);
    }

    public void PlayAt(float delay)
    {
        PlayFrom(0f);
        m_delay = delay;
    }

    public void PlayBackwards()
    {
        m_backwards = true;
        m_delay = 0f;
        Run(m_time);
    }

    public void ShowAndPlay()
    {
        Show();
        Play();
    }

    public void Stop()
    {
        animator.m_paused = true;
    }

    public void StopAndHide()
    {
        Stop();
        Hide();
    }

    public void Rewind(bool toEnd = false)
    {
        Rewind(toEnd ? m_duration : 0f);
    }

    public void Rewind(float time)
    {
        // Shows the frame at the given time without starting playback.
        Stop();
        m_time = time;
        Apply();
    }

    public void CorrectChildPosForHotSpot()
    {
        foreach (CompositionElement element in GetObjects<CompositionElement>())
        {
            // Shifts both the current position and every position key of each direct child by the
            // hot spot, so later sampling keeps the shift.
            element.transform.localPosition -= (Vector3)hotSpot;
            element.animator.MovePositionKeys(-hotSpot);
        }
    }

    void Run(float time)
    {
        m_time = time;
        animator.m_paused = false;
        Apply();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (manualUpdate || animator.m_paused)
        {
            return;
        }
        if (m_delay > 0f)
        {
            // PlayAt first shows frame 0, then waits here; the part of the delay that goes below
            // zero is not carried into time.
            m_delay -= timeDelta;
            return;
        }
        m_time += m_backwards ? -timeDelta : timeDelta;
        bool ended = m_backwards ? m_time <= 0f : m_time >= m_duration;
        if (ended && m_cyclic && m_duration > 0f)
        {
            // With duration 2, time 2.2 wraps to 0.2, and playing backwards -0.1 wraps to 1.9.
            m_time = Mathf.Repeat(m_time, m_duration);
            ended = false;
        }
        if (ended)
        {
            // A cyclic sequence with zero duration also ends here, clamped to the boundary it
            // crossed.
            m_time = m_backwards ? 0f : m_duration;
            Stop();
        }
        Apply();
        if (ended && onFinish != null)
        {
            onFinish(this);
        }
    }

    void Apply()
    {
        // Only a top-level sequence samples its own Animator; a parent sequence samples a nested
        // one as one of its children.
        if (transform.parent == null || transform.parent.GetComponent<CompositionSequence>() == null)
        {
            animator.Sample(m_time);
        }
        if (!visible)
        {
            return;
        }
        foreach (CompositionElement element in GetObjects<CompositionElement>())
        {
            // Children with a paused Animator keep their current state.
            if (!element.animator.m_paused)
            {
                element.animator.Sample(m_time);
            }
        }
    }
}

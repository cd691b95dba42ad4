/*
 * Keeps separate zoom-in and zoom-out lock flags, and animates its own scale back to one, raising
 * scaleDidChange when that finishes.
 */
using System;
using UnityEngine;

public class ZoomedScreen : MonoBehaviourEx
{
    bool m_lockZoomIn;
    bool m_lockZoomOut;

    public event Action<Vector2> scaleDidChange;

    public bool IsLock
    {
        // True only when both directions are locked.
        get { return m_lockZoomIn && m_lockZoomOut; }
    }

    public void Lock()
    {
        m_lockZoomIn = m_lockZoomOut = true;
    }

    public void Unlock()
    {
        m_lockZoomIn = m_lockZoomOut = false;
    }

    public void LockZoomIn()
    {
        m_lockZoomIn = true;
    }

    public void LockZoomOut()
    {
        m_lockZoomOut = true;
    }

    public void UnlockZoomIn()
    {
        m_lockZoomIn = false;
    }

    public void UnlockZoomOut()
    {
        m_lockZoomOut = false;
    }

    public float ZoomToMinScale(float speed)
    {
        // The duration is the x scale's distance above 1 divided by speed: scale 3 at speed 4
        // gives 0.5 seconds, which is returned so callers can wait.
        float time = (transform.localScale.x - 1f) / speed;
        gameObject.AddComponent<ScaleChanger>().Change(Vector3.one, 0f, time, ChangeType.StartToEnd).onFinish = () =>
        {
            if (scaleDidChange != null)
            {
                scaleDidChange(Vector2.one);
            }
        };
        return time;
    }
}

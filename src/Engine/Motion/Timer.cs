/*
 * Counts down a set time and calls back, once or repeatedly.
 */
using System;

public class Timer : MonoBehaviourEx
{
    public float timeToFire;
    float m_interval;
    bool m_repeat;
    Action<Timer> m_onFire;

    public void Init(float time, Action<Timer> onFire, bool repeat = false)
    {
        timeToFire = m_interval = time;
        m_onFire = onFire;
        m_repeat = repeat;
    }

    public override void DoUpdate(float timeDelta)
    {
        timeToFire -= timeDelta;
        if (timeToFire > 0f)
        {
            return;
        }
        if (m_repeat)
        {
            // Overshoot is dropped: interval 1 with frames of 0.6 fires at -0.2 and restarts from
            // 1.
            timeToFire = m_interval;
        }
        else
        {
            Destroy(this);
        }
        // The callback runs after rescheduling or removal.
        if (m_onFire != null)
        {
            m_onFire(this);
        }
    }
}

/*
 * Time-based actions on a MonoBehaviourEx target. Each action is started on its target and then
 * stepped with elapsed time, which becomes a progress value t from 0 to 1 passed to Update. Step
 * returns elapsed minus duration: a negative result means the action is still running, and a
 * non-negative one is leftover time that containers hand to the next action. Sequence and Spawn
 * combine actions in order or side by side, EaseOut reshapes t, and the container types clone
 * their children when cloned.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Actions
{
    public abstract class SingleAction
    {
        protected MonoBehaviourEx m_target;
        /// <summary>
        /// Internal so that EaseOut can copy the duration of the action it wraps; a duration of
        /// zero ends the action on its first step.
        /// </summary>
        internal float m_duration;
        float m_elapsed;

        public virtual void Start(MonoBehaviourEx target)
        {
            m_target = target;
            m_elapsed = 0f;
        }

        // Returns the time left over once the action has ended, a negative value while it runs.
        public virtual float Step(float timeDelta)
        {
            m_elapsed += timeDelta;
            // A zero or negative duration gives t = 1 at once. With duration 2, a first step of
            // 0.5 s gives t 0.25 and Step returns -1.5.
            Update(m_duration > 0f ? Mathf.Min(m_elapsed / m_duration, 1f) : 1f);
            return m_elapsed - m_duration;
        }

        public virtual void Update(float t)
        {
        }

        /// <summary>
        /// Shallow copy, so fields referring to other actions are shared unless an override copies
        /// them.
        /// </summary>
        public virtual SingleAction Clone()
        {
            return (SingleAction)MemberwiseClone();
        }
    }

    public class Sequence : SingleAction
    {
        SingleAction[] m_actions;
        int m_index;

        public static Sequence Create(params SingleAction[] actions)
        {
            return new Sequence { m_actions = actions };
        }

        public override void Start(MonoBehaviourEx target)
        {
            base.Start(target);
            m_index = 0;
            // Only the first child starts here, and each later one starts when its predecessor
            // ends, so it reads the target's state at that moment.
            m_actions[0].Start(target);
        }

        public override float Step(float timeDelta)
        {
            while (m_index < m_actions.Length)
            {
                // Feeds each finished child's leftover time into the next child, so one large step
                // can run through several of them. With children of 1 s and 2 s, a 1.5 s step ends
                // the first, advances the second by 0.5 s and returns -1.5.
                timeDelta = m_actions[m_index].Step(timeDelta);
                if (timeDelta < 0f)
                {
                    return timeDelta;
                }
                if (++m_index < m_actions.Length)
                {
                    m_actions[m_index].Start(m_target);
                }
            }
            return timeDelta;
        }

        public override SingleAction Clone()
        {
            Sequence clone = (Sequence)base.Clone();
            clone.m_actions = Array.ConvertAll(m_actions, a => a.Clone());
            return clone;
        }
    }

    public class Spawn : SingleAction
    {
        SingleAction[] m_actions;
        bool[] m_done;

        public static Spawn Create(params SingleAction[] actions)
        {
            return new Spawn { m_actions = actions };
        }

        public override void Start(MonoBehaviourEx target)
        {
            base.Start(target);
            m_done = new bool[m_actions.Length];
            foreach (SingleAction action in m_actions)
            {
                action.Start(target);
            }
        }

        public override float Step(float timeDelta)
        {
            float left = timeDelta;
            bool running = false;
            for (int i = 0; i < m_actions.Length; i++)
            {
                if (!m_done[i])
                {
                    // Each unfinished child gets the full timeDelta because the children run side
                    // by side.
                    float rest = m_actions[i].Step(timeDelta);
                    m_done[i] = rest >= 0f;
                    running |= !m_done[i];
                    left = Mathf.Min(left, rest);
                }
            }
            // While any child still runs, the result is -1. Once all have ended, it is the
            // smallest leftover among the children stepped in this call, capped at timeDelta, so
            // children left with 0.3 and 0.1 give 0.1.
            return running ? -1f : left;
        }

        public override SingleAction Clone()
        {
            Spawn clone = (Spawn)base.Clone();
            clone.m_actions = Array.ConvertAll(m_actions, a => a.Clone());
            return clone;
        }
    }

    public class CallFunc : SingleAction
    {
        /// <summary>
        /// global:: names a delegate type Action from the global namespace, so this is not
        /// System.Action.
        /// </summary>
        global::Action m_func;

        public static CallFunc Create(global::Action func)
        {
            return new CallFunc { m_func = func };
        }

        public override void Update(float t)
        {
            // Called on every step; at the default zero duration, a non-negative step ends the
            // action at once, so the function runs once.
            m_func();
        }
    }

    public class Nop : SingleAction
    {
        public static Nop Create(float duration)
        {
            return new Nop { m_duration = duration };
        }
    }

    public class FadeIn : SingleAction
    {
        public static FadeIn Create(float duration)
        {
            return new FadeIn { m_duration = duration };
        }

        public override void Update(float t)
        {
            // Opacity goes from 0 to 1 whatever the starting opacity is, unlike FadeOut.
            OpacityChanger.SetOpacity(m_target, t);
        }
    }

    public class FadeOut : SingleAction
    {
        float m_from;

        public static FadeOut Create(float duration)
        {
            return new FadeOut { m_duration = duration };
        }

        public override void Start(MonoBehaviourEx target)
        {
            base.Start(target);
            // Reads the opacity at start so the fade scales down from it; starting at 0.8, the
            // halfway point gives 0.4.
            m_from = OpacityChanger.GetOpacity(target);
        }

        public override void Update(float t)
        {
            OpacityChanger.SetOpacity(m_target, m_from * (1f - t));
        }
    }

    public abstract class VectorAction : SingleAction
    {
        /// <summary>
        /// Holds the target value, or an offset added to the start value when m_relative is set.
        /// </summary>
        protected Vector3 m_to;
        protected bool m_relative;
        Vector3 m_from;

        protected abstract Vector3 value { get; set; }

        public override void Start(MonoBehaviourEx target)
        {
            base.Start(target);
            // Captures the start value when the action starts, not when it is created, so a cloned
            // or sequenced action moves from wherever the target is then.
            m_from = value;
        }

        public override void Update(float t)
        {
            // As an example, a relative action with start (10,0,0) and m_to (5,0,0) gives
            // (12.5,0,0) at t 0.5.
            value = Vector3.Lerp(m_from, m_relative ? m_from + m_to : m_to, t);
        }
    }

    public class MoveTo : VectorAction
    {
        public static MoveTo Create(float duration, Vector3 position)
        {
            return new MoveTo { m_duration = duration, m_to = position };
        }

        protected override Vector3 value
        {
            get { return m_target.transform.position; }
            set { m_target.transform.position = value; }
        }
    }

    public class MoveBy : MoveTo
    {
        public static new MoveBy Create(float duration, Vector3 delta)
        {
            return new MoveBy { m_duration = duration, m_to = delta, m_relative = true };
        }
    }

    public class LocalMoveTo : VectorAction
    {
        public static LocalMoveTo Create(float duration, Vector3 position)
        {
            return new LocalMoveTo { m_duration = duration, m_to = position };
        }

        protected override Vector3 value
        {
            get { return m_target.transform.localPosition; }
            set { m_target.transform.localPosition = value; }
        }
    }

    public class RotateBy : VectorAction
    {
        public static RotateBy Create(float duration, float angle)
        {
            // Rotates relative to the z of the local Euler angles, so rotating by 90 from 30 lerps
            // to 120.
            return new RotateBy { m_duration = duration, m_to = new Vector3(0f, 0f, angle), m_relative = true };
        }

        protected override Vector3 value
        {
            get { return m_target.transform.localEulerAngles; }
            set { m_target.transform.localEulerAngles = value; }
        }
    }

    public class ScaleTo : VectorAction
    {
        public static ScaleTo Create(float duration, float scale)
        {
            return Create(duration, new Vector3(scale, scale, 1f));
        }

        public static ScaleTo Create(float duration, Vector3 scale)
        {
            return new ScaleTo { m_duration = duration, m_to = scale };
        }

        protected override Vector3 value
        {
            get { return m_target.transform.localScale; }
            set { m_target.transform.localScale = value; }
        }
    }

    public class BezierBy : SingleAction
    {
        BezierConfig m_config;
        Vector3 m_from;

        public static BezierBy Create(float duration, BezierConfig config)
        {
            return new BezierBy { m_duration = duration, m_config = config };
        }

        public override void Start(MonoBehaviourEx target)
        {
            base.Start(target);
            m_from = target.transform.localPosition;
        }

        public override void Update(float t)
        {
            // Passes zero as the first curve point and adds the result to the start position, so
            // the config's points act as offsets from where the target was.
            m_target.transform.localPosition = m_from + BezierSpline.Point(Vector3.zero, m_config.controlPoint1, m_config.controlPoint2, m_config.endPosition, t);
        }
    }

    public class IlluminateTo : SingleAction
    {
        float m_to;
        float m_from;

        public static IlluminateTo Create(float duration, float illumination)
        {
            return new IlluminateTo { m_duration = duration, m_to = illumination };
        }

        public override void Start(MonoBehaviourEx target)
        {
            base.Start(target);
            m_from = target.renderer.material.GetFloat(ShininessChanger.PROPERTY);
        }

        public override void Update(float t)
        {
            m_target.renderer.material.SetFloat(ShininessChanger.PROPERTY, Mathf.Lerp(m_from, m_to, t));
        }
    }

    public class FloatAction : SingleAction
    {
        string m_property;
        object m_object;
        float m_from;
        float m_to;

        public static FloatAction Create(string property, object target, float duration, float from, float to)
        {
            return new FloatAction { m_property = property, m_object = target, m_duration = duration, m_from = from, m_to = to };
        }

        public override void Update(float t)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // The member is looked up by name on every step: a property first, then a field, with
            // non-public instance members included.
            object value = Mathf.Lerp(m_from, m_to, t);
            PropertyInfo property = m_object.GetType().GetProperty(m_property, flags);
            if (property != null)
            {
                property.SetValue(m_object, value, null);
            }
            else
            {
                m_object.GetType().GetField(m_property, flags).SetValue(m_object, value);
            }
        }
    }

    public class EaseOut : SingleAction
    {
        SingleAction m_inner;
        float m_rate;

        public static EaseOut Create(SingleAction action, float rate)
        {
            // Copies the inner action's duration at creation, so the wrapper's length matches the
            // inner action's.
            return new EaseOut { m_inner = action, m_rate = rate, m_duration = action.m_duration };
        }

        public override void Start(MonoBehaviourEx target)
        {
            base.Start(target);
            m_inner.Start(target);
        }

        public override void Update(float t)
        {
            // Raises t to the power 1/rate, so with rate 2 a t of 0.25 becomes 0.5 and progress
            // runs ahead early and slows near the end. Only Update is forwarded, so the inner
            // action's own Step is never called.
            m_inner.Update(Mathf.Pow(t, 1f / m_rate));
        }

        public override SingleAction Clone()
        {
            EaseOut clone = (EaseOut)base.Clone();
            clone.m_inner = m_inner.Clone();
            return clone;
        }
    }
}

// Stand-in for Unity: the host side, the part the Unity player does (world reset, frame loop, input feeding, what is on screen).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation
        {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_time, m_repeat;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        static readonly List<MonoBehaviour> s_unstarted = new List<MonoBehaviour>();
        internal static Component s_caller;

        public static bool quitRequested;

        public static IEnumerable<GameObject> AllObjects { get { return s_objects.Where(o => !o.m_destroyed).ToList(); } }

        public static void Reset(string dataPath)
        {
            foreach (GameObject go in s_objects.Where(o => o.transform.parent == null).ToArray())
            {
                go.DestroyNow();
            }
            s_objects.Clear();
            s_destroyQueue.Clear();
            s_invokes.Clear();
            s_coroutines.Clear();
            s_unstarted.Clear();
            quitRequested = false;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Physics.Reset();
            PlaceholderScene.Reset();
            Application.Reset(dataPath);
        }

        public static void Frame(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            RunStarts();
            MonoBehaviour[] behaviours = s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).OfType<MonoBehaviour>().Where(b => b.m_started).ToArray();
            // There is no cap on catch-up steps here, so a large dt runs many fixed steps, whereas
            // Unity limits a frame's fixed steps through Time.maximumDeltaTime.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                ForEach(behaviours, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            ForEach(behaviours, "Update");
            foreach (Invocation i in s_invokes.Where(i => i.m_time <= Time.time).ToArray())
            {
                if (i.m_repeat > 0f)
                {
                    i.m_time += i.m_repeat;
                }
                else
                {
                    s_invokes.Remove(i);
                }
                Call(i.m_owner, i.m_method, null);
            }
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (!c.m_done && c.m_stepFrame < Time.frameCount && c.m_owner.gameObject.activeInHierarchy && c.Ready)
                {
                    c.Step();
                }
            }
            ForEach(behaviours, "LateUpdate");
            ForEach(behaviours, "OnRenderObject");
            // OnGUI runs once per frame here, whereas Unity calls it for each GUI event, at least
            // once for layout and once for repaint.
            ForEach(behaviours, "OnGUI");
            foreach (KeyValuePair<Object, float> d in s_destroyQueue.Where(d => d.Value <= Time.time).ToArray())
            {
                s_destroyQueue.Remove(d);
                d.Key.DestroyNow();
            }
            PlaceholderScene.LoadPending();
            Input.EndFrame();
        }

        public static void MouseMove(Vector2 screenPos) { Input.s_mousePosition = screenPos; }

        public static void MouseDown(int button)
        {
            Input.s_buttons[button] = true;
            Input.s_buttonsDown[button] = true;
        }

        public static void MouseUp(int button)
        {
            Input.s_buttons[button] = false;
            Input.s_buttonsUp[button] = true;
        }

        public static void KeyDown(KeyCode key)
        {
            Input.s_keys.Add(key);
            Input.s_keysDown.Add(key);
            if (key == KeyCode.Return || key == KeyCode.Backspace)
            {
                Input.inputString += key == KeyCode.Backspace ? "\b" : "\n";
            }
        }

        public static void KeyUp(KeyCode key)
        {
            Input.s_keys.Remove(key);
            Input.s_keysUp.Add(key);
        }

        public static void TypeText(string text) { Input.inputString += text; }

        // The player's window losing or regaining the focus.
        public static void Focus(bool focus) { SendToAll("OnApplicationFocus", focus); }

        // The player quitting (Application.Quit, or its window closed): every live behaviour hears it first and may
        // cancel it (Application.CancelQuit).
        public static void Quit()
        {
            quitRequested = true;
            SendToAll("OnApplicationQuit", null);
        }

        static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour b in s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).OfType<MonoBehaviour>().ToArray())
            {
                Call(b, message, arg);
            }
        }

        public static bool IsShown(GameObject go)
        {
            Renderer r = go.renderer;
            return go.activeInHierarchy && (r == null || r.enabled && (r.sharedMaterial == null || r.sharedMaterial.color.a > 0f));
        }

        // Where a player points at the object: the centre of the part of its collider's box that lies on the screen (the
        // box's centre when none of it does).
        public static Vector2 ScreenPointOf(GameObject go)
        {
            Collider c = go.collider;
            if (c == null)
            {
                return go.transform.position;
            }
            Bounds b = c.bounds;
            Vector2 lo = new Vector2(Mathf.Max(b.min.x, 0f), Mathf.Max(b.min.y, 0f));
            Vector2 hi = new Vector2(Mathf.Min(b.max.x, Screen.width), Mathf.Min(b.max.y, Screen.height));
            return lo.x <= hi.x && lo.y <= hi.y ? (lo + hi) * 0.5f : (Vector2)b.center;
        }

        static void RunStarts()
        {
            MonoBehaviour[] ready;
            while ((ready = s_unstarted.Where(b => b.m_destroyed || b.enabled && b.gameObject.activeInHierarchy).ToArray()).Length > 0)
            {
                s_unstarted.RemoveAll(ready.Contains);
                foreach (MonoBehaviour b in ready.Where(b => !b.m_destroyed))
                {
                    b.m_started = true;
                    Call(b, "Start", null);
                }
            }
        }

        static void ForEach(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, message, null);
                }
            }
        }

        internal static void Awaken(Component c)
        {
            c.m_awoken = true;
            if (c is MonoBehaviour)
            {
                s_unstarted.Add((MonoBehaviour)c);
            }
            Call(c, "Awake", null);
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !c.m_destroyed && c.gameObject.activeInHierarchy)
            {
                Call(c, "OnEnable", null);
            }
        }

        internal static void ChangeActive(GameObject go, Action change)
        {
            GameObject[] nodes = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
            bool[] before = nodes.Select(n => n.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i].activeInHierarchy != before[i])
                {
                    Enable(nodes[i], !before[i]);
                }
            }
        }

        internal static void Enable(GameObject go, bool enable)
        {
            if (!enable)
            {
                s_coroutines.RemoveAll(c => c.m_owner.gameObject == go);
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (enable && !c.m_awoken)
                {
                    Awaken(c);
                }
                else if (c.m_awoken && c is Behaviour && ((Behaviour)c).enabled)
                {
                    Call(c, enable ? "OnEnable" : "OnDisable", null);
                }
            }
        }

        internal static void Call(Component target, string name, object arg)
        {
            if (!(target is MonoBehaviour))
            {
                return;
            }
            MethodInfo m = (arg != null ? Method(target.GetType(), name, 1) : null) ?? Method(target.GetType(), name, 0);
            if (m == null)
            {
                return;
            }
            Component caller = s_caller;
            s_caller = target;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            finally
            {
                s_caller = caller;
            }
        }

        static MethodInfo Method(Type type, string name, int args)
        {
            var key = (type, name, args);
            MethodInfo found;
            if (!s_methods.TryGetValue(key, out found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.ContainsGenericParameters);
                }
                s_methods[key] = found;
            }
            return found;
        }
    }
}

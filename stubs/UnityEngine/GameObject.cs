// Stand-in for Unity: GameObject, Component, Behaviour and MonoBehaviour (components, activation, messages, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// GameObject keeps its components in a list whose first entry is its Transform, and it
    /// registers itself with Host unless it is an asset. Adding a component to an active object
    /// awakens it at once, and activation changes go through Host, so OnEnable and OnDisable follow
    /// the hierarchy. MonoBehaviour's Invoke and coroutines are queued on Host, which runs them in
    /// its frame loop. A coroutine waits only on WaitForSeconds, another coroutine or an
    /// AsyncOperation, and otherwise resumes on the next frame.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keep;
        internal bool m_blank;
        internal bool m_asset;
        internal PlaceholderScene m_scene;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_asset = asset;
            if (!asset)
            {
                Host.s_objects.Add(this);
            }
            AddComponent(typeof(Transform));
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }

        public bool activeInHierarchy { get { return !m_asset && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value) { Host.ChangeActive(this, () => m_activeSelf = value); }

        public void SetActiveRecursively(bool value) { Host.ChangeActive(this, () => SetSelfRecursively(value)); }

        void SetSelfRecursively(bool value)
        {
            m_activeSelf = value;
            foreach (Transform child in transform.m_children)
            {
                child.gameObject.SetSelfRecursively(value);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(TextMesh) && renderer == null)
            {
                AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            }
            if (type.IsInstanceOfType(renderer)) // one renderer per object: adding one after a TextMesh gives the text's
            {
                return renderer;
            }
            var c = (Component)FormatterServices.GetUninitializedObject(type);
            c.m_gameObject = this;
            type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(c, null);
            m_components.Add(c);
            m_transform = m_transform ?? c as Transform;
            if (activeInHierarchy)
            {
                Host.Awaken(c);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Component c = m_components.FirstOrDefault(type.IsInstanceOfType);
            // Unity returns null for a missing component, but here a blank placeholder object adds
            // one of the requested type the first time a missing one is asked for (BoxCollider for
            // Collider, MeshRenderer for Renderer), then stops being blank.
            if (c == null && m_blank && typeof(Component).IsAssignableFrom(type) && !Concrete(type).IsAbstract)
            {
                m_blank = false;
                c = AddComponent(Concrete(type));
            }
            return c;
        }

        internal static Type Concrete(Type type) { return type == typeof(Collider) ? typeof(BoxCollider) : type == typeof(Renderer) ? typeof(MeshRenderer) : type; }

        public Component GetComponent(string type) { return m_components.FirstOrDefault(c => c.GetType().Name == type); }

        public T[] GetComponents<T>() where T : Component { return m_components.OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive) where T : Component
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(m_components.OfType<T>());
            foreach (Transform child in transform.m_children)
            {
                child.gameObject.Collect(list, includeInactive);
            }
        }

        /// <summary>
        /// Searches inactive objects too, unlike Unity's GetComponentInParent, which by default
        /// returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.m_components.OfType<T>().FirstOrDefault();
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public Renderer renderer { get { return Get<Renderer>(); } }
        public Collider collider { get { return Get<Collider>(); } }
        public Rigidbody rigidbody { get { return Get<Rigidbody>(); } }
        public Camera camera { get { return Get<Camera>(); } }
        public Animation animation { get { return Get<Animation>(); } }

        internal T Get<T>() where T : Component { return m_components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Calls each MonoBehaviour on the object and stays silent when none has the method, unlike
        /// Unity's default, which logs an error for a missing receiver.
        /// </summary>
        internal void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Host.Call(c, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Host.s_objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToArray())
            {
                if (go.name == path[0])
                {
                    Transform found = path.Length == 1 ? go.transform : go.transform.Find(string.Join("/", path, 1, path.Length - 1));
                    if (found != null)
                    {
                        return found.gameObject;
                    }
                }
                if (path.Length == 1)
                {
                    GameObject deep = go.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(o => o.name == name);
                    if (deep != null)
                    {
                        return deep;
                    }
                }
            }
            // Unity returns null when no active object matches, but this stub then looks in the
            // placeholder scene of the calling behaviour's root, or in the current one.
            PlaceholderScene scene = Host.s_caller != null && !Host.s_caller.m_destroyed ? Host.s_caller.transform.root.gameObject.m_scene : null;
            scene = scene ?? PlaceholderScene.Current;
            return scene != null ? scene.m_root.transform.Find(name).gameObject : null;
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { layer = layer, m_activeSelf = m_activeSelf, m_blank = m_blank };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(copy.transform);
            }
            bool active = copy.m_activeSelf;
            copy.m_activeSelf = false;
            foreach (Component c in m_components.Skip(1))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            copy.m_activeSelf = active;
            foreach (Transform child in transform.m_children)
            {
                child.gameObject.CloneTree(copy.transform, map);
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            if (transform.m_parent != null)
            {
                transform.m_parent.m_children.Remove(transform);
                transform.m_parent = null;
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in m_components.ToArray())
            {
                c.DestroyNow();
            }
            Host.s_objects.Remove(this);
            m_destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;

        public override string name { get { return m_gameObject.name; } set { if (m_gameObject != null) { m_gameObject.name = value; } } }

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public Renderer renderer { get { return m_gameObject.renderer; } }
        public Collider collider { get { return m_gameObject.collider; } }
        public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
        public Camera camera { get { return m_gameObject.camera; } }
        public Animation animation { get { return m_gameObject.animation; } }

        public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() where T : Component { return m_gameObject.GetComponentInParent<T>(); }

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            Behaviour b = this as Behaviour;
            if (b != null && b.enabled && m_awoken && m_gameObject.activeInHierarchy)
            {
                Host.Call(this, "OnDisable", null);
            }
            if (m_awoken)
            {
                Host.Call(this, "OnDestroy", null);
            }
            m_gameObject.m_components.Remove(this);
            Host.s_invokes.RemoveAll(i => i.m_owner == this);
            Host.s_coroutines.RemoveAll(c => c.m_owner == this);
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (value != m_enabled)
                {
                    m_enabled = value;
                    if (m_awoken && gameObject.activeInHierarchy)
                    {
                        Host.Call(this, value ? "OnEnable" : "OnDisable", null);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.s_invokes.Add(new Host.Invocation { m_owner = this, m_method = methodName, m_time = Time.time + time, m_repeat = repeatRate });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { m_owner = this, m_routine = routine };
            Host.s_coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal bool m_done;
        internal float m_resumeAt;
        internal int m_stepFrame;

        internal bool Ready
        {
            get
            {
                object wait = m_routine.Current;
                if (wait is WaitForSeconds)
                {
                    return Time.time >= m_resumeAt;
                }
                if (wait is Coroutine)
                {
                    return ((Coroutine)wait).m_done;
                }
                if (wait is AsyncOperation)
                {
                    return ((AsyncOperation)wait).isDone;
                }
                return true;
            }
        }

        internal void Step()
        {
            m_stepFrame = Time.frameCount;
            bool more;
            try
            {
                more = m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                m_done = true;
                Host.s_coroutines.Remove(this);
            }
            else if (m_routine.Current is WaitForSeconds)
            {
                m_resumeAt = Time.time + ((WaitForSeconds)m_routine.Current).m_seconds;
            }
        }
    }
}

/*
 * Routes Unity's per-frame Update into an overridable DoUpdate with the frame's delta time,
 * skipping it while frozen. It also attaches helper components such as timers and an action
 * manager to the same game object and finds components on child objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonoBehaviourEx : MonoBehaviour
{
    bool m_frozen;

    public virtual void Awake()
    {
    }

    void Update()
    {
        if (!m_frozen)
        {
            DoUpdate(Time.deltaTime);
        }
    }

    public virtual void DoUpdate(float timeDelta)
    {
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void Destroy()
    {
        // Destroys the whole game object, unlike the static Destroy(component) that subclasses
        // call to remove only themselves.
        Destroy(gameObject);
    }

    public void Freeze()
    {
        // Hooks run only on a real change, so repeated Freeze calls fire OnFreeze once.
        if (!m_frozen)
        {
            m_frozen = true;
            OnFreeze();
        }
    }

    public void UnFreeze()
    {
        if (m_frozen)
        {
            m_frozen = false;
            OnUnFreeze();
        }
    }

    public virtual void OnFreeze()
    {
    }

    public virtual void OnUnFreeze()
    {
    }

    public Timer AddTimer(float time, Action<Timer> onFire, bool repeat = false)
    {
        Timer timer = gameObject.AddComponent<Timer>();
        timer.Init(time, onFire, repeat);
        return timer;
    }

    public void RunAction(Actions.SingleAction action)
    {
        ActionManager manager = GetComponent<ActionManager>();
        if (manager == null)
        {
            manager = gameObject.AddComponent<ActionManager>();
        }
        manager.AddAction(action, this);
    }

    public List<T> GetObjects<T>(bool recursive = false) where T : Component
    {
        List<T> objects = new List<T>();
        CollectObjects(transform, recursive, objects);
        return objects;
    }

    internal static void CollectObjects<T>(Transform parent, bool recursive, List<T> objects) where T : Component
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            // Each child may add several components; the object's own components are never
            // included.
            objects.AddRange(child.GetComponents<T>());
            if (recursive)
            {
                CollectObjects(child, true, objects);
            }
        }
    }

    public T GetObject<T>(string name = "", bool recursive = true) where T : Component
    {
        foreach (T obj in GetObjects<T>(recursive))
        {
            if (name == "" || obj.name == name)
            {
                return obj;
            }
        }
        // Reached when no collected object has the name, as with a path like "a/b" that
        // Transform.Find resolves from direct children downward.
        Transform found = name == "" ? null : transform.Find(name);
        return found == null ? null : found.GetComponent<T>();
    }

    public T GetComponentInChild<T>(string name) where T : Component
    {
        return GetObject<T>(name, true);
    }
}

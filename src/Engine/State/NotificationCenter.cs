/*
 * Publish and subscribe keyed by name. Observers are kept in a list per name, and Post calls each
 * one with a single shared Notification carrying the sender and user info.
 */
using System;
using System.Collections.Generic;

public class Notification
{
    public object sender;
    public object userInfo;
}

public static class NotificationCenter
{
    static readonly Dictionary<string, List<Action<Notification>>> s_observers = new Dictionary<string, List<Action<Notification>>>();

    public static void AddObserver(string name, Action<Notification> observer)
    {
        if (!s_observers.ContainsKey(name))
        {
            s_observers[name] = new List<Action<Notification>>();
        }
        // There is no duplicate check, so an observer added twice is called twice.
        s_observers[name].Add(observer);
    }

    public static void Post(string name, object sender, object userInfo = null)
    {
        List<Action<Notification>> observers;
        if (s_observers.TryGetValue(name, out observers))
        {
            Notification notification = new Notification { sender = sender, userInfo = userInfo };
            // Posting iterates a copy of the list, so observers added during a post are first
            // called on the next one.
            foreach (Action<Notification> observer in observers.ToArray())
            {
                observer(notification);
            }
        }
    }

    public static void RemoveAllObserversByNotifiName(string name)
    {
        s_observers.Remove(name);
    }
}

/*
 * Keeps screens in push order, with the last one on top, and passes the top role between them.
 * Pushing tells the old top that it resigned. Popping fades the leaving screen out and destroys it
 * after 0.3 seconds; if it was the top, the new top is unfrozen and told it became top.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScreenStack
{
    const float s_depthStep = 100f;
    const float s_leaveTime = 0.3f;

    readonly List<Screen> m_screens = new List<Screen>();

    public Screen Top()
    {
        return m_screens.Count > 0 ? m_screens[m_screens.Count - 1] : null;
    }

    public Scene TopScene()
    {
        return m_screens.OfType<Scene>().LastOrDefault();
    }

    public void Push(Screen screen)
    {
        Screen top = Top();
        if (top != null)
        {
            top.OnResignTop();
        }
        m_screens.Add(screen);
        screen.m_screenStack = this;
    }

    // A screen steps in front of the one beneath when it starts, so that what its Awake placed at world depths
    // (ZoomScene's close zone) moves along.
    internal void PlaceInFront(Screen screen)
    {
        int index = m_screens.IndexOf(screen);
        if (index > 0)
        {
            Vector3 pos = screen.transform.position;
            // Example: with the screen beneath at z 0 and this one also at 0, z becomes -100; a
            // screen already at -250 stays where it is.
            pos.z = Mathf.Min(pos.z, m_screens[index - 1].transform.position.z - s_depthStep);
            screen.transform.position = pos;
        }
    }

    public void Pop()
    {
        Screen top = Top();
        if (top != null)
        {
            Pop(top);
        }
    }

    public void Pop(Screen screen)
    {
        // This is taken before Remove, because afterwards Top() already returns the next screen.
        bool wasTop = screen == Top();
        if (!Remove(screen))
        {
            return;
        }
        screen.m_inputBlocker.Hide();
        screen.OnLeave();
        screen.FadeOut();
        screen.AddTimer(s_leaveTime, timer => screen.Destroy());
        if (wasTop && Top() != null)
        {
            Top().UnFreeze();
            Top().OnBecameTop();
        }
    }

    public void Clear()
    {
        while (Top() != null)
        {
            Screen screen = Top();
            // Unlike Pop, Clear neither fades nor waits, and it wakes no new top.
            Remove(screen);
            screen.OnLeave();
            screen.Destroy();
        }
    }

    internal bool Remove(Screen screen)
    {
        // The field is cleared even when the screen isn't in the list; the return value says
        // whether it was.
        screen.m_screenStack = null;
        return m_screens.Remove(screen);
    }
}

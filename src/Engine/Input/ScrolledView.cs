/*
 * Scrolls its Scene sideways at 600 units per second while the mouse is within 40 units of a
 * screen edge, with x clamped to the scene's scroll distances. It moves only when the scene is
 * scrollable, on top of the screen stack and the clamped x differs, and then calls
 * onPositionDidChange.
 */
using System;
using UnityEngine;

public class ScrolledView : MonoBehaviourEx
{
    const float c_edgeWidth = 40f;
    const float c_speed = 600f;

    public Action<GameElement> onPositionDidChange;

    Scene m_scene;
    bool m_scrolledNow;

    public bool isScrolledNow
    {
        get { return m_scrolledNow; }
    }

    public override void Awake()
    {
        base.Awake();
        m_scene = GetComponent<Scene>();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        float mouseX = App.mousePosition.x;
        float direction = mouseX < c_edgeWidth ? 1f : mouseX > App.ScreenWidth - c_edgeWidth ? -1f : 0f;
        float x = Mathf.Clamp(m_scene.x + direction * c_speed * timeDelta, -m_scene.scrollRightDistance, m_scene.scrollLeftDistance);
        m_scrolledNow = m_scene.scrolled && App.screenStack.Top() == m_scene && x != m_scene.x;
        if (m_scrolledNow)
        {
            m_scene.x = x;
            if (onPositionDidChange != null)
                onPositionDidChange(m_scene);
        }
    }
}

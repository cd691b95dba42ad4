/*
 * Moves an index left or right with two buttons. It wraps around when cycledScroll is set and
 * otherwise ignores steps past either end, then reports the old and new index through onToggle.
 */
using System;
using UnityEngine;

public class ArrowsSwitcher : MonoBehaviourEx
{
    public Action<int, int> onToggle;
    public int currIndex;
    public int itemsCount;
    public bool cycledScroll;

    [SerializeField]
    Button m_buttonLeft;
    [SerializeField]
    Button m_buttonRight;

    public override void Awake()
    {
        base.Awake();
        m_buttonLeft.onMouseClick += button => Toggle(-1);
        m_buttonRight.onMouseClick += button => Toggle(1);
    }

    void Toggle(int step)
    {
        int index = currIndex + step;
        if (cycledScroll)
            index = (index + itemsCount) % itemsCount;
        else if (index < 0 || index >= itemsCount)
            return;
        int oldIndex = currIndex;
        currIndex = index;
        if (onToggle != null)
            onToggle(oldIndex, index);
    }

    public void Show()
    {
        m_buttonLeft.Show();
        m_buttonRight.Show();
    }

    public void Hide()
    {
        m_buttonLeft.Hide();
        m_buttonRight.Hide();
    }
}

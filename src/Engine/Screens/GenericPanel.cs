/*
 * A singleton panel base whose subclass passes itself as T. The subclass must set s_instance
 * itself, as HiddenObjectPanel does in Awake, and until then the static Show and Hide do nothing.
 * Showing and hiding switch the panel's children on and off, so the panel's own object keeps
 * running.
 */
using UnityEngine;

public class GenericPanel<T> : MonoBehaviourEx where T : GenericPanel<T>
{
    protected static T s_instance;

    bool m_visible = true;

    public static T instance
    {
        get { return s_instance; }
    }

    public static bool visible
    {
        get { return s_instance != null && s_instance.m_visible; }
    }

    public static void Show()
    {
        if (s_instance != null)
        {
            s_instance.ShowThis();
        }
    }

    public static void Hide()
    {
        if (s_instance != null)
        {
            s_instance.HideThis();
        }
    }

    public virtual void ShowThis()
    {
        SetVisible(true);
    }

    public virtual void HideThis()
    {
        SetVisible(false);
    }

    void SetVisible(bool value)
    {
        m_visible = value;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(value);
        }
    }
}

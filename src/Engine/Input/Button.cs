/*
 * Sprite that acts as a button: when enabled it plays optional enter and click sounds and passes
 * clicks to MouseResponder, and when disabled it sends clicks to onDisabledClick instead. Its
 * enabled property hides the component's own enabled, so setting it does not disable the
 * component.
 */
using System;
using UnityEngine;

public class Button : Sprite
{
    public Action<MouseResponder> onDisabledClick;
    public string MouseClickSound;
    public string MouseEnterSound;

    bool m_enabled = true;

    public static new Button Create(string name, Shader shader, Texture texture, Vector2 size)
    {
        return Create<Button>(name, shader, texture, size);
    }

    /// <summary>
    /// Generic so subclasses get the same setup with their own component type.
    /// </summary>
    protected static T Create<T>(string name, Shader shader, Texture texture, Vector2 size) where T : Button
    {
        T button = new GameObject(name).AddComponent<T>();
        button.width = size.x;
        button.height = size.y;
        button.Init(shader, texture);
        return button;
    }

    public new bool enabled
    {
        get { return m_enabled; }
        set
        {
            if (value)
                Enable();
            else
                Disable();
        }
    }

    public virtual void Enable()
    {
        m_enabled = true;
    }

    public virtual void Disable()
    {
        m_enabled = false;
    }

    public override void MouseEntered(Vector2 pos)
    {
        base.MouseEntered(pos);
        if (m_enabled && MouseEnterSound != null)
            AudioSystem.PlaySound(MouseEnterSound);
    }

    protected override void MouseClick()
    {
        if (!m_enabled)
        {
            if (onDisabledClick != null)
                onDisabledClick(this);
            // Returns before the base call, so onMouseClick never sees a disabled click.
            return;
        }
        if (MouseClickSound != null)
            AudioSystem.PlaySound(MouseClickSound);
        base.MouseClick();
    }
}

using System;
using UnityEngine;

// A task of a scene: done once, remembered in the profile's game state. Its onComplete runs when it is done
// (complete is still false) and again, with complete true, each time the scene is entered afterwards.
public class Task
{
    public Action<Task> onComplete;

    protected readonly Scene m_scene;
    protected internal readonly MouseResponder m_trigger;
    readonly string m_name;
    internal CompositeTask m_parent;

    protected Task(Scene scene, string name, MouseResponder trigger, Action<Task> onComplete)
    {
        m_scene = scene;
        m_name = name;
        m_trigger = trigger;
        this.onComplete = onComplete;
    }

    public string name
    {
        get { return m_name; }
    }

    public bool complete
    {
        get { return GameState.Has(stateName); }
        set
        {
            if (value)
            {
                GameState.Set(stateName, true);
            }
            else
            {
                GameState.Remove(stateName);
            }
        }
    }

    string stateName
    {
        get { return m_scene.name + "_" + m_name + "_done"; }
    }

    // The zone the hint points at while the task is open, or null.
    internal virtual MouseResponder hintZone
    {
        get { return m_trigger; }
    }

    protected void Complete()
    {
        if (onComplete != null)
        {
            onComplete(this);
        }
        complete = true;
        if (m_parent != null)
        {
            m_parent.OnPartComplete();
        }
        m_scene.RecalcTasksFlag();
    }

    internal virtual void Restore()
    {
        if (onComplete != null)
        {
            onComplete(this);
        }
    }
}

public class TriggerTask : Task
{
    internal TriggerTask(Scene scene, ActiveZone trigger, Action<Task> onComplete)
        : base(scene, trigger.name, trigger, onComplete)
    {
        trigger.onMouseClick += OnClick;
    }

    void OnClick(MouseResponder sender)
    {
        if (!complete)
        {
            Complete();
        }
    }
}

// Clicking the trigger puts the tool (or the piece "name#N") into the inventory and flies the reference there.
public class FindToolTask : Task
{
    readonly string m_toolName;
    readonly GameObject m_reference;

    internal FindToolTask(Scene scene, string toolName, GameObject reference, ActiveZone trigger, Action<Task> onComplete)
        : base(scene, toolName, trigger, onComplete)
    {
        m_toolName = toolName;
        m_reference = reference;
        trigger.onMouseClick += OnClick;
    }

    public string toolName
    {
        get { return m_toolName; }
    }

    public GameObject reference
    {
        get { return m_reference; }
    }

    public ActiveZone trigger
    {
        get { return (ActiveZone)m_trigger; }
    }

    void OnClick(MouseResponder sender)
    {
        if (complete)
        {
            return;
        }
        Tools.Add(m_toolName);
        Complete();
        ToolFoundScreen.Show(this, screen => InventoryPanel.Reload(true));
    }

    internal override void Restore()
    {
        base.Restore();
        m_reference.GetComponent<GameElement>().Hide();
        trigger.Hide();
    }
}

// Releasing the right tool over the trigger uses it up (or gives it back with forbiddenHide);
// a wrong one goes to the scene's OnWrongTool through App.wrongToolApplying.
public class ApplyToolTask : Task
{
    readonly string m_toolName;
    readonly bool m_forbiddenHide;

    internal ApplyToolTask(Scene scene, string toolName, MouseResponder trigger, Action<Task> onComplete, bool forbiddenHide)
        : base(scene, trigger.name + "_" + toolName, trigger, onComplete)
    {
        m_toolName = toolName;
        m_forbiddenHide = forbiddenHide;
        trigger.onMouseUp += OnRelease;
    }

    public string toolName
    {
        get { return m_toolName; }
    }

    public MouseResponder trigger
    {
        get { return m_trigger; }
    }

    internal override MouseResponder hintZone
    {
        get { return Tools.HaveAlive(m_toolName) ? m_trigger : null; }
    }

    void OnRelease(MouseResponder sender)
    {
        InventoryPanel panel = InventoryPanel.instance;
        if (complete || panel == null || panel.activeTool == null || panel.activeTool.name != m_toolName)
        {
            return;
        }
        if (!m_forbiddenHide)
        {
            panel.activeTool.state = 0;
        }
        panel.DropActiveTool(m_forbiddenHide);
        Scene.m_dontDropTool = true;
        Complete();
    }
}

// Done when all its parts are done.
public class CompositeTask : Task
{
    readonly Task[] m_parts;

    internal CompositeTask(Scene scene, string name, Task[] parts)
        : base(scene, name, null, null)
    {
        m_parts = parts;
        foreach (Task part in parts)
        {
            part.m_parent = this;
        }
    }

    internal override MouseResponder hintZone
    {
        get { return null; }
    }

    internal void OnPartComplete()
    {
        if (!complete && Array.TrueForAll(m_parts, part => part.complete))
        {
            Complete();
        }
    }
}

// Namespaces that first-commit scenes import (using Tasks; using TI;) and nothing else declares.
namespace Tasks
{
}

namespace TI
{
}

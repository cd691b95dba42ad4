/*
 * Holds running actions. AddAction starts an action and keeps it, and DoUpdate steps each one
 * until it reports time left over.
 */
using System.Collections.Generic;
using Actions;

public class ActionManager : MonoBehaviourEx
{
    readonly List<SingleAction> m_actions = new List<SingleAction>();

    public void AddAction(SingleAction action, MonoBehaviourEx target)
    {
        action.Start(target);
        m_actions.Add(action);
    }

    public void RemoveAction(SingleAction action)
    {
        m_actions.Remove(action);
    }

    public override void DoUpdate(float timeDelta)
    {
        // Iterates a copy and checks membership first, so an action removed during another
        // action's step is not stepped afterwards.
        foreach (SingleAction action in m_actions.ToArray())
        {
            if (m_actions.Contains(action) && action.Step(timeDelta) >= 0f)
            {
                m_actions.Remove(action);
            }
        }
    }
}

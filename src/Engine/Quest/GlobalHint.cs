/*
 * Picks a hint point for a scene whose own tasks gave none. Mini quests are checked first, in the
 * order they were registered. Next come the scene's portals whose target scene has set its
 * "_has_tasks" flag. Point also records in the game state when the chosen zone is a portal.
 */
using System.Collections.Generic;
using UnityEngine;

// The hint beyond the scene's own tasks: mini quests (a zone of a scene to go to while a game state has a value)
// and the links to places that still have open tasks (their RecalcTasksFlag).
public static class GlobalHint
{
    class MiniQuest
    {
        public string scene;
        public string zone;
        public string state;
        public bool value;
    }

    /// <summary>
    /// Static, so registrations stay in place across every scene.
    /// </summary>
    static readonly List<MiniQuest> s_miniQuests = new List<MiniQuest>();

    public static bool Available
    {
        get { return Profiles.current.options.gameType != GameType.Expert; }
    }

    public static void RegisterMiniQuestInfo(string scene, string zone, string state, bool value = true)
    {
        // Duplicates are matched on scene, zone and state, so the first registration's value
        // stands.
        if (!s_miniQuests.Exists(q => q.scene == scene && q.zone == zone && q.state == state))
        {
            s_miniQuests.Add(new MiniQuest { scene = scene, zone = zone, state = state, value = value });
        }
    }

    public static Vector2? Candidate(Scene scene)
    {
        foreach (MiniQuest quest in s_miniQuests)
        {
            // The default is the opposite of the wanted value, so a state that was never set does
            // not match. For example, with value true and the state unset, Get returns false and
            // the quest is skipped.
            if (quest.scene == scene.name && (bool)GameState.Get(quest.state, !quest.value) == quest.value)
            {
                ActiveZone zone = scene.GetObject<ActiveZone>(quest.zone, true);
                if (Scene.IsHintable(zone))
                {
                    return Point(scene, zone);
                }
            }
        }
        foreach (KeyValuePair<string, ActiveZone> portal in scene.portals)
        {
            // The portal key is the target scene's name, and that scene's RecalcTasksFlag writes
            // "<name>_has_tasks".
            if ((bool)GameState.Get(portal.Key + "_has_tasks", false) && Scene.IsHintable(portal.Value))
            {
                return Point(scene, portal.Value);
            }
        }
        return null;
    }

    static Vector2 Point(Scene scene, ActiveZone zone)
    {
        // A mini-quest zone that is also a portal sets the same two flags as a portal hint.
        if (scene.portals.ContainsValue(zone))
        {
            GameState.Set("is_transition_hinted", true);
            GameState.Set("is_portal_hinted", zone.name);
        }
        return zone.transform.position;
    }
}

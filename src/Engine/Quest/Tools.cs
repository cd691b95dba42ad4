using System.Collections.Generic;
using UnityEngine;

// A registered tool. What the player holds of it lives in the profile's game state:
// "tool_<name>" is its state (its place in the inventory while alive, 0 once used up) and
// "tool_<name>_pieces" the pieces found of a tool of several pieces ("name#N" is piece N).
public class Tool
{
    public string localizedName;
    public int pieces = 1;
    public bool flying;

    readonly string m_name;
    readonly string m_iconPath;
    Texture m_icon;

    public Tool(string name, string iconPath, string path)
    {
        m_name = name;
        m_iconPath = iconPath;
    }

    public string name
    {
        get { return m_name; }
    }

    public Texture icon
    {
        get
        {
            if (m_icon == null)
            {
                m_icon = Resources.Load(m_iconPath) as Texture;
            }
            return m_icon;
        }
    }

    public int state
    {
        get { return (int)GameState.Get(stateName, 0); }
        set { GameState.Set(stateName, value); }
    }

    public int piecesFound
    {
        get { return (int)GameState.Get(stateName + "_pieces", 0); }
        set { GameState.Set(stateName + "_pieces", value); }
    }

    internal string stateName
    {
        get { return "tool_" + m_name; }
    }
}

public static class Tools
{
    static readonly Dictionary<string, Tool> s_registered = new Dictionary<string, Tool>();

    public static void RegisterTool(Tool tool)
    {
        s_registered[tool.name] = tool;
    }

    public static Dictionary<string, Tool> Registered()
    {
        return s_registered;
    }

    // Puts the tool into the inventory; "name#N" adds one found piece.
    public static Tool Add(string name)
    {
        Tool tool = s_registered[BaseName(name)];
        if (tool.state <= 0)
        {
            int order = (int)GameState.Get("tools_added", 0) + 1;
            GameState.Set("tools_added", order);
            tool.state = order;
        }
        if (name.Contains("#"))
        {
            tool.piecesFound++;
        }
        return tool;
    }

    // The tool if the player has ever found it, else null.
    public static Tool Get(string name)
    {
        Tool tool;
        return s_registered.TryGetValue(BaseName(name), out tool) && GameState.Has(tool.stateName) ? tool : null;
    }

    public static bool Have(string name)
    {
        return Get(name) != null;
    }

    public static bool HaveAlive(string name)
    {
        Tool tool = Get(name);
        return tool != null && tool.state > 0;
    }

    public static List<Tool> GetAllAlive()
    {
        List<Tool> tools = new List<Tool>();
        foreach (Tool tool in s_registered.Values)
        {
            if (HaveAlive(tool.name))
            {
                tools.Add(tool);
            }
        }
        tools.Sort((a, b) => a.state.CompareTo(b.state));
        return tools;
    }

    public static List<string> GetAllAliveNames()
    {
        return GetAllAlive().ConvertAll(tool => tool.name);
    }

    static string BaseName(string name)
    {
        int piece = name.IndexOf('#');
        return piece < 0 ? name : name.Substring(0, piece);
    }
}

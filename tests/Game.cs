using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game once per test process the way the start does (App's statics live for the whole process),
// leaves the link check's message unanswered, and makes a profile through Profiles' own calls.
static class Game
{
    static bool s_started;
    static bool s_playing;

    public static void Start()
    {
        if (s_started)
            return;
        // Set before booting, so a boot that throws is not tried again by any later test in the
        // process.
        s_started = true;
        string home = Path.Combine(Path.GetTempPath(), "dreamscapes-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        // Both variables point at a new folder, so whatever the boot reads or writes under the
        // home or config folder starts empty in every test process.
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        Program.Boot(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../data"));
        Profiles.AddProfile("tester", true);
        Profiles.Save();
    }

    // As the mode select's OK does: the in-game and inventory panels, then a level.
    public static void Play()
    {
        Start();
        if (s_playing)
            return;
        s_playing = true;
        // This runs once per process; every later level is loaded over it by Load.
        App.StartPlaying("300_empty");
        Program.RunFrames(10);
    }

    public static void Load(string level)
    {
        Play();
        App.LoadLevel(level);
        Program.RunFrames(10);
    }

    public static void Screen(string name)
    {
        Start();
        App.LoadScreen(name);
        Program.RunFrames(10);
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
    }

    public static GameObject Find(string name)
    {
        return Program.Find(name);
    }

    public static bool Shown(string name)
    {
        return Host.IsShown(Program.Find(name));
    }

    // The name of the screen on top of the screen stack.
    public static string Top()
    {
        return App.screenStack.Top().name;
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<TextMesh>().text;
    }

    public static T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    // The pieces of a tool of several pieces found so far (0 if none).
    public static int Pieces(string tool)
    {
        return Tools.Have(tool) ? Tools.Get(tool).piecesFound : 0;
    }

    // Puts the tools into the inventory as the places that give them do: a tool of several pieces with all its pieces,
    // "name#N" one more piece.
    public static void Give(params string[] tools)
    {
        foreach (string tool in tools)
        {
            if (tool.Contains("#") || !Tools.HaveAlive(tool))
                Tools.Add(tool);
            // Without '#', the tool is topped up one piece at a time. With 3 pieces and 1 found,
            // this adds name#2 and then name#3. A '#' name adds only that one piece and skips this
            // loop.
            while (!tool.Contains("#") && Tools.Get(tool).piecesFound < Tools.Get(tool).pieces)
                Tools.Add(tool + "#" + (Tools.Get(tool).piecesFound + 1));
        }
        InventoryPanel.Reload();
        Program.RunFrames(2);
    }

    // The slot that shows the tool ("parent/slot"), the inventory scrolled to it by its arrows as a player does.
    public static string Slot(string tool)
    {
        InventoryPanel panel = InventoryPanel.instance;
        // There is at most one scroll per alive tool, plus one, before giving up. Each scroll gets
        // 35 frames before the slots are searched again.
        for (int i = 0; i <= Tools.GetAllAlive().Count; i++)
        {
            InventorySlot slot = panel.slots.Find(s => s.tool != null && s.tool.name == tool);
            if (slot != null)
                return slot.transform.parent.name + "/" + slot.name;
            bool before = Tools.GetAllAlive().FindIndex(t => t.name == tool) > Tools.GetAllAlive().IndexOf(panel.slots[0].tool);
            Do("click inventory_panel/" + (before ? "m_buttonScrollLeft" : "m_buttonScrollRight"), "frames 35");
        }
        throw new ArgumentException("no slot shows " + tool);
    }

    // Gives the tool if the player has not got it and drags it from its slot onto the zone.
    public static void Apply(string tool, string zone)
    {
        // Give adds nothing when the tool is already alive with all its pieces.
        Give(tool);
        Do("drag " + Slot(tool) + " " + zone, "seconds 1");
    }

    // Where the start points the mouse to act on the object.
    public static Vector2 At(string name)
    {
        return Host.ScreenPointOf(Find(name));
    }

    // A player's drag: pressed at the first point, moved a step a frame through the others, released at the last.
    public static void Drag(params Vector2[] points)
    {
        // points must hold at least one point. The frames before the press and after each step let
        // every mouse position be seen before the next input.
        Host.MouseMove(points[0]);
        Do("frames 2");
        Host.MouseDown(0);
        for (int i = 1; i < points.Length; i++)
        {
            for (int step = 1; step <= 10; step++)
            {
                Do("frames 1");
                Host.MouseMove(Vector2.Lerp(points[i - 1], points[i], step / 10f));
            }
        }
        Do("frames 2");
        Host.MouseUp(0);
        Do("frames 2");
    }

    // A player's press at the point, held for the seconds given (a click when none), then released.
    public static void Press(Vector2 at, float seconds = 0f)
    {
        Host.MouseMove(at);
        Do("frames 2");
        Host.MouseDown(0);
        // With no seconds given, the button is held down for exactly one frame.
        Do(seconds > 0f ? "seconds " + seconds : "frames 1");
        Host.MouseUp(0);
        Do("frames 2");
    }

    // The in-game panel's tip, its word-wrapped lines joined.
    public static string Tip()
    {
        // A tip wrapped over two lines compares as one line, with the break turned into a space.
        return Text("m_tipText").Replace("\n", " ");
    }

    // Shown and, for a zone, offered; a found tool's sprite that flew to the inventory and was destroyed is not seen.
    public static bool Seen(string name)
    {
        try
        {
            // A name that Find rejects with ArgumentException counts as not seen.
            GameElement element = Find(name).GetComponent<GameElement>();
            return Shown(name) && (element == null || element.visible);
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    // A zone draws nothing: whether it is offered (takes clicks) is its ActiveZone's own visible flag.
    public static bool ZoneVisible(string zone)
    {
        return Find(zone).GetComponent<ActiveZone>().visible;
    }
}

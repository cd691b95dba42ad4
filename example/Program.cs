using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The host's part of the Windows player: it starts the game's first scene (the App object) and then acts as
// the mouse and keyboard from commands read on standard input, printing what is on screen when asked.
public static class Program
{
    const string HELP =
        "commands: click NAME | drag NAME TARGET | rclick NAME | move NAME | key KEYCODE | type TEXT | focus off|on | frames N | seconds S | show | find NAME | quit\n" +
        "NAME is an object's name or the end of its path (a/b); the shown, nearest one is taken.";

    public static int Main(string[] args)
    {
        // With no argument, data is looked for four directories above the executable's own
        // directory.
        Boot(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../data"));

        string line;
        // Stops when the game has quit or standard input ends (ReadLine gives null).
        while (!Host.quitRequested && (line = System.Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            // Echoing each command lets its output be told apart from the next one's.
            System.Console.WriteLine("> " + line);
            // Only argument and format errors are printed and the loop goes on; any other
            // exception ends the program.
            try
            {
                Execute(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        // True only when input ran out while the game was still running, so Quit is called just
        // once.
        bool ended = !Host.quitRequested;
        if (ended)
            Host.Quit();
        System.Console.WriteLine(ended ? "end of input" : "the game quit");
        return 0;
    }

    // The Windows player's first scene: the App object on the main camera.
    public static void Boot(string dataPath)
    {
        Host.Reset(Path.GetFullPath(dataPath));
        var app = new GameObject("App");
        app.AddComponent<Camera>();
        app.AddComponent<App>();
        // 30 frames at 1/60 s give the scene half a second before the first command.
        RunFrames(30);
    }

    public static void Execute(string line)
    {
        // Split at most once, so "type" keeps the spaces inside its text.
        string[] words = line.Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "click": Click(Find(rest), 0); break;
            case "rclick": Click(Find(rest), 1); break;
            case "move": Host.MouseMove(Host.ScreenPointOf(Find(rest))); RunFrames(2); break;
            case "drag":
                string[] names = rest.Split(' ');
                if (names.Length != 2)
                    throw new ArgumentException("drag NAME TARGET");
                Drag(Find(names[0]), Find(names[1]));
                break;
            case "key":
                // Key names are matched ignoring case; an unknown name throws ArgumentException
                // and is reported.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                Host.KeyDown(key);
                RunFrames(1);
                Host.KeyUp(key);
                RunFrames(2);
                break;
            case "type": Host.TypeText(rest); RunFrames(2); break;
            case "focus": Host.Focus(rest != "off"); RunFrames(2); break;
            case "frames": RunFrames(int.Parse(rest)); break;
            // 60 frames per second, truncated: 1.5 gives 90 frames, 0.01 gives none.
            case "seconds": RunFrames((int)(float.Parse(rest) * 60)); break;
            case "show": Show(); break;
            case "find":
                foreach (var go in Matches(rest))
                    System.Console.WriteLine(PathOf(go) + (Host.IsShown(go) ? "" : " (hidden)"));
                break;
            case "quit": Host.Quit(); break;
            default: throw new ArgumentException(HELP);
        }
    }

    public static void RunFrames(int count)
    {
        // Stops early if the game quits partway through.
        for (int i = 0; i < count && !Host.quitRequested; i++)
            Host.Frame(1f / 60f);
    }

    static void Click(GameObject target, int button)
    {
        Host.MouseMove(Host.ScreenPointOf(target));
        RunFrames(2);
        Host.MouseDown(button);
        RunFrames(1);
        Host.MouseUp(button);
        RunFrames(2);
    }

    static void Drag(GameObject from, GameObject to)
    {
        Host.MouseMove(Host.ScreenPointOf(from));
        RunFrames(2);
        Host.MouseDown(0);
        RunFrames(15);
        // Both points are read after the 15-frame hold, so they reflect where the objects are by
        // then.
        Vector2 start = Host.ScreenPointOf(from), end = Host.ScreenPointOf(to);
        // Ten equal steps; step 10 lands exactly on the target.
        for (int step = 1; step <= 10; step++)
        {
            Host.MouseMove(Vector2.Lerp(start, end, step / 10f));
            RunFrames(1);
        }
        RunFrames(2);
        Host.MouseUp(0);
        RunFrames(2);
    }

    static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }

    static GameObject[] Matches(string name)
    {
        // Matches the whole path or a suffix after a '/': "b" matches "a/b" but not "ab".
        return Host.AllObjects.Where(go => PathOf(go) == name || PathOf(go).EndsWith("/" + name)).ToArray();
    }

    public static GameObject Find(string name)
    {
        // Shown objects come before hidden ones, then lower z first.
        GameObject found = Matches(name).OrderBy(go => Host.IsShown(go) ? 0 : 1).ThenBy(go => go.transform.position.z).FirstOrDefault();
        if (found == null)
            throw new ArgumentException("no object named " + name);
        return found;
    }

    static void Show()
    {
        // Only shown roots are listed; ShowTree skips hidden children the same way.
        foreach (var go in Host.AllObjects.Where(o => o.transform.parent == null && Host.IsShown(o)))
            ShowTree(go, 0);
    }

    static void ShowTree(GameObject go, int depth)
    {
        var text = go.GetComponent<TextMesh>();
        var renderer = go.GetComponent<Renderer>();
        string line = new string(' ', depth * 2) + go.name;
        // Opacity is printed only when below 1.
        if (renderer != null && renderer.material != null && renderer.material.color.a < 1f)
            line += string.Format(" (opacity {0:0.##})", renderer.material.color.a);
        if (text != null && !string.IsNullOrEmpty(text.text))
            line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        System.Console.WriteLine(line);
        foreach (Transform child in go.transform)
            if (Host.IsShown(child.gameObject))
                ShowTree(child.gameObject, depth + 1);
    }
}

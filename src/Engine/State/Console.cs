/*
 * An in-game cheat console. A lazily created object that survives level loads draws the last 15
 * log lines plus the current input line as a TextMesh. While the console is visible, Update
 * collects typed characters and, on Enter, runs the line through Execute. Execute looks the first
 * word up in the registered commands and logs both the line and its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Console : MonoBehaviour
{
    const int SHOWN_LINES = 15;

    static readonly Dictionary<string, Func<string[], string>> s_commands = new Dictionary<string, Func<string[], string>>();
    static readonly List<string> s_lines = new List<string>();
    static Console s_instance;
    static string s_input = string.Empty;

    TextMesh m_text;

    public static bool visible { get; private set; }

    static Console instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject obj = new GameObject("console");
                DontDestroyOnLoad(obj);
                // The object is built on first use by RegisterCommand or Show; LOG only refreshes
                // an instance that already exists.
                s_instance = obj.AddComponent<Console>();
                GameObject text = new GameObject("console_text");
                text.transform.parent = obj.transform;
                text.transform.position = new Vector3(10f, 758f, -9990f);
                s_instance.m_text = text.AddComponent<TextMesh>();
                s_instance.Refresh();
            }
            return s_instance;
        }
    }

    public static void RegisterCommand(string name, Func<string[], string> command)
    {
        s_commands[name] = command;
        instance.Refresh();
    }

    public static void LOG(string text)
    {
        s_lines.Add(text);
        if (s_instance != null)
        {
            s_instance.Refresh();
        }
    }

    public static void Show()
    {
        visible = true;
        instance.Refresh();
    }

    public static string Execute(string line)
    {
        string[] args = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0)
        {
            return string.Empty;
        }
        LOG("> " + line);
        Func<string[], string> command;
        // The lookup lowercases the first word, so a command registered with capitals is never
        // found. The command receives every word, with its own name at index 0.
        string result = s_commands.TryGetValue(args[0].ToLower(), out command) ? command(args) : "unknown command " + args[0];
        // An empty result is returned but not logged.
        if (result.Length > 0)
        {
            LOG(result);
        }
        return result;
    }

    void Update()
    {
        // The toggle needs cheats enabled and ends the frame's handling, so characters typed in
        // that same frame are not taken.
        if (UnityEngine.Input.GetKeyDown(KeyCode.BackQuote) && App.CHEATS_ENABLED)
        {
            visible = !visible;
            Refresh();
            return;
        }
        if (!visible || UnityEngine.Input.inputString.Length == 0)
        {
            return;
        }
        foreach (char c in UnityEngine.Input.inputString)
        {
            if (c == '\b')
            {
                // Backspace on an empty input leaves it empty.
                s_input = s_input.Substring(0, Math.Max(0, s_input.Length - 1));
            }
            else if (c == '\n' || c == '\r')
            {
                string line = s_input;
                s_input = string.Empty;
                Execute(line);
            }
            else
            {
                s_input += c;
            }
        }
        Refresh();
    }

    void Refresh()
    {
        m_text.gameObject.SetActive(visible);
        // Example: with 20 lines, Skip(5) keeps the last 15, and the prompt line follows them.
        m_text.text = string.Join("\n", s_lines.Skip(Math.Max(0, s_lines.Count - SHOWN_LINES)).Concat(new[] { "> " + s_input }).ToArray());
    }
}

/*
 * Gives a static get and set API over the current profile's state dictionary. When no profile is
 * current, it falls back to a dictionary of its own, and values set there belong to no profile's
 * states. Write and Read turn such a dictionary into StringTable entries under a key prefix and
 * back, tagging each value with its type.
 */
using System.Collections.Generic;
using System.Globalization;

public static class GameState
{
    static readonly Dictionary<string, object> s_noProfile = new Dictionary<string, object>();

    static Dictionary<string, object> states
    {
        get { return Profiles.current != null ? Profiles.current.states : s_noProfile; }
    }

    public static bool Has(string name)
    {
        return states.ContainsKey(name);
    }

    public static object Get(string name)
    {
        return Get(name, null);
    }

    public static object Get(string name, object defaultValue)
    {
        object value;
        return states.TryGetValue(name, out value) ? value : defaultValue;
    }

    public static void Set(string name)
    {
        Set(name, true);
    }

    public static void Set(string name, object value)
    {
        states[name] = value;
    }

    public static void SetIfNot(string name)
    {
        SetIfNot(name, true);
    }

    public static void SetIfNot(string name, object value)
    {
        if (!Has(name))
        {
            Set(name, value);
        }
    }

    public static void Remove(string name)
    {
        states.Remove(name);
    }

    public static void Reset()
    {
        states.Clear();
    }

    /// <summary>
    /// Returns the live dictionary itself, so changes made through it change the state.
    /// </summary>
    public static Dictionary<string, object> GetAll()
    {
        return states;
    }

    internal static void Write(Dictionary<string, object> values, StringTable table, string prefix)
    {
        foreach (var pair in values)
        {
            object v = pair.Value;
            // bool, float and int keep their type through the b:, f: and i: tags, and floats use
            // round-trip invariant text. Anything else becomes s: plus its ToString, so it comes
            // back as a string.
            string text = v is bool ? "b:" + v : v is float ? "f:" + ((float)v).ToString("R", CultureInfo.InvariantCulture) : v is int ? "i:" + v : "s:" + v;
            table.SetString(prefix + pair.Key, text);
        }
    }

    internal static void Read(Dictionary<string, object> values, StringTable table, string prefix)
    {
        foreach (string key in table.keys)
        {
            // With an empty prefix, every key matches.
            if (!key.StartsWith(prefix))
            {
                continue;
            }
            string text = table[key];
            string v = text.Substring(2);
            // Example: key state.door with text b:True under prefix state. sets values[door] to
            // true. A tag other than b, f, i or s throws.
            switch (text[0])
            {
                case 'b': values[key.Substring(prefix.Length)] = bool.Parse(v); break;
                case 'f': values[key.Substring(prefix.Length)] = float.Parse(v, CultureInfo.InvariantCulture); break;
                case 'i': values[key.Substring(prefix.Length)] = int.Parse(v); break;
                case 's': values[key.Substring(prefix.Length)] = v; break;
                default: throw new System.FormatException("bad state " + key);
            }
        }
    }
}

/*
 * Keeps app-wide settings in a static dictionary saved to appstate.ini in the save folder, apart
 * from any profile. Load replaces memory with the file's contents when the file exists. Each Set
 * and Reset rewrites the whole file, using GameState's typed text format with no key prefix.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class AppState
{
    static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

    static string path
    {
        get { return Path.Combine(Profiles.GetSavePath(), "appstate.ini"); }
    }

    public static void Load()
    {
        s_values.Clear();
        if (File.Exists(path))
        {
            StringTable table = new StringTable();
            table.Load(path);
            GameState.Read(s_values, table, string.Empty);
        }
    }

    public static bool Has(string name)
    {
        return s_values.ContainsKey(name);
    }

    public static object Get(string name, object defaultValue)
    {
        object value;
        return s_values.TryGetValue(name, out value) ? value : defaultValue;
    }

    public static void Set(string name, object value)
    {
        s_values[name] = value;
        Save();
    }

    public static void Reset()
    {
        s_values.Clear();
        Save();
    }

    public static bool widescreen
    {
        // A stored value that isn't a bool makes this cast throw.
        get { return (bool)Get("widescreen", false); }
        set { Set("widescreen", value); }
    }

    static void Save()
    {
        StringTable table = new StringTable();
        GameState.Write(s_values, table, string.Empty);
        table.Save(path, false, Encoding.UTF8);
    }
}

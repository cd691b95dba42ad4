/*
 * Stores each player profile in its own key=value file, plus a profiles.ini index holding the
 * names and the current one, all in a per-user save folder. Profiles.Load reads the index and
 * loads each listed profile, setting aside as corrupt any whose file fails to load. Save writes
 * every profile and then the index. Profile.Apply pushes a profile's options into the screen,
 * cursor and audio settings. While a profile is current, its states hold the GameState values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class Profile
{
    public class Options
    {
        public bool fullScreen = true;
        public bool customCursor = true;
        public float musicVolume = 1f;
        public float soundVolume = 1f;
        public float interNoiseVolume = 1f;
        public float voiceVolume = 1f;
        /// <summary>
        /// -1 matches none of the GameType constants.
        /// </summary>
        public int gameType = -1;
    }

    public string name;
    public string lastLevel = string.Empty;
    public Options options = new Options();
    public Journal journal = new Journal();
    public readonly Dictionary<string, object> states = new Dictionary<string, object>();

    public Profile(string name)
    {
        this.name = name;
    }

    public string path
    {
        get { return Path.Combine(Profiles.GetSavePath(), name + ".profile"); }
    }

    public void Apply()
    {
        UnityEngine.Screen.fullScreen = options.fullScreen;
        App.useSystemCursor = !options.customCursor;
        AudioSystem.MusicVolume = options.musicVolume;
        AudioSystem.SoundVolume = options.soundVolume;
        AudioSystem.InternoiseVolume = options.interNoiseVolume;
        AudioSystem.VoiceVolume = options.voiceVolume;
    }

    public void Save()
    {
        StringTable table = new StringTable();
        table.SetString("name", name);
        table.SetString("lastLevel", lastLevel);
        table.SetString("fullScreen", options.fullScreen.ToString());
        table.SetString("customCursor", options.customCursor.ToString());
        table.SetString("musicVolume", options.musicVolume.ToString("R", CultureInfo.InvariantCulture));
        table.SetString("soundVolume", options.soundVolume.ToString("R", CultureInfo.InvariantCulture));
        table.SetString("interNoiseVolume", options.interNoiseVolume.ToString("R", CultureInfo.InvariantCulture));
        table.SetString("voiceVolume", options.voiceVolume.ToString("R", CultureInfo.InvariantCulture));
        table.SetString("gameType", options.gameType.ToString());
        // Pages and goals are joined with commas, so a name that contains a comma splits in two on
        // Load.
        table.SetString("pages", string.Join(",", journal.pages.ToArray()));
        table.SetString("goals", string.Join(",", journal.goals.ToArray()));
        table.SetString("lastAddedPage", journal.lastAddedPage.ToString());
        // GameState keys go under the state. prefix so they cannot collide with the fixed keys
        // above.
        GameState.Write(states, table, "state.");
        table.Save(path, false, Encoding.UTF8);
    }

    public void Load()
    {
        StringTable table = new StringTable();
        table.Load(path);
        // Rejects a file whose stored name differs from this profile's name.
        if (table.GetString("name") != name)
        {
            throw new FormatException("profile " + name + " names " + table.GetString("name"));
        }
        lastLevel = table.GetString("lastLevel");
        // A missing key reads as empty text, which makes the parse throw FormatException;
        // Profiles.Load then marks the profile corrupt.
        options.fullScreen = bool.Parse(table.GetString("fullScreen"));
        options.customCursor = bool.Parse(table.GetString("customCursor"));
        options.musicVolume = float.Parse(table.GetString("musicVolume"), CultureInfo.InvariantCulture);
        options.soundVolume = float.Parse(table.GetString("soundVolume"), CultureInfo.InvariantCulture);
        options.interNoiseVolume = float.Parse(table.GetString("interNoiseVolume"), CultureInfo.InvariantCulture);
        options.voiceVolume = float.Parse(table.GetString("voiceVolume"), CultureInfo.InvariantCulture);
        options.gameType = int.Parse(table.GetString("gameType"));
        // Pages are appended to whatever the journal already holds; Profiles.Load calls this on a
        // new Profile, whose journal is empty.
        journal.pages.AddRange(table.GetString("pages").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        journal.goals.AddRange(table.GetString("goals").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        journal.lastAddedPage = int.Parse(table.GetString("lastAddedPage"));
        GameState.Read(states, table, "state.");
    }
}

public static class Profiles
{
    static readonly List<Profile> s_profiles = new List<Profile>();

    public static Profile current { get; private set; }

    public static List<string> corruptProfiles = new List<string>();

    static string indexPath
    {
        get { return Path.Combine(GetSavePath(), "profiles.ini"); }
    }

    public static string GetSavePath()
    {
        // The folder sits under the user's application data, named by App.COMPANY_NAME and then
        // App.PRODUCT_NAME, and is created on any call that finds it missing.
        string path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), App.COMPANY_NAME), App.PRODUCT_NAME);
        Directory.CreateDirectory(path);
        return path;
    }

    public static bool Load()
    {
        s_profiles.Clear();
        // When the index file is missing, this returns false with no profiles and no current
        // profile.
        current = null;
        if (!File.Exists(indexPath))
        {
            return false;
        }
        StringTable index = new StringTable();
        index.Load(indexPath);
        foreach (string name in index.GetString("profiles").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            Profile profile = new Profile(name);
            try
            {
                profile.Load();
                s_profiles.Add(profile);
            }
            catch (Exception e)
            {
                // Load does not clear corruptProfiles, so names from earlier calls stay in it.
                Debug.Log("profile " + name + " is corrupt: " + e.Message);
                corruptProfiles.Add(name);
            }
        }
        // This is null, and so returns false, when the stored name is empty, unknown, or belonged
        // to a corrupt profile.
        current = Find(index.GetString("current"));
        return current != null;
    }

    public static void Save()
    {
        foreach (Profile profile in s_profiles)
        {
            profile.Save();
        }
        SaveIndex();
    }

    static void SaveIndex()
    {
        StringTable index = new StringTable();
        // Example: profiles p1 and p2, with p2 current, write profiles=p1,p2 and current=p2.
        index.SetString("profiles", string.Join(",", GetProfileNames()));
        index.SetString("current", current != null ? current.name : string.Empty);
        index.Save(indexPath, false, Encoding.UTF8);
    }

    public static string[] GetProfileNames()
    {
        return s_profiles.Select(p => p.name).ToArray();
    }

    public static void AddProfile(string name, bool makeCurrent)
    {
        // An existing name is kept, not replaced, and nothing is saved here.
        if (Find(name) == null)
        {
            s_profiles.Add(new Profile(name));
        }
        if (makeCurrent)
        {
            SetCurrent(name);
        }
    }

    public static void Remove(string name)
    {
        // Removes the profile from the list and its file from disk, then rewrites the index at
        // once.
        Profile profile = Find(name);
        s_profiles.Remove(profile);
        File.Delete(profile.path);
        if (current == profile)
        {
            current = null;
        }
        SaveIndex();
    }

    public static void SetCurrent(string name)
    {
        // An unknown name leaves no current profile.
        current = Find(name);
    }

    public static void ApplyCurrent()
    {
        if (current != null)
        {
            current.Apply();
        }
    }

    static Profile Find(string name)
    {
        // Matches the name exactly and case-sensitively; the first match wins.
        return s_profiles.FirstOrDefault(p => p.name == name);
    }
}

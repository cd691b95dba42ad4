/*
 * Lazily adds one audio component to the app object. It plays sounds and voices cached by resource
 * path, one looping background noise and one music track. Group volumes and the mute flag are
 * static, so they keep their values before the component exists, and each setter pushes new levels
 * to the AudioItems on that object. Sound and voice items are reused per path until
 * UnloadUnusedData drops the idle ones. Music and noise items are destroyed and recreated when the
 * name changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioSystem : MonoBehaviour
{
    static AudioSystem s_instance;
    static float s_musicVolume = 1f;
    static float s_soundVolume = 1f;
    static float s_voiceVolume = 1f;
    static float s_internoiseVolume = 1f;

    readonly Dictionary<string, AudioItem> m_sounds = new Dictionary<string, AudioItem>();
    readonly Dictionary<string, AudioItem> m_voices = new Dictionary<string, AudioItem>();
    AudioItem m_internoise;
    string m_internoiseName;
    string m_musicName;

    public AudioItem currentMusic { get; private set; }

    internal static bool muted { get; private set; }

    /// <summary>
    /// AddComponent runs Awake at once, which already stores the instance; the assignment here
    /// repeats it.
    /// </summary>
    static AudioSystem instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = App.instance.gameObject.AddComponent<AudioSystem>();
            }
            return s_instance;
        }
    }

    void Awake()
    {
        s_instance = this;
    }

    public static bool AudioEnabled
    {
        get { return AudioSettings.outputSampleRate > 0; }
    }

    public static float MusicVolume
    {
        get { return s_musicVolume; }
        set { s_musicVolume = value; Refresh(); }
    }

    public static float SoundVolume
    {
        get { return s_soundVolume; }
        set { s_soundVolume = value; Refresh(); }
    }

    public static float VoiceVolume
    {
        get { return s_voiceVolume; }
        set { s_voiceVolume = value; Refresh(); }
    }

    public static float InternoiseVolume
    {
        get { return s_internoiseVolume; }
        set { s_internoiseVolume = value; Refresh(); }
    }

    public static void Mute()
    {
        muted = true;
        Refresh();
    }

    public static void UnMute()
    {
        muted = false;
        Refresh();
    }

    /// <summary>
    /// Does nothing before the component exists; items read the current static levels themselves in
    /// AudioItem.Create.
    /// </summary>
    static void Refresh()
    {
        if (s_instance != null)
        {
            foreach (AudioItem item in s_instance.GetComponents<AudioItem>())
            {
                item.Refresh();
            }
        }
    }

    public static AudioItem PlaySound(string name, bool loop = false)
    {
        return Play(instance.m_sounds, "sounds/" + name, loop, () => s_soundVolume);
    }

    public static void StopSound(string name)
    {
        Stop(instance.m_sounds, "sounds/" + name);
    }

    public static AudioItem PlayVoice(string name)
    {
        return Play(instance.m_voices, "voice/" + name, false, () => s_voiceVolume);
    }

    public static void StopVoice(string name)
    {
        Stop(instance.m_voices, "voice/" + name);
    }

    /// <summary>
    /// The path is the cache key, e.g. PlaySound("click") caches under "sounds/click"; calling it
    /// again restarts that same item instead of layering a second copy.
    /// </summary>
    static AudioItem Play(Dictionary<string, AudioItem> items, string path, bool loop, Func<float> groupVolume)
    {
        AudioItem item;
        if (!items.TryGetValue(path, out item))
        {
            item = AudioItem.Create(path, instance.gameObject, groupVolume);
            items[path] = item;
        }
        item.Play(loop);
        return item;
    }

    static void Stop(Dictionary<string, AudioItem> items, string path)
    {
        AudioItem item;
        if (items.TryGetValue(path, out item))
        {
            item.Stop();
        }
    }

    public static void PlayInternoise(string name)
    {
        AudioSystem system = instance;
        // A repeat call for noise that is still playing returns without a restart; a stopped noise
        // with the same name is rebuilt.
        if (system.m_internoiseName == name && system.m_internoise.isPlaying)
        {
            return;
        }
        StopInternoise();
        system.m_internoise = AudioItem.Create("sounds/" + name, system.gameObject, () => s_internoiseVolume);
        system.m_internoise.Play(true);
        system.m_internoiseName = name;
    }

    public static void StopInternoise()
    {
        AudioSystem system = instance;
        if (system.m_internoise != null)
        {
            // Destroying the AudioItem also removes its AudioSource through the item's OnDestroy.
            Destroy(system.m_internoise);
            system.m_internoise = null;
            system.m_internoiseName = null;
        }
    }

    public static void PlayMusic(string name)
    {
        AudioSystem system = instance;
        // The same running track is left alone; otherwise the old item is destroyed and a new one
        // loads the clip again.
        if (system.m_musicName == name && system.currentMusic.isPlaying)
        {
            return;
        }
        if (system.currentMusic != null)
        {
            Destroy(system.currentMusic);
        }
        system.currentMusic = AudioItem.Create("music/" + name, system.gameObject, () => s_musicVolume);
        system.currentMusic.Play(true);
        system.m_musicName = name;
    }

    /// <summary>
    /// Stops without destroying, so ContinueMusic can start the same item again, and
    /// AudioSource.Stop means it restarts from the beginning.
    /// </summary>
    public static void StopMusic()
    {
        if (instance.currentMusic != null)
        {
            instance.currentMusic.Stop();
        }
    }

    public static void ContinueMusic()
    {
        if (instance.currentMusic != null)
        {
            instance.currentMusic.Continue();
        }
    }

    public static List<string> unlockedMusic
    {
        // A missing or empty value gives an empty list; RemoveEmptyEntries also drops blanks left
        // by stray commas.
        get { return ((string)AppState.Get("unlocked_music", string.Empty)).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }
    }

    public static void UnlockMusic(string name)
    {
        List<string> unlocked = unlockedMusic;
        // Saves only a new name, so the stored list holds no duplicates.
        if (!unlocked.Contains(name))
        {
            unlocked.Add(name);
            AppState.Set("unlocked_music", string.Join(",", unlocked.ToArray()));
        }
    }

    public static void UnloadUnusedData()
    {
        Unload(instance.m_sounds);
        Unload(instance.m_voices);
    }

    static void Unload(Dictionary<string, AudioItem> items)
    {
        // ToList takes a snapshot first, because removing from a dictionary while enumerating it
        // directly throws.
        foreach (var pair in items.Where(p => !p.Value.isPlaying).ToList())
        {
            Destroy(pair.Value);
            items.Remove(pair.Key);
        }
    }
}

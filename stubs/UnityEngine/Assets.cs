// Stand-in for Unity: Resources (text data from the data folder, blank placeholders for missing art), TextAsset, audio, movie textures and Animation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Resources reads files under the data folder's Resources directory as cached TextAssets and
    /// returns blank placeholders for other types, so a missing texture, prefab, font or sound
    /// gives an object here where Unity gives null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, DefaultType(path)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object asset;
            if (s_loaded.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            string file = FindFile(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            else if (type == typeof(TextAsset) || type == typeof(Object))
            {
                return null;
            }
            else
            {
                asset = Placeholder(type, Path.GetFileName(path));
            }
            s_loaded[key] = asset;
            return asset;
        }

        public static Object[] LoadAll(string path)
        {
            string folder = Path.Combine(Folder, path);
            return !Directory.Exists(folder) ? new Object[0] :
                Directory.GetFiles(folder).Select(f => Load(path + "/" + Path.GetFileNameWithoutExtension(f), typeof(TextAsset))).ToArray();
        }

        public static Object GetBuiltinResource(Type type, string path) { return Placeholder(type, path); }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(null); }

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            return Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
        }

        static Type DefaultType(string path)
        {
            if (FindFile(path) != null)
            {
                return typeof(TextAsset);
            }
            if (path.Contains("font/"))
            {
                return typeof(Font);
            }
            if (path.Contains("sound") || path.Contains("music") || path.Contains("voice"))
            {
                return typeof(AudioClip);
            }
            bool prefab = path.StartsWith("particles/") || path.StartsWith("diary/") || path.StartsWith("manuscript/") || path.StartsWith("tools_help/") && !path.Contains("/texture/");
            return prefab ? typeof(GameObject) : typeof(Texture2D);
        }

        internal static Object Placeholder(Type type, string name)
        {
            Object asset;
            if (type == typeof(GameObject))
            {
                asset = new GameObject(name, true) { m_blank = true };
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                asset = new Texture2D(64, 64);
            }
            else if (type == typeof(Material))
            {
                asset = new Material((Shader)null);
            }
            else if (type == typeof(TextAsset))
            {
                asset = new TextAsset(new byte[0]);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            asset.name = name;
            return asset;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }

        public byte[] bytes { get; private set; }
        public string text { get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd(); } }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Fixed at 44100 in this stub, where Unity reports the output device's actual rate.
        /// </summary>
        public static int outputSampleRate { get { return 44100; } }
    }

    public class AudioSource : Behaviour
    {
        float m_start;
        bool m_playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        public bool isPlaying { get { return m_playing && clip != null && (loop || Time.time - m_start < clip.length); } }

        public float time
        {
            get { return clip == null ? 0f : loop ? Mathf.Repeat(Time.time - m_start, clip.length) : Mathf.Min(Time.time - m_start, clip.length); }
            set { m_start = Time.time - value; }
        }

        public void Play()
        {
            m_start = Time.time;
            m_playing = true;
        }

        public void Stop() { m_playing = false; }
    }

    public class MovieTexture : Texture
    {
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here until Pause or Stop, even without loop, while in Unity it
        /// turns false when a non-looping movie ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public class AnimationState
    {
        internal AnimationState(AnimationClip clip) { this.clip = clip; }

        public AnimationClip clip { get; private set; }
        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();

        public Animation() { clip = new AnimationClip { name = "clip" }; }

        public AnimationClip clip
        {
            get { return m_states[0].clip; }
            set { m_states.Insert(0, new AnimationState(value)); }
        }

        public AnimationState this[string name] { get { return m_states.FirstOrDefault(s => s.name == name); } }

        /// <summary>
        /// Plays nothing and always returns true in this stub, while Unity's Play starts the
        /// default clip and returns false when there is none.
        /// </summary>
        public bool Play() { return true; }
    }
}

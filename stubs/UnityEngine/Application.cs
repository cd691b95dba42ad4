// Stand-in for Unity: Application, Screen, Time, Input, Debug and LayerMask.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback s_logCallback;

        /// <summary>
        /// Always WindowsPlayer in this stub, whereas Unity reports the platform that is actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static string dataPath { get; private set; }
        public static string loadedLevelName { get; internal set; }

        internal static void Reset(string path)
        {
            dataPath = path;
            loadedLevelName = "";
            s_logCallback = null;
        }

        public static void Quit() { Host.Quit(); }

        public static void CancelQuit() { Host.quitRequested = false; }

        public static void OpenURL(string url) { Debug.Log("open URL " + url); }  // no browser here: the host's log shows it

        /// <summary>
        /// Writes an empty file in this stub, whereas Unity saves a PNG image of the screen.
        /// </summary>
        public static void CaptureScreenshot(string filename) { File.WriteAllBytes(filename, new byte[0]); }

        public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }

        public static void LoadLevel(string name) { PlaceholderScene.Load(name, false); }

        public static void LoadLevelAdditive(string name) { PlaceholderScene.Load(name, true); }

        public static AsyncOperation LoadLevelAsync(string name) { return PlaceholderScene.Load(name, false); }

        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return PlaceholderScene.Load(name, true); }
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly string m_level;

        internal AsyncOperation(string level) { m_level = level; }

        public bool isDone { get { return m_level == null || !PlaceholderScene.IsPending(m_level); } }
        /// <summary>
        /// Progress jumps straight from 0 to 1 in this stub, whereas Unity reports intermediate
        /// values while loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; }

        /// <summary>
        /// Fixed at 1024 by 768 in this stub, whereas Unity reports the monitor's current
        /// resolution.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1024, height = 768 }; } }

        internal static void Reset()
        {
            width = 1024;
            height = 768;
            fullScreen = false;
            showCursor = true;
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static float fixedTime { get; internal set; }

        internal static void Reset()
        {
            time = deltaTime = fixedTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Vector3 s_mousePosition;
        internal static readonly bool[] s_buttons = new bool[3], s_buttonsDown = new bool[3], s_buttonsUp = new bool[3];
        internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static string inputString { get; internal set; }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetMouseButton(int button) { return s_buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_buttonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_buttonsUp[button]; }
        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }

        internal static void EndFrame()
        {
            Array.Clear(s_buttonsDown, 0, 3);
            Array.Clear(s_buttonsUp, 0, 3);
            s_keysDown.Clear();
            s_keysUp.Clear();
            inputString = "";
        }

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(s_buttons, 0, 3);
            s_keys.Clear();
            s_mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, BackQuote = 96,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message, ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
        public static void LogError(object message) { Write(LogType.Error, message, ""); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.Error.WriteLine("[" + type + "] " + text + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""));
            if (Application.s_logCallback != null)
            {
                Application.s_logCallback(text, stackTrace ?? "", type);
            }
        }
    }

    public struct LayerMask
    {
        static readonly List<string> s_layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            // In this stub, an undefined layer name is added and given a new index, whereas Unity
            // returns -1.
            if (!s_layers.Contains(layerName))
            {
                s_layers.Add(layerName);
            }
            return s_layers.IndexOf(layerName);
        }
    }
}

// Stands in for Unity's Time, Input (Touch, TouchPhase, KeyCode), Application, Debug and the coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int frame;
        internal long stamp;
        internal double until;
    }

    public static class Time
    {
        internal static double now, real;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)now;
        public static float realtimeSinceStartup => (float)real;
        internal static int frameCount;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Touch[] touches => (Touch[])current.Clone();
        public static int touchCount => current.Length;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && current.Length > 0;
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// This can be set here and defaults to Android, whereas Unity's is read-only and reports
        /// the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => Host.DataPath;
        /// <summary>
        /// Both paths are the same folder here, while Unity gives separate persistent and cache
        /// folders.
        /// </summary>
        public static string temporaryCachePath => Host.DataPath;

        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && !c.Parent.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
                if (c.TwoLetterISOLanguageName == "hu") return SystemLanguage.Hugarian;
                return Enum.TryParse(c.EnglishName.Split(' ', '(')[0], out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }

        public static void LoadLevel(string name) { Host.load = name; Host.additive = false; }
        public static void LoadLevelAdditive(string name) { Host.load = name; Host.additive = true; }
        /// <summary>
        /// The URL is only printed, never opened.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit()
        {
            foreach (var go in Host.AllObjects)
                if (go.activeInHierarchy) go.Message("OnApplicationQuit", null, false);
            Host.RaiseQuitting();
            Host.Quitted = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}

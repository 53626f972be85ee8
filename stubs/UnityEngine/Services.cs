// Stand-in for the Unity engine (UnityEngine core): static services Debug, Time, Input, Application, SystemInfo, Screen and their enums.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        /// <summary>
        /// Log, LogError and LogException write prefixed lines to standard error rather than to the
        /// Unity console, and carry no stack trace.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine("[log] " + Text(message));
        public static void LogError(object message) => Console.Error.WriteLine("[error] " + Text(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine("[exception] " + exception);
    }

    // Game time advances by StandIn.Step per frame; the "real" clock is the same, so a run is repeatable.
    public static class Time
    {
        public static float deltaTime => StandIn.Step;
        public static float realtimeSinceStartup => (float)Engine.s_Time;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.s_KeysNow.Contains(key);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// This only sets StandIn.QuitRequested, whereas Unity's Application.Quit shuts the player
        /// down.
        /// </summary>
        public static void Quit() => StandIn.QuitRequested = true;
        /// <summary>
        /// This is always ChineseSimplified here, whereas Unity reports the device's own language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;

        // Setting SUDOKU_DATA (read at each use); default "data" under the current directory.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("SUDOKU_DATA");
                if (string.IsNullOrEmpty(dir)) dir = "data";
                dir = Path.GetFullPath(dir);
                if (dir.Length > 1) dir = dir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public static class SystemInfo
    {
        // Setting SUDOKU_DEVICE (read at each use).
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("SUDOKU_DEVICE");
                return string.IsNullOrEmpty(id) ? "device-" + Environment.MachineName : id;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1080 by 1920 here, whereas Unity reports the actual screen
        /// or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}

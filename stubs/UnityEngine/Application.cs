// Stand-in for UnityEngine's Application, Time, Screen, Input and Debug (with RuntimePlatform,
// SystemLanguage, KeyCode). Stand-in-only members: Application.persistentDataPath's setter, Input.PressKey.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }

    public static class Application
    {
        static string _persistentDataPath;

        /// <summary>
        /// This stub gives only the Windows, OSX or Linux player, chosen by the host OS, so Android
        /// branches are never taken; Unity reports the real runtime, editors included.
        /// </summary>
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static bool isPlaying => true;
        public static string productName => "Dictator";
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The save folder; the host and the tests set it (stand-in-only setter).</summary>
        public static string persistentDataPath {
            get {
                string path = _persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "Game");
                Directory.CreateDirectory(path);
                return path;
            }
            set { _persistentDataPath = value; }
        }

        public static SystemLanguage systemLanguage {
            get {
                // Any language other than English or Russian gives Unknown in this stub, whereas
                // Unity names many more languages.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
                    case "en": return SystemLanguage.English;
                    case "ru": return SystemLanguage.Russian;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        // no browser here: the address is printed
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public static void Quit() { Engine.RequestQuit(); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        internal static int frameCount { get; private set; }

        internal static void Advance(float dt) {
            frameCount++;
            deltaTime = dt;
            time += dt;
        }

        internal static void Reset() {
            time = deltaTime = 0f;
            frameCount = 0;
        }
    }

    // a portrait phone
    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed in this stub; Unity reports the real display's size and dpi.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320f;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static HashSet<KeyCode> _pressed = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }

        /// <summary>Stand-in only: the key is down during the next frame (KeyCode.Escape is Android's Back).</summary>
        public static void PressKey(KeyCode key) { _pressed.Add(key); }

        internal static void NextFrame() {
            _down = _pressed;
            _pressed = new HashSet<KeyCode>();
        }

        internal static void Reset() {
            _pressed.Clear();
            _down.Clear();
        }
    }

    // everything goes to standard error
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }
}

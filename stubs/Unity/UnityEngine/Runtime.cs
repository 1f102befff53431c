// Stand-in for UnityEngine's runtime services: Application, Time, Input, Screen, PlayerPrefs,
// Debug, yield instructions and AsyncOperation. Paths live under the player's data folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataFolder = "data";

        /// <summary>The player's data folder (GAME_DATA).</summary>
        public static string DataFolder
        {
            get { return dataFolder; }
            set { dataFolder = Path.GetFullPath(value); PlayerPrefs.Reload(); }
        }

        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }

        static string Folder(string name)
        {
            string path = Path.Combine(DataFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.LoadLevel(name, op);
            return op;
        }

        /// <summary>
        /// Only logs the address. Unity hands the address to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        /// <summary>There is no renderer: writes a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string fileName)
        {
            Texture2D blank = new Texture2D(Screen.width, Screen.height);
            File.WriteAllBytes(Path.Combine(persistentDataPath, fileName), blank.EncodeToPNG());
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double start, last;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; internal set; }

        internal static void Reset() { start = clock.Elapsed.TotalSeconds; last = start; time = 0; frameCount = 0; }

        internal static void Advance()
        {
            double now = clock.Elapsed.TotalSeconds;
            deltaTime = (float)(now - last);
            last = now;
            time = (float)(now - start);
        }
    }

    public enum KeyCode { None, A, F1, F2, F3, F4, F5, F6, LeftArrow, RightArrow, UpArrow, DownArrow }

    /// <summary>What the player's commands press, for one frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
        public static readonly HashSet<int> MouseDown = new HashSet<int>();

        public static bool GetKey(KeyCode key) { return Pressed.Contains(key); }
        /// <summary>
        /// Answers the same as GetKey. Unity's GetKeyDown is true only in the frame the key went
        /// down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return Pressed.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return MouseDown.Contains(button); }

        public static float GetAxisRaw(string axis)
        {
            if (axis == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (axis == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
            return 0;
        }
    }

    public static class Screen
    {
        public static int width = 640;
        public static int height = 1136;
    }

    /// <summary>Strings kept in prefs.txt in the data folder, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.DataFolder, "prefs.txt"); } }

        internal static void Reload() { values = null; }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) values[line.Substring(0, i)] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Each set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            Values[key] = value;
            Directory.CreateDirectory(Application.DataFolder);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? "")));
        }

    }

    /// <summary>Log lines go to the console (standard error).</summary>
    public static class Debug
    {
        public static readonly List<string> Lines = new List<string>();

        static void Write(string kind, object message)
        {
            string line = kind + message;
            Lines.Add(line);
            Console.Error.WriteLine(line);
        }

        public static void Log(object message) { Write("[log] ", message); }
        public static void LogWarning(object message) { Write("[warning] ", message); }
        public static void LogError(object message) { Write("[error] ", message); }
        public static void LogException(Exception e) { Write("[exception] ", e); }
        /// <summary>
        /// Draws nothing. Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

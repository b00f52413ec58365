// A stand-in for Unity: Application, PlayerPrefs kept in a file under persistentDataPath, Debug
// writing to standard error, KeyCode, the Assertions namespace and the pointer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>GAME_DATA_PATH, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "hexgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath { get { return Path.Combine(persistentDataPath, "data"); } }

        /// <summary>Set by Quit; the host ends when it sees it.</summary>
        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _file;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (_values == null || file != _file)
                {
                    _file = file;
                    _values = new Dictionary<string, string>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) _values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                        }
                    }
                }
                return _values;
            }
        }

        public static void Save()
        {
            File.WriteAllLines(_file ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"),
                               Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
        }

        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }

        /// <summary>Also kept in PlayerLoop.Errors, so a reader can see what Unity would have logged.</summary>
        public static void LogException(Exception exception)
        {
            PlayerLoop.Errors.Add(exception);
            Console.Error.WriteLine("exception: " + exception);
        }
    }

    public enum KeyCode { None, Escape }
}

namespace UnityEngine.Assertions
{
    /// <summary>The game's files import the namespace and call nothing in it; a namespace needs a type to exist.</summary>
    public static class Assert { }
}

namespace UnityEngine
{
    /// <summary>
    /// The pointer as the host sets it: a button held or not, and where. Down and Up are true on
    /// the one frame the state changed, as in Unity.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool _held, _heldLastFrame;

        /// <summary>The host's pointer: moves it and presses or releases the button.</summary>
        public static void SetPointer(Vector3 position, bool held)
        {
            mousePosition = position;
            _held = held;
        }

        internal static void EndOfFrame() { _heldLastFrame = _held; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && _held && !_heldLastFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !_held && _heldLastFrame; }
    }
}

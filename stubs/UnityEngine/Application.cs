// Stand-in for Unity's Application, Debug, Resources, Screen, Input, Caching, SystemInfo and ScriptableObject.
// Settings (environment variables): UNITY_PERSISTENT_DATA_PATH (default ~/.config/unity3d/Program),
// UNITY_DATA_PATH (the game's Assets folder, default the src/Assets found above the program),
// UNITY_OFFLINE=1 (no internet connection).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Fakes the device side of the engine from the process environment: paths and network state
    /// come from environment variables or folders near the running program, while screen size,
    /// system facts and cache state are fixed values. Debug appends each message to Player.log
    /// under persistentDataPath, and Resources.Load tries file extensions in a fixed order under
    /// dataPath/Resources.
    /// </summary>
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Set by Quit; the player stops when it is set.</summary>
        public static bool HasQuit { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Program");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (!string.IsNullOrEmpty(path)) return path;
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
                        return Path.Combine(dir.FullName, "src", "Assets");
                return Path.Combine(AppContext.BaseDirectory, "Assets");
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable("UNITY_OFFLINE") == "1"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        public static void OpenURL(string url)
        {
            Player.Notice("open " + url);
        }

        public static void Quit()
        {
            HasQuit = true;
        }
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            try
            {
                File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), level + message + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write("", string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class Resources
    {
        static readonly string[] Extensions = { ".png", ".jpg", ".json", ".asset", ".txt" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static Object Load(string path, Type type)
        {
            foreach (string ext in Extensions)
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                if (!File.Exists(file)) continue;
                if (ext == ".png" || ext == ".jpg")
                {
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(File.ReadAllBytes(file));
                    texture.name = Path.GetFileName(path);
                    return texture;
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    var asset = (ScriptableObject)typeof(JsonUtility).GetMethod("FromJson", new[] { typeof(string) })
                        .MakeGenericMethod(type).Invoke(null, new object[] { File.ReadAllText(file) });
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
            }
            // A .json, .txt or .asset file asked for as any type but a ScriptableObject gives null
            // here, where Unity returns a TextAsset for a text file.
            return null;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size, whereas Unity reports the real screen.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();

        /// <summary>The player's key press: seen by GetKeyDown during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed[key] = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
        public static string deviceModel { get { return "Stand-in device"; } }
    }
}

// Stand-in for the Unity engine, not the engine: its static services (application, time, resources,
// log, JSON, screen), value types, inspector attributes, scenes and Android permissions, with only
// the members this project uses. No asset file is parsed: the host puts assets under Resources.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Application
    {
        static string persistentPath = "persistentData";

        public static bool isPlaying { get; set; } = true;

        /// <summary>
        /// The host sets the folder; it is created when missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set => persistentPath = Path.GetFullPath(value);
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        public static int frameCount { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            assets.TryGetValue(path, out Object asset);
            return asset;
        }

        /// <summary>
        /// Host side: the asset a build ships under that path; null takes it out.
        /// </summary>
        public static void Put(string path, Object asset)
        {
            if (asset)
            {
                assets[path] = asset;
            }
            else
            {
                assets.Remove(path);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message, Object context = null)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception, Object context = null)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public struct Vector2
    {
        public float x;
        public float y;
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
    }

    public class Texture2D : Object
    {
    }

    public class RenderTexture : Object
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HelpURLAttribute : Attribute
    {
        public HelpURLAttribute(string url)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspectorAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string activeScene = "";

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeScene };
        }

        /// <summary>
        /// Only makes the named scene the active one; no scene file is read.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            activeScene = sceneName;
        }
    }
}

namespace UnityEngine.Android
{
    /// <summary>
    /// Stands in for the device's permission prompt: a request grants the permission.
    /// </summary>
    public struct Permission
    {
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        static readonly HashSet<string> granted = new HashSet<string>();

        public static bool HasUserAuthorizedPermission(string permission)
        {
            return granted.Contains(permission);
        }

        public static void RequestUserPermission(string permission)
        {
            granted.Add(permission);
        }
    }
}

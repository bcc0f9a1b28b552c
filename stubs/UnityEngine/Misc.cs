// Stand-in for Unity's Application, Time, Screen, SystemInfo, Debug, Resources, AssetBundle, WWW and attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string dataPath => Engine.DataPath;
        public static string persistentDataPath { get { var p = Engine.PersistentDataPath; Directory.CreateDirectory(p); return p; } }
        public static RuntimePlatform platform => Engine.Platform;
        public static NetworkReachability internetReachability => Engine.Reachability;
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        public static void Quit() { Engine.QuitRequested = true; Engine.Broadcast("OnApplicationQuit"); }
    }

    public static class Time
    {
        internal static double scaledTotal, realTotal;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
    }

    public static class Screen
    {
        public static int width => Engine.ScreenWidth;
        public static int height => Engine.ScreenHeight;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Reports the memory the .NET garbage collector may use, in megabytes, rather than the
        /// machine's physical memory that Unity reports.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context object is ignored here, in this and the other overloads; Unity uses it to
        /// highlight that object when the message is selected in the console.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] textExt = { ".txt", ".xml", ".json", ".bytes", ".csv" }, imageExt = { ".png", ".jpg", ".jpeg" };
        static string Root => Path.Combine(Application.dataPath, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (Engine.resources.TryGetValue(path, out var r) && type.IsInstanceOfType(r)) return r;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path)), file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, file + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == file && FromFile(f) is Object o && type.IsInstanceOfType(o)) return o;
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            var list = new List<Object>();
            string prefix = path.TrimEnd('/') + "/";
            foreach (var kv in Engine.resources)
                if (kv.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || path == "" || string.Equals(kv.Key, path, StringComparison.OrdinalIgnoreCase)) list.Add(kv.Value);
            var dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var f in files) if (FromFile(f) is Object o) list.Add(o);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Does nothing here; Unity frees assets no longer referenced and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static Object FromFile(string f)
        {
            string key = f + File.GetLastWriteTimeUtc(f).Ticks;
            if (cache.TryGetValue(key, out var o)) return o;
            string ext = Path.GetExtension(f).ToLowerInvariant();
            if (Array.IndexOf(textExt, ext) >= 0) o = new TextAsset(File.ReadAllBytes(f));
            else if (Array.IndexOf(imageExt, ext) >= 0) { var t = new Texture2D(2, 2); t.LoadImage(File.ReadAllBytes(f)); o = t; }
            else return null;
            o.name = Path.GetFileNameWithoutExtension(f);
            return cache[key] = o;
        }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; set; }
        public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects) Object.DestroyImmediate(mainAsset); destroyed = true; }
    }

    public class WWW
    {
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = e.Message; bytes = new byte[0]; }
        }
        public string url { get; }
        public byte[] bytes { get; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public string error { get; }
        /// <summary>
        /// Always null here, unlike Unity, which builds a bundle from the downloaded data.
        /// </summary>
        public AssetBundle assetBundle => null;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class Header : Attribute { public readonly string header; public Header(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

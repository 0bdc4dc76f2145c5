// Stand-in for the Unity engine: scenes (built by the host's scene table) and Resources (placeholders or host-registered assets).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{

    public struct Scene
    {
        readonly string m_Name;
        readonly int m_Index;

        internal Scene(string name, int index) { m_Name = name; m_Index = index; }

        public string name => m_Name ?? "";
        /// <summary>
        /// Only the active scene counts as loaded here, since the stub holds one scene at a time,
        /// unlike Unity, where every scene that is loaded additively also reports true.
        /// </summary>
        public bool isLoaded => m_Name != null && SceneManager.s_Active.m_Name == m_Name;
        public bool IsValid() => m_Name != null;

        /// <summary>
        /// Scenes compare by name alone in this stub, unlike Unity, which compares scene handles,
        /// so two loads of the same scene compare equal.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a.m_Name == b.m_Name;
        public static bool operator !=(Scene a, Scene b) => a.m_Name != b.m_Name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => (m_Name ?? "").GetHashCode();
    }

    public static class SceneManager
    {
        internal static Scene s_Active;
        internal static readonly List<string> s_Order = new List<string>();
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static string s_Pending;
        internal static AsyncOperation s_PendingOp;
        internal static bool s_Loading;

        public static event UnityAction<Scene> sceneUnloaded;


        public static Scene GetActiveScene() => s_Active;


        // As in Unity the load happens at the end of the current frame (called between frames, before the next one).

        public static void LoadScene(string sceneName)
        {
            s_Pending = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex >= 0 && sceneBuildIndex < s_Order.Count ? s_Order[sceneBuildIndex] : sceneBuildIndex.ToString());


        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            s_PendingOp = op;
            s_Pending = sceneName;
            return op;
        }


        internal static void Load(string name)
        {
            if (!s_Builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Scene old = s_Active;
            Life.DropScene();
            if (old.IsValid()) sceneUnloaded?.Invoke(old);
            int index = s_Order.IndexOf(name);
            s_Active = new Scene(name, index);
            Life.Build(build, EngineHost.FillOnBuild);
        }

        internal static void Reset()
        {
            s_Active = default(Scene);
            s_Pending = null;
            s_PendingOp = null;
            sceneUnloaded = null;
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Func<Object>> s_Makers = new Dictionary<string, Func<Object>>();
        internal static readonly List<string> s_Roots = new List<string>();
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", "" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            if (s_Cache.TryGetValue(key, out Object cached) && Object.IsAlive(cached)) return cached;
            Object o = Make(path, systemTypeInstance);
            s_Cache[key] = o;
            return o;
        }


        /// <summary>
        /// The operation is finished before it is returned and nothing is unloaded, unlike Unity,
        /// where the unload runs over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }

        internal static bool IsPrefabName(string name)
        {
            foreach (string path in s_Makers.Keys) if (Last(path) == name) return true;
            return false;
        }

        static string Last(string path) { int i = path.LastIndexOf('/'); return i >= 0 ? path.Substring(i + 1) : path; }

        static Object Make(string path, Type type)
        {
            string name = Last(path);
            if (s_Makers.TryGetValue(path, out Func<Object> maker))
            {
                Object made;
                Life.AssetBuildDepth++;
                try { made = maker(); }
                finally { Life.AssetBuildDepth--; }
                if (made is GameObject g) { Fill(g); if (typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type); }
                return type.IsInstanceOfType(made) ? made : null;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                byte[] bytes = ReadFile(path);
                if (bytes != null) return new TextAsset(bytes) { name = name };
                if (type == typeof(TextAsset)) return new TextAsset("") { name = name };
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name, true, null) { m_Placeholder = true };
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
                return prefab;
            }
            // A path with no registered maker still gives a placeholder object here, while Unity's
            // Resources.Load returns null for a missing asset; a missing text file likewise gives
            // an empty TextAsset instead of null.
            return Placeholders.Blank(type, name);
        }

        static void Fill(GameObject g)
        {
            foreach (Component c in g.GetComponentsInChildren<Component>(true))
                if (c is MonoBehaviour) Placeholders.Fill(c, 0);
        }

        // Text assets a job reads ship as files; they are looked up under the resource folders the host names.
        static byte[] ReadFile(string path)
        {
            foreach (string root in s_Roots.Count > 0 ? s_Roots : DefaultRoots())
                foreach (string ext in s_TextExtensions)
                {
                    string f = Path.Combine(root, path + ext);
                    if (File.Exists(f)) return File.ReadAllBytes(f);
                }
            return null;
        }

        static List<string> s_Defaults;

        // UNITY_RESOURCES_PATH (folders separated like PATH), else src/Resources and src of the working folder or an enclosing one.
        static List<string> DefaultRoots()
        {
            if (s_Defaults != null) return s_Defaults;
            s_Defaults = new List<string>();
            string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
            if (!string.IsNullOrEmpty(env))
            {
                s_Defaults.AddRange(env.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries));
                return s_Defaults;
            }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    foreach (string sub in new[] { Path.Combine("src", "Resources"), "src" })
                    {
                        string f = Path.Combine(d.FullName, sub);
                        if (Directory.Exists(f) && !s_Defaults.Contains(f)) s_Defaults.Add(f);
                    }
                }
            }
            return s_Defaults;
        }

        internal static void Reset() => s_Cache.Clear();
    }
}

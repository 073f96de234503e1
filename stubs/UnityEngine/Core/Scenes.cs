// Stand-in for the Unity engine's SceneManager, Scene, AsyncOperation and Resources (not Unity's code): scenes are
// build functions the host registers by name (build index = registration order); resources are assets the host
// registers under a path.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here, while Unity's enum also has Additive; both LoadScene and
    /// LoadSceneAsync ignore the mode.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0
    }

    /// <summary>
    /// Carries only buildIndex, unlike Unity's Scene, which also has name, path and isLoaded;
    /// before any load the active scene's index here is -1.
    /// </summary>
    public struct Scene
    {
        internal Scene(int buildIndex) => this.buildIndex = buildIndex;
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
        private static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();
        private static Scene s_Active = new Scene(-1);
        private static int? s_Pending;

        public static Scene GetActiveScene() => s_Active;
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(IndexOf(sceneName), mode);

        /// <summary>Loads at the end of the current frame (at once when called outside a frame).</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Valid(sceneBuildIndex)) return;
            s_Pending = sceneBuildIndex;
            Engine.Flush();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadSceneAsync(IndexOf(sceneName), mode);

        /// <summary>Loads at the end of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Valid(sceneBuildIndex)) return null;
            var operation = new AsyncOperation { m_Index = sceneBuildIndex, m_Frame = Time.frameCount };
            s_Async.Add(operation);
            return operation;
        }

        private static int IndexOf(string sceneName)
        {
            int index = s_Scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
            return index < 0 ? int.MinValue : index;
        }

        private static bool Valid(int index)
        {
            if (index >= 0 && index < s_Scenes.Count) return true;
            if (index != int.MinValue) Debug.LogError($"Scene with build index {index} couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        internal static void Register(string name, Action build) => s_Scenes.Add((name, build));
        internal static bool Has(string name) => s_Scenes.Exists(s => s.name == name);

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Async.Clear();
            (s_Active, s_Pending) = (new Scene(-1), null);
        }

        /// <summary>The load due at the end of this frame, if any: a LoadScene, or a LoadSceneAsync of an earlier frame.</summary>
        internal static bool TakePendingLoad(out Action load)
        {
            load = null;
            if (s_Pending.HasValue)
            {
                var index = s_Pending.Value;
                s_Pending = null;
                load = () => Load(index);
                return true;
            }
            var operation = s_Async.Find(o => o.m_Frame < Time.frameCount);
            if (operation == null) return false;
            s_Async.Remove(operation);
            load = () => Load(operation.m_Index);
            return true;
        }

        private static void Load(int index)
        {
            s_Active = new Scene(index);
            Engine.LoadScene(s_Scenes[index].build);
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Has no progress, isDone, allowSceneActivation or completed event, unlike Unity's
    /// AsyncOperation; the load it stands for happens at the end of a later frame whatever the
    /// caller does with it.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int m_Index, m_Frame;
    }

    public static class Resources
    {
        private static readonly List<(string path, Object asset)> s_Assets = new List<(string, Object)>();
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>The asset registered under path; for a component type, that component of a GameObject asset.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Trim('/');
            foreach (var (p, asset) in s_Assets)
            {
                var found = string.Equals(p, path, StringComparison.OrdinalIgnoreCase) ? As(asset, systemTypeInstance) : null;
                if (found != null) return found;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);

        /// <summary>The assets in the folder and its subfolders, in registration order.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var folder = path.Trim('/');
            var found = new List<Object>();
            foreach (var (p, asset) in s_Assets)
            {
                var o = folder.Length == 0 || p.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase) ? As(asset, systemTypeInstance) : null;
                if (o != null) found.Add(o);
            }
            return found.ToArray();
        }

        private static Object As(Object asset, Type type) =>
            type.IsInstanceOfType(asset) ? asset : asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;

        internal static void Register(string path, Object asset)
        {
            path = path.Trim('/');
            s_Assets.RemoveAll(a => string.Equals(a.path, path, StringComparison.OrdinalIgnoreCase));
            s_Assets.Add((path, asset));
        }

        internal static void Reset() => s_Assets.Clear();
    }
}

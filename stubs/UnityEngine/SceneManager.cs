// Stand-in for Unity's SceneManagement: a scene is a builder registered by name. A load takes effect at the
// end of the frame: what is not DontDestroyOnLoad is destroyed, the builder runs, then sceneLoaded is raised.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; private set; }

        internal Scene(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Only Single exists here; Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        static Scene active = new Scene("");
        static string pending;
        static AsyncOperation pendingOperation;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers a scene builder under its name (the stand-in's form of a scene in the build).</summary>
        public static void Register(string name, Action build)
        {
            builders.RemoveAll(b => b.Key == name);
            builders.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            // An unregistered name throws here, whereas Unity's LoadScene logs an error and loads
            // nothing.
            if (!builders.Any(b => b.Key == sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            pending = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            AsyncOperation op = pendingOperation;
            pending = null;
            pendingOperation = null;
            foreach (GameObject root in Engine.roots.ToList())
                if (root.scene.name != Engine.DontDestroyScene.name) Engine.DestroyNow(root);
            int index = builders.FindIndex(b => b.Key == name);
            active = new Scene(name);
            Engine.building = true;
            try
            {
                builders[index].Value();
            }
            finally
            {
                Engine.building = false;
            }
            foreach (GameObject root in Engine.roots.ToList())
                if (root.activeInHierarchy) Engine.Activate(root);
            if (op != null) op.isDone = true;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

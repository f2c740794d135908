// Stand-in for UnityEngine.SceneManagement: scenes are the host's builders, loaded by StandIn.Engine.
using System;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public readonly struct Scene
    {
        readonly int handle;
        public string name { get; }
        public int buildIndex { get; }

        internal Scene(string name, int buildIndex, int handle)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.handle = handle;
        }

        public bool IsValid() => name != null;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCountInBuildSettings => Engine.SceneCount;

        public static Scene GetActiveScene() => Engine.activeScene;

        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(() => Engine.LoadScene(sceneName));

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Queue(() => Engine.LoadScene(sceneBuildIndex));

        static AsyncOperation Queue(Action load)
        {
            var op = new AsyncOperation();
            Engine.pendingOperations.Add(op);
            load();
            return op;
        }

        internal static void RaiseLoaded(Scene old, Scene loaded)
        {
            sceneLoaded?.Invoke(loaded, LoadSceneMode.Single);
            activeSceneChanged?.Invoke(old, loaded);
        }

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            activeSceneChanged = null;
        }
    }
}

// Stand-in for UnityEngine.SceneManagement: scenes are the host's builders, loaded by StandIn.Engine.
using StandIn;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>A scene load under way: done once the scene has been built.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => !Engine.ScenePending;
    }
}

namespace UnityEngine.SceneManagement
{
    public readonly struct Scene
    {
        readonly int handle;
        public string name { get; }

        internal Scene(string name, int handle)
        {
            this.name = name;
            this.handle = handle;
        }

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;

        /// <summary>The active scene changed (the one before, the new one).</summary>
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        /// <summary>A scene was loaded: its objects are awake and enabled, none has started.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() { activeSceneChanged = null; sceneLoaded = null; }

        internal static void RaiseLoaded(Scene previous, Scene loaded)
        {
            activeSceneChanged?.Invoke(previous, loaded);
            sceneLoaded?.Invoke(loaded, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, false);

        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex, false);

        /// <summary>Loads as LoadScene does, at the end of the frame; the operation is done once it has loaded.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.LoadScene(sceneName, false);
            return new AsyncOperation();
        }
    }
}

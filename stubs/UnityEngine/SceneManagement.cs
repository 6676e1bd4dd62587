// Stand-in for the engine's (Unity's) scene manager: scenes are built by the host's registered builders.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        readonly string sceneName;

        internal Scene(int handle, string name)
        {
            this.handle = handle;
            sceneName = name;
        }

        public string name => sceneName;
        public bool IsValid() => handle != 0;
    }

    public static class SceneManager
    {
        /// <summary>Raised after a scene's objects have run Awake and OnEnable (also for the scene loaded first).</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Replaces the open scene on the next frame; only kept (DontDestroyOnLoad) objects survive.</summary>
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);


        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        internal static void Reset() => sceneLoaded = null;
    }
}

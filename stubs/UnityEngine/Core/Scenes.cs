// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes run the builders the host registered.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined in this stub, while Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    public partial struct Scene
    {
        internal int handle;
        internal Scene(int handle) { this.handle = handle; }

        public string name => Host.SceneInfo(handle).name;
        public int buildIndex => Host.SceneInfo(handle).index;
    }

    public static partial class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Host.ActiveScene;

        public static void LoadScene(int sceneBuildIndex) => Host.QueueLoad(sceneBuildIndex, false);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Host.QueueLoad(sceneBuildIndex, true);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.QueueLoad(sceneName, true);
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Host.Unload(sceneBuildIndex);

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // A non-root object is silently left where it is here, whereas Unity reports an error
            // because only root objects can be moved between scenes.
            if (go.transform.parentT is null) go.sceneHandle = scene.handle;
        }

        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        internal static void ClearEvents() => sceneLoaded = null;
    }
}

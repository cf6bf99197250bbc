// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes by name and build index,
// loaded at the start of the next frame by StubHost from what the host registered. Not Unity itself.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// A class here, so two scenes compare by reference, while Unity's Scene is a struct.
    /// </summary>
    public class Scene
    {
        internal bool loaded;
        internal Scene(string name, int buildIndex, int handle)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.handle = handle;
        }
        public string name { get; }
        public int buildIndex { get; }
        public int handle { get; }
        public bool isLoaded { get { return loaded; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; }
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { sceneLoaded?.Invoke(s, m); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }

        public static Scene GetActiveScene() { return StubHost.activeScene; }
        public static Scene GetSceneByName(string name) { return StubHost.loadedScenes.FirstOrDefault(s => s.name == name); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync(sceneBuildIndex, mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(StubHost.buildScenes[sceneBuildIndex], sceneBuildIndex, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // An unknown name gives index -1 and is still queued and loaded; Unity logs an error
            // and loads nothing.
            return Queue(sceneName, StubHost.buildScenes.IndexOf(sceneName), mode);
        }
        static AsyncOperation Queue(string name, int index, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            StubHost.pendingLoads.Add((new Scene(name, index, StubHost.nextHandle++), mode, op));
            return op;
        }
    }
}

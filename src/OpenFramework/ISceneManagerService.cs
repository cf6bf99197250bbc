/*
 * Loads scenes by name or build index, singly or additively, and hands on the engine's scene
 * loaded and unloaded events.
 */
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace OpenFramework
{
    public interface ISceneManagerService : IService
    {
        string CurrentSceneName { get; }
        void LoadSceneSingle(string sceName);
        void LoadSceneAdditive(string sceName);
        void LoadSceneSingle(int sceNum);
        void AddOnSceneLoaded(UnityAction<Scene, LoadSceneMode> callBack);
        void AddOnSceneUnLoaded(UnityAction<Scene> callBack);
    }
}

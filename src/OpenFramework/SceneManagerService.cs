/*
 * Wraps Unity's SceneManager behind the framework's service interface. Init only marks the service
 * ready, and StartService and StopService do nothing. Loads go straight to SceneManager.LoadScene
 * in single or additive mode. Callbacks are added to Unity's static scene events and are not
 * removed by this class, so they keep firing across later loads.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace OpenFramework
{
	public class SceneManagerService: ISceneManagerService
	{
        public GameContext context { get; set; }
        public bool ready
        {
            get;
            set;
        }

        public string CurrentSceneName
        {
            get
            {
                return SceneManager.GetActiveScene().name;
            }
        }

        public void StartService()
        {
        }

        public void StopService()
        {
        }

        public IEnumerator Init()
        {
            ready = true;
            yield return null;   
        }

		public void LoadSceneSingle(string sceName)
		{
			// Single mode unloads every loaded scene first; LoadScene finishes its load in the
			// next frame, not on return.
			SceneManager.LoadScene(sceName, LoadSceneMode.Single);

		}

		public void LoadSceneAdditive(string sceName)
		{
			SceneManager.LoadScene(sceName, LoadSceneMode.Additive);
		}

		public void LoadSceneSingle(int sceNum)
		{
			SceneManager.LoadScene(sceNum, LoadSceneMode.Single);
		}
		
		public void AddOnSceneLoaded(UnityAction<Scene, LoadSceneMode> callBack)
		{
			SceneManager.sceneLoaded += callBack;
		}

		public void AddOnSceneUnLoaded(UnityAction<Scene> callBack)
		{
			SceneManager.sceneUnloaded += callBack;
		}
    }
}

/*
 * Boots the game by registering the scene, input, property, save/load and game services, caching
 * each under its concrete type, and initializing the context. When the context reports ready, it
 * starts a fade whose callback picks the first scene from saved progress. It then notifies OnReady
 * listeners.
 */
using UnityEngine;
using System;
using OpenFramework;
using MrAsghar2.UI;
using MrAsghar2.Character;
using MrAsghar2.Missions;
using MrAsghar2.BlackMarket;
using MrAsghar2.WeaponSystem;


namespace MrAsghar2
{
    public class MrAsgharContext : GameContext
    {
        public GameService gameService;
        public SceneManagerService sceneManagerService;
        public PlayerPropertyService playerPropertyService;
        public SaveLoadService saveLoadService;
        public InputService inputService;

        public string lastSceneName = "sce_NewGameMap";

        string mainMenuSceneName = "sce_MainMenu";
        string firstStorySceneName = "sce_dastani_01";

        public override event OnReadyDelegate OnReady;

        public override void SetupGameContext()
        {
            // Caps rendering at 60 frames per second for the whole app.
            Application.targetFrameRate = 60;

            //register services
            Register<SceneManagerService>();
            Register<InputService>();
            Register<PlayerPropertyService>();
            Register<SaveLoadService>();
            Register<GameService>();
            
            //assign
            gameService = (GameService)GetService<IGameService>();
            // Each service is fetched by its interface and cast to the concrete class registered
            // above. If a different class were registered for that interface, the cast would throw
            // InvalidCastException.
            sceneManagerService = (SceneManagerService)GetService<ISceneManagerService>();
            playerPropertyService = (PlayerPropertyService)GetService<IPlayerPropertyService>();
            saveLoadService = (SaveLoadService)GetService<ISaveLoadService>();
            inputService = (InputService)GetService<IInputService>();

            //init it
            Init(this);
        }

        protected override void OnReadyCallback()
        {

            FadeInOutController.Instance.FadeIn(new Action(()=>
            {
                #region game service result
                // A player whose PlayerPrefs key "dastani_01_completed" is not 1 starts in the
                // first story scene with the screen kept awake. Everyone else goes to the main
                // menu, where the device may sleep after 300 seconds without input.
                if(!saveLoadService.LoadCinematicPassed("dastani_01_completed"))
                {
                    sceneManagerService.LoadSceneSingle(firstStorySceneName);
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                }
                else
                {
                    sceneManagerService.LoadSceneSingle(mainMenuSceneName);
                    Screen.sleepTimeout = 300;
                }
                #endregion
            }), 1.3f, 0.7f);


            

            FadeInOutController.Instance.AutomaticSceneLoadedFadeOut(true);

            #region Notify all listeners that context is ready
            // Listeners are notified after the fade has been requested; the scene choice itself
            // happens inside the fade callback.
            if (OnReady != null)
                OnReady();
            #endregion

        }
    }

}

/*
 * Pauses and resumes a level through the pause panel, and sends the player back to the map scenes.
 * Pausing sets Time.timeScale to 0 and resuming sets it to 1. Each then invokes its optional
 * callback, so listeners run after the panel and time scale have already changed.
 */
using OpenFramework;
using Sky.Audio;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class LevelPauseMenuController : MonoService
    {
        public Action onPauseMenuOpen;
        public Action onPauseMenuClose;

        public GameObject pauseMenuPanel;

        [Space(7)]
        public Button pauseBtn;
        public Button resumeBtn;
        public Button menuBtn;
        [HideInInspector]
        public bool locked;
        MrAsgharContext asgharContext;

        private void Start()
        {
            asgharContext = (MrAsgharContext)context;

            pauseBtn.onClick.AddListener(OpenPauseMenu);
            resumeBtn.onClick.AddListener(ClosePauseMenu);
            menuBtn.onClick.AddListener(GoToMenu);
        }

        public void OpenPauseMenu()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            pauseMenuPanel.SetActive(true);
            // Stops scaled time for every script, so Update logic driven by Time.deltaTime halts
            // while the panel is open.
            Time.timeScale = 0f;

            onPauseMenuOpen?.Invoke();
        }

        public void ClosePauseMenu()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            pauseMenuPanel.SetActive(false);
            Time.timeScale = 1;
            onPauseMenuClose?.Invoke();
        }

        public void GoToMenu()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            // Time.timeScale is global and persists across scene loads, so it is reset before
            // leaving. Otherwise the loaded scenes would begin frozen.
            Time.timeScale = 1f;

            AdadPlugin adad = new AdadPlugin();
            adad.DisableBannerAds();
            
            // When the fade callback runs, sce_Minigame replaces the open scenes and
            // sce_NewGameMap is added on top.
            FadeInOutController.Instance.FadeIn(() =>
            {
                asgharContext.sceneManagerService.LoadSceneSingle("sce_Minigame");
                asgharContext.sceneManagerService.LoadSceneAdditive("sce_NewGameMap");
            }, 0.5f);
        }

    }
}

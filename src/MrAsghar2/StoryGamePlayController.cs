/*
 * Runs the first story scene's three timelines on one PlayableDirector. The first plays on load
 * unless it was already played this session. The player controller starts the second after the
 * pipe is taken. The last follows the second automatically. Update detects each timeline's end by
 * polling director time, and a flag per part makes each end run once. When the last part finishes,
 * progress is saved and the minigame and map scenes load. The static partOnePlayed outlives a
 * Retry reload, so the first cinematic is not replayed.
 */
using Sky.Audio;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace MrAsghar2
{
    public class StoryGamePlayController : OpenFramework.MonoService
    {
        public static StoryGamePlayController instance = null;
        public static bool partOnePassed = false;
        public static bool partOnePlayed = false;
        public PlayableDirector director;

        [Space(7f)]
        public PlayableAsset storyFirstPart;
        public PlayableAsset storySecondPart;
        public PlayableAsset storyLastPart;

        [Space(7f)]
        public GameObject storyCamera;
        public GameObject storyCamera2;
        public GameObject gameplayCamera;

        [Space(7f)]
        public GameObject gameOverPanel;

        public Button retryButton;

        [Space(7f)]
        public Button skipBtn;

        [Space(7f)]
        [SerializeField]
        GameObject pipeBackLight;


        bool firstCinematicPlaying;
        bool secondCinematicPlaying;
        bool lastCinematicPlaying;

        MrAsgharContext asgharContext;
        void Awake()
        {
            instance = this;
            // Assumes the framework context is a MrAsgharContext. A different type throws an
            // InvalidCastException here.
            asgharContext = (MrAsgharContext)OpenFramework.MonoService.context;
            // Playback is started from Start rather than on awake. With wrap mode None, a timeline
            // neither loops nor holds its last frame.
            director.playOnAwake = false;
            director.extrapolationMode = DirectorWrapMode.None;
        }
        IEnumerator Start()
        {
            AudioContext2D.Instance.StopMusic();
            AudioContext2D.Instance.PlayMusic("MenuMusic", 0, true);

            partOnePassed = asgharContext.saveLoadService.LoadCinematicPassed("dastani_01_part1");
            // The skip button appears only once the first part has been saved as passed.
            if (partOnePassed) skipBtn.gameObject.SetActive(true); else skipBtn.gameObject.SetActive(false);
            skipBtn.onClick.AddListener(Skip);

            retryButton.onClick.AddListener(Retry);
            // True once the first cinematic has finished or been skipped in this session. A Retry
            // reload then goes straight to gameplay.
            if (partOnePlayed)
            {
                storyCamera.SetActive(false);
                storyCamera2.SetActive(false);
                gameplayCamera.SetActive(true);
            }
            else
            {
                storyCamera.SetActive(true);
                storyCamera2.SetActive(false);
                gameplayCamera.SetActive(false);
                yield return new WaitForSeconds(.15f);
                director.Play(storyFirstPart);
                firstCinematicPlaying = true;
            }
        }
        public void PlaySecondCinematic()
        {
            // Skip handles only the first cinematic, so the button is hidden for the rest.
            skipBtn.gameObject.SetActive(false);
            FadeInOutController.Instance.FadeIn(() =>
            {
                storyCamera.SetActive(true);
                gameplayCamera.SetActive(false);
                director.Play(storySecondPart);
                secondCinematicPlaying = true;
                FadeInOutController.Instance.FadeOut(.5f);
            }, .5f);
        }
        void Update()
        {
            // A part counts as finished 0.1 seconds before its end. For example, a 12-second
            // timeline ends once time reaches 11.9.
            if (director.time >=
                director.duration - 0.1f)
            {
                if (firstCinematicPlaying)
                {
                    firstCinematicPlaying = false;
                    // Only a first cinematic that plays to the end is saved as passed. Skip does
                    // not save it.
                    asgharContext.saveLoadService.SaveCinematicPassed("dastani_01_part1");

                    partOnePlayed = true;
                    partOnePassed = true;
                    FadeInOutController.Instance.FadeIn(() =>
                    {
                        storyCamera.SetActive(false);
                        gameplayCamera.SetActive(true);
                        FadeInOutController.Instance.FadeOut(.5f);
                    }, .5f);
                }
                else if (secondCinematicPlaying)
                {
                    secondCinematicPlaying = false;
                    FadeInOutController.Instance.FadeIn(() =>
                    {
                        storyCamera.SetActive(false);
                        storyCamera2.SetActive(true);
                        // The last part plays through storyCamera2 instead of storyCamera.
                        director.Play(storyLastPart);
                        lastCinematicPlaying = true;
                        FadeInOutController.Instance.FadeOut(.5f);
                    }, .5f, .5f);
                }
                else if (lastCinematicPlaying)
                {
                    lastCinematicPlaying = false;
                    asgharContext.saveLoadService.SaveCinematicPassed("dastani_01_completed");
                    FadeInOutController.Instance.FadeIn(() =>
                    {
                        // The single load replaces the open scenes, and the map scene is then
                        // added on top.
                        asgharContext.sceneManagerService.LoadSceneSingle("sce_Minigame");
                        asgharContext.sceneManagerService.LoadSceneAdditive("sce_NewGameMap");
                    }, .5f, .5f);
                }
            }
        }
        public void GameOver(float delay)
        {
            // StartCoroutine by string requires the name to match cGameOver exactly.
            StartCoroutine("cGameOver", delay);
        }
        IEnumerator cGameOver(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.gameOverPanel.SetActive(true);
        }
        public void Retry()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            // Reloads this scene by name, and the static flags keep their values across the
            // reload.
            asgharContext.sceneManagerService.LoadSceneSingle("sce_dastani_01");
        }
        void Skip()
        {
            // Skip acts only while the first cinematic is running.
            if (firstCinematicPlaying)
            {
                partOnePlayed = true;
                firstCinematicPlaying = false;
                FadeInOutController.Instance.FadeIn(() =>
                {
                    director.Stop();
                    storyCamera.SetActive(false);
                    gameplayCamera.SetActive(true);
                    FadeInOutController.Instance.FadeOut(.5f);
                }, .5f);
            }
        }
        public void SetActivePipeBackLight(bool active)
        {
            // The check lets scenes without a pipe back light call this safely.
            if (pipeBackLight)
            {
                pipeBackLight.SetActive(active);
            }
        }
    }
}

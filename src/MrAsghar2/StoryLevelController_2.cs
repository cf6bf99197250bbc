/*
 * Plays a level's opening timeline, then hands control to gameplay by resuming the timer and
 * calling OnClosePowerUpPanel. The zombie's death starts the second timeline, and its end sets the
 * game end. As in the other story controllers, Update treats a timeline as finished once director
 * time is within 0.1 seconds of its duration. The flags make each end run once.
 */
using MrAsghar2.GamePlay;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

namespace MrAsghar2
{
    public class StoryLevelController_2 : MonoBehaviour
    {
        public static StoryLevelController_2 instance;

        public PlayableDirector director;

        public LevelController levelController;

        [Space(7f)]
        public PlayableAsset storyFirstPart;
        public PlayableAsset storySecondPart;

        [Space(7f)]
        public GameObject storyCamera;
        public GameObject gameplayCamera;

        [Space(7f)]
        public EnemyController zombieCtrl; 
        bool firstCinematicPlaying;
        bool secondCinematicPlaying;

        void Awake()
        {
            instance = this;
            // Playback is started from Start rather than on awake, and the timeline neither loops
            // nor holds at its end.
            director.playOnAwake = false;
            director.extrapolationMode = DirectorWrapMode.None;
        }
        IEnumerator Start()
        {
            storyCamera.SetActive(true);
            gameplayCamera.SetActive(false);
            yield return new WaitForSeconds(.15f);
            director.Play(storyFirstPart);
            firstCinematicPlaying = true;
            // The death handler is attached only after the first cinematic starts. A death before
            // that point does not trigger the second cinematic.
            zombieCtrl.OnDead += OnZombieDead;
        }
        void Update()
        {
            if (director.time >=
                director.duration - 0.1f)
            {
                if (firstCinematicPlaying)
                {
                    firstCinematicPlaying = false;
                    FadeInOutController.Instance.FadeIn(() =>
                    {
                        storyCamera.SetActive(false);
                        gameplayCamera.SetActive(true);
                        FadeInOutController.Instance.FadeOut(() =>
                        {
                            levelController.SetTimerPause(false);
                            // Gameplay resumes only after the fade-out, and the timer is unpaused
                            // before the power-up panel is closed.
                            levelController.OnClosePowerUpPanel();
                        }, .5f);
                    }, .5f);
                }
                else if (secondCinematicPlaying)
                {
                    secondCinematicPlaying = false;
                    FadeInOutController.Instance.FadeIn(() =>
                    {
                        storyCamera.SetActive(false);
                        gameplayCamera.SetActive(true);
                        FadeInOutController.Instance.FadeOut(.5f);
                        levelController.SetGameEnd(true);
                    }, .5f, .5f);
                }
            }
        }
        public void PlaySecondCinematic()
        {
            // The timer stays paused through the second cinematic, since only the game end follows
            // it.
            levelController.SetTimerPause(true);
            FadeInOutController.Instance.FadeIn(() =>
            {
                storyCamera.SetActive(true);
                gameplayCamera.SetActive(false);
                director.Play(storySecondPart);
                // The end check is armed only after the fade-out completes, not when playback
                // starts.
                FadeInOutController.Instance.FadeOut(() => secondCinematicPlaying = true, .5f);
            }, .5f);
        }

        void OnZombieDead() => PlaySecondCinematic();
    }
}

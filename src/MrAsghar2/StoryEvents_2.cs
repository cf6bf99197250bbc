/*
 * Sequences the two story beats of a level. Reaching toStorySpot plays story 0, and the zombie's
 * death plays story 1. Each beat pauses the level timer, fades to black, switches to the story
 * camera, and plays the story through StoryLevelsController. EndStory_PartOne returns to gameplay,
 * advances the level part, and resumes the timer. EndStory_PartTwo returns to gameplay and ends
 * the game.
 */
using MrAsghar2.GamePlay;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace MrAsghar2
{
    public class StoryEvents_2 : MonoBehaviour
    {
        public LevelController levelController;
        public StoryLevelsController storyLevelController;

        [Space(7f)]
        public LevelSpot toStorySpot;

        [Space(7f)]
        public EnemyController zombieCtrl;

        void Awake()
        {
            // Awake runs before any Start, so a StoryLevelsController that auto-plays a story can
            // still switch to the story camera afterward.
            storyLevelController.SwitchToGamePlayCamera();
        }
        IEnumerator Start()
        {
            // The handlers are attached before the wait, and the level timer resumes 0.1 seconds
            // later.
            zombieCtrl.OnDead += OnZombieDead;
            toStorySpot.OnReachHere += StartStory_PartOne;
            yield return new WaitForSeconds(0.1f);
            levelController.SetTimerPause(false);
        }
        void OnZombieDead() => StartStory_PartTwo();
        void StartStory_PartOne()
        {
            levelController.SetTimerPause(true);
            // The camera is switched while the screen is black, and the story starts only once the
            // fade-out has finished.
            FadeInOutController.Instance.FadeIn(() =>
            {
                storyLevelController.SwitchToStoryCamera();
                FadeInOutController.Instance.FadeOut(() => storyLevelController.PlayStory(0), .5f);
            }, .5f);
        }
        public void StartStory_PartTwo()
        {
            levelController.SetTimerPause(true);
            FadeInOutController.Instance.FadeIn(() =>
            {
                storyLevelController.SwitchToStoryCamera();
                FadeInOutController.Instance.FadeOut(() => storyLevelController.PlayStory(1), .5f);
            }, .5f);
        }
        public void EndStory_PartOne()
        {
            FadeInOutController.Instance.FadeIn(() =>
            {
                storyLevelController.SwitchToGamePlayCamera();
                // The level part advances while the screen is still black. The timer resumes only
                // after the fade-out.
                levelController.GoToNextPart_NoFade();
                FadeInOutController.Instance.FadeOut(() => levelController.SetTimerPause(false), .5f, .5f);
            }, .5f);
        }
        public void EndStory_PartTwo()
        {
            FadeInOutController.Instance.FadeIn(() =>
            {
                storyLevelController.SwitchToGamePlayCamera();
                FadeInOutController.Instance.FadeOut(.5f);
                // The game end is set while the fade-out is still running.
                levelController.SetGameEnd(true);
            }, .5f);
        }
    }
}

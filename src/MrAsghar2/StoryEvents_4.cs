/*
 * Plays story 0 when the player reaches toStorySpot, pausing the level timer and fading to the
 * story camera. EndStory fades back to the gameplay camera and sets the game end after the
 * fade-out.
 */
using MrAsghar2.GamePlay;
using System.Collections;
using UnityEngine;

namespace MrAsghar2
{
    public class StoryEvents_4 : MonoBehaviour
    {
        public LevelController levelController;
        public StoryLevelsController storyLevelController;
        public LevelSpot toStorySpot;

        void Awake()
        {
            // Runs in Awake so the gameplay camera is active before any Start runs.
            storyLevelController.SwitchToGamePlayCamera();
        }
        IEnumerator Start()
        {
            toStorySpot.OnReachHere += GoToStory;
            yield return new WaitForSeconds(0.1f);
            levelController.SetTimerPause(false);
        }
        void GoToStory()
        {
            levelController.SetTimerPause(true);
            FadeInOutController.Instance.FadeIn(() =>
            {
                storyLevelController.SwitchToStoryCamera();
                FadeInOutController.Instance.FadeOut(() => storyLevelController.PlayStory(0), .5f);
            }, .5f);
        }
        public void EndStory()
        {
            FadeInOutController.Instance.FadeIn(() =>
            {
                storyLevelController.SwitchToGamePlayCamera();

                FadeInOutController.Instance.FadeOut(() => levelController.SetGameEnd(true), .5f);
            }, .5f);
        }
    }
}

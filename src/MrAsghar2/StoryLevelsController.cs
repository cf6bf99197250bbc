/*
 * Plays an indexed list of timelines on one director, each with its own start and end events, and
 * switches between the story and gameplay cameras. Scene scripts call PlayStory and the camera
 * switches. Update fires the current entry's onEnd once its timeline is within 0.1 seconds of the
 * end. If startStory is set, entry 0 plays automatically after a 0.15-second delay.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace MrAsghar2
{
    /// <summary>
    /// One playable entry. onStart fires right after Play, and onEnd fires once the end is
    /// detected.
    /// </summary>
    [Serializable]
    public class PlayableStories
    {
        public PlayableAsset playable;
        public UnityEvent onStart;
        public UnityEvent onEnd;
    }
    public class StoryLevelsController : MonoBehaviour
    {
        public static StoryLevelsController instance;

        public PlayableDirector director;

        [Space(7f)]
        public bool startStory;

        [Space(7f)]
        public PlayableStories[] playableStories;

        [Space(7f)]
        public GameObject storyCamera;
        public GameObject gameplayCamera;

        bool cinematicPlaying;

        int cinematicNum;

        void Awake()
        {
            instance = this;
            director.playOnAwake = false;
            director.extrapolationMode = DirectorWrapMode.None;
        }
        IEnumerator Start()
        {
            // An empty array skips the automatic story even when startStory is set.
            if (startStory == true && playableStories.Length > 0)
            {
                SwitchToStoryCamera();
                yield return new WaitForSeconds(.15f);
                director.Play(playableStories[0].playable);
                playableStories[0].onStart.Invoke();
                cinematicPlaying = true;
            }
        }
        void Update()
        {
            if (cinematicPlaying)
            if (director.time >=
                director.duration - 0.1f)
            {
                playableStories[cinematicNum].onEnd.Invoke();
                cinematicPlaying = false;
            }
        }
        /// <summary>
        /// num must be a valid index, or array access throws IndexOutOfRangeException. cinematicNum
        /// records which entry's onEnd Update fires.
        /// </summary>
        public void PlayStory(int num)
        {
            cinematicNum = num;
            director.Play(playableStories[num].playable);
            playableStories[num].onStart.Invoke();
            cinematicPlaying = true;
        }
        public void SwitchToGamePlayCamera()
        {
            storyCamera.SetActive(false);
            gameplayCamera.SetActive(true);
        }
        public void SwitchToStoryCamera()
        {
            storyCamera.SetActive(true);
            gameplayCamera.SetActive(false);
        }
    }
}

/*
 * Plays a chain of dialog clips one after another. Play starts the first clip and a coroutine that
 * polls every checkRate seconds. Each poll compares the wall-clock time since the clip began with
 * the clip's length plus clipLenghtOffsetMiliSe. Once that time has passed, the finished clip's
 * audio data is unloaded and the next clip starts. After the last clip, the end callback runs and
 * the chain stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Sky.Audio
{
    public class MapStoryDialogManager : MonoBehaviour
    {
        #region Publics
        public static MapStoryDialogManager instance;
        public List<DialogChain> chainDialogs = new List<DialogChain>();
        #endregion

        #region Privates
        private bool playingChain;
        private DialogChain currentDialogChain;
        private int currentChainIndex;
        private int currentClipIndex;
        private float currentPlayingClipLengthMiliSe;
        private DateTime startPlayingTime;
        /// <summary>
        /// Polling interval, so a clip can run up to this long past its threshold before the next
        /// one starts.
        /// </summary>
        private float checkRate = 0.15f; // seconds

        /// <summary>
        /// Extra gap after each clip: a 2.4 second clip waits 2400 + 150 = 2550 ms before the next
        /// one starts.
        /// </summary>
        private float clipLenghtOffsetMiliSe = 150f;

        private UnityAction endCallBack; 
        #endregion

        #region Monobehaviours
        private void Awake()
        {
            instance = this;
        } 
        #endregion

        #region Methods
        /// <summary>
        /// Ignored while a chain is playing, including its callback. An out-of-range chainIndex or
        /// an empty dialog list throws.
        /// </summary>
        public void Play(int chainIndex, UnityAction endCallBack)
        {
            if (!playingChain)
            {
                this.endCallBack = endCallBack;
                currentChainIndex = chainIndex;
                currentDialogChain = chainDialogs[currentChainIndex];
                currentClipIndex = 0;
                startPlayingTime = DateTime.UtcNow;

                currentPlayingClipLengthMiliSe = currentDialogChain.dialogs[currentClipIndex].length * 1000f + clipLenghtOffsetMiliSe;

                AudioContext2D.Instance.PlayExternalDialog(currentDialogChain.dialogs[currentClipIndex],true);

                playingChain = true;

                StartCoroutine("cPlay");
            }
        }

        IEnumerator cPlay()
        {
            while (playingChain)
            {
                // Uses DateTime.UtcNow, so clip timing follows real time even though
                // WaitForSeconds follows scaled game time.
                TimeSpan t = DateTime.UtcNow - startPlayingTime;
                if(t.TotalMilliseconds >= currentPlayingClipLengthMiliSe)
                {
                    currentDialogChain.dialogs[currentClipIndex].UnloadAudioData();
                    if (currentClipIndex < currentDialogChain.dialogs.Length -1)
                    {
                        currentClipIndex++;
                        startPlayingTime = DateTime.UtcNow;
                        currentPlayingClipLengthMiliSe = currentDialogChain.dialogs[currentClipIndex].length * 1000f + clipLenghtOffsetMiliSe;
                        AudioContext2D.Instance.PlayExternalDialog(currentDialogChain.dialogs[currentClipIndex],true);
                    }
                    else
                    {
                        if (endCallBack != null) endCallBack();
                        playingChain = false;
                    }
                }
                yield return new WaitForSeconds(checkRate);
            }
        } 
        #endregion
    }
}

/*
 * Records an audio clip together with its float expTime value.
 */
using UnityEngine;

namespace Sky.Audio
{
    [System.Serializable]
    public struct PlayedAudio
    {
        public AudioClip audio;
        public float expTime;
    }
}

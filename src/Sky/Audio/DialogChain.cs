/*
 * Serializable holder for an array of dialog audio clips.
 */
using UnityEngine;

namespace Sky.Audio
{
    [System.Serializable]
    public class DialogChain
    {
        public AudioClip[] dialogs;
    }
}

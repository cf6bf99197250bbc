/*
 * An Inspector-editable asset, made from the Create menu, that pairs each audio name and AudioType
 * with a clip, together with a resource path string.
 */
using UnityEngine;
using System;
 
namespace OpenAudio.Database
{
    [CreateAssetMenu(menuName = "Audio Database")]
    public class AudioDatabase : ScriptableObject
    {
        public string ResourcePath;
        public System.Collections.Generic.List<AudioDatabaseItem> audioDBItems = new System.Collections.Generic.List<AudioDatabaseItem>();
    }
    
    [Serializable]
    public class AudioDatabaseItem
    {
        public string audioName;
        public AudioType type;
        public AudioClip audioClip;
    }
}

/*
 * Plays named groups of clips on the sound-effect, music and dialog channels, and on extra channels
 * made by name. Kept across scenes; a missing one is made on first use. A group name that is not
 * there (or a clip index outside the group) is logged and ignored. A clip of a Rare group is not
 * started again while it still sounds, and a dialog does not cut into the one playing, unless forced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sky.Audio
{
    /// <summary>
    /// AudioGroup is looked up by name and type together, so an SFX group and a Music group may
    /// share one name.
    /// </summary>
    public class AudioContext2D : MonoBehaviour
    {
        [System.Serializable]
        public class AudioGroup
        {
            public string name;
            public AudioType type;
            /// <summary>
            /// Only Rare groups are throttled by the playedAudios check in the private PlaySFX;
            /// Frequent clips may overlap freely.
            /// </summary>
            public AudioCondition condition = AudioCondition.Frequent;
            /// <summary>
            /// Read only by the private SFX path. Music and extra channels take their loop flag as
            /// a parameter, and dialogs never loop.
            /// </summary>
            public bool loop;
            public AudioClip[] clips;
            /// <summary>
            /// This is the cursor for sequential selection, advanced by Select. As an internal
            /// field it is not serialized by Unity, so it starts at 0 for each instance.
            /// </summary>
            internal int next;
        }

        #region Publics
        /// <summary>
        /// The volumes are static so they outlive any one instance, and Awake applies them to the
        /// sources of a newly made one.
        /// </summary>
        public static float musicVolume = 1f;
        public static float sfxVolume = 1f;
        public AudioSource sfxSource;
        public AudioSource musicSource;
        public AudioSource dialogSource;
        public List<AudioGroup> groups = new List<AudioGroup>();
        public float dialogFadeDuration = 0.5f;

        public static AudioContext2D Instance
        {
            get
            {
                if (instance == null)
                {
                    // The new component's Awake runs inside AddComponent and assigns instance, so
                    // the getter can return it on the next line.
                    instance = FindObjectOfType<AudioContext2D>();
                    if (instance == null)
                        new GameObject("AudioContext2D").AddComponent<AudioContext2D>();
                }
                return instance;
            }
        }
        #endregion

        #region Privates
        static AudioContext2D instance;
        static float dialogVolume = 1f;
        List<PlayedAudio> playedAudios = new List<PlayedAudio>();
        Dictionary<string, AudioSource> others = new Dictionary<string, AudioSource>();
        /// <summary>
        /// Generation counter for dialog fades. Each play, stop or volume change on the dialog
        /// channel bumps it, so a fade coroutine started earlier sees a different id and quits.
        /// </summary>
        int dialogFadeId;
        #endregion

        #region Monobehaviours
        void Awake()
        {
            // A second copy, for example one placed in a scene loaded later, destroys itself so
            // the first instance stays the only one.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            // Missing sources are added to this GameObject, so they survive scene loads with it.
            if (sfxSource == null) sfxSource = gameObject.AddComponent<AudioSource>();
            if (musicSource == null) musicSource = gameObject.AddComponent<AudioSource>();
            if (dialogSource == null) dialogSource = gameObject.AddComponent<AudioSource>();
            sfxSource.volume = sfxVolume;
            musicSource.volume = musicVolume;
            dialogSource.volume = dialogVolume;
        }
        #endregion

        #region Play
        public void PlaySFX(SFXType type, int index)
        {
            // The enum name is the group name, so SFXType.RareUI plays the SFX group named
            // "RareUI".
            PlaySFX(type.ToString(), index);
        }

        public void PlaySFX(string groupName, AudioSelectType select, bool force = false)
        {
            AudioGroup group = Find(groupName, AudioType.SFX);
            if (group != null) PlaySFX(group, Select(group, select), force);
        }

        public void PlaySFX(string groupName, int index = 0, bool force = false)
        {
            AudioGroup group = Find(groupName, AudioType.SFX);
            if (group != null) PlaySFX(group, index, force);
        }

        public void PlayDialog(string groupName, AudioSelectType select, bool force = false)
        {
            AudioGroup group = Find(groupName, AudioType.Dialog);
            // Group dialogs go through PlayExternalDialog, so they follow the same no-interrupt
            // rule.
            if (group != null) PlayExternalDialog(Clip(group, Select(group, select)), force);
        }

        public void PlayDialog(string groupName, int index = 0, bool force = false)
        {
            AudioGroup group = Find(groupName, AudioType.Dialog);
            if (group != null) PlayExternalDialog(Clip(group, index), force);
        }

        // Plays a clip that belongs to no group on the dialog channel; force cuts the playing dialog.
        public void PlayExternalDialog(AudioClip clip, bool force)
        {
            // A null clip has already been logged by Clip. When a dialog is playing and force is
            // false, the request is dropped and not queued.
            if (clip == null || (dialogSource.isPlaying && !force))
                return;
            // Bumping the id ends any fade in progress, which would otherwise stop the new clip or
            // keep lowering its volume.
            dialogFadeId++;
            dialogSource.Stop();
            // Restores the volume that an interrupted fade may have left lowered.
            dialogSource.volume = dialogVolume;
            dialogSource.clip = clip;
            dialogSource.loop = false;
            dialogSource.Play();
        }

        public void PlayMusic(string groupName, int index, bool loop)
        {
            AudioGroup group = Find(groupName, AudioType.Music);
            AudioClip clip = group == null ? null : Clip(group, index);
            if (clip == null)
                return;
            // Loop is set before the same-clip check, so the current track's looping can change
            // without a restart.
            musicSource.loop = loop;
            if (musicSource.clip == clip && musicSource.isPlaying)
                return;
            musicSource.clip = clip;
            musicSource.Play();
        }

        // Plays a sound-effect clip on its own channel, made on first use, stopped by StopOther.
        public void Play(string channelName, string groupName, int index, bool loop)
        {
            AudioGroup group = Find(groupName, AudioType.SFX);
            AudioClip clip = group == null ? null : Clip(group, index);
            if (clip == null)
                return;
            AudioSource channel;
            // The null test also catches a channel whose AudioSource component has been destroyed.
            // In that case a fresh one replaces it under the same name.
            if (!others.TryGetValue(channelName, out channel) || channel == null)
                others[channelName] = channel = gameObject.AddComponent<AudioSource>();
            // Extra channels follow the SFX volume, and SetSFXVolume updates them as well.
            channel.volume = sfxVolume;
            channel.clip = clip;
            channel.loop = loop;
            channel.Play();
        }
        #endregion

        #region Stop
        public void StopSFX()
        {
            sfxSource.Stop();
            // Clearing the clip drops a looping group's sound. Clearing playedAudios lets Rare
            // clips play again at once.
            sfxSource.clip = null;
            playedAudios.Clear();
        }

        public void StopMusic()
        {
            // The clip is kept, but isPlaying becomes false, so PlayMusic with the same clip
            // starts it again.
            musicSource.Stop();
        }

        public void StopOther()
        {
            foreach (AudioSource channel in others.Values)
                if (channel != null) channel.Stop();
        }

        public void StopDialog(bool fadeOut = false)
        {
            // Bumped even without a fade, so a fade already running stops adjusting the source.
            dialogFadeId++;
            if (fadeOut && dialogSource.isPlaying)
                StartCoroutine(cFadeDialog(dialogFadeId));
            else
                dialogSource.Stop();
        }

        IEnumerator cFadeDialog(int id)
        {
            float start = dialogSource.volume;
            // Unscaled time keeps the fade going while Time.timeScale is 0. For example, with
            // duration 0.5 and t = 0.25, volume is half of start.
            for (float t = 0; t < dialogFadeDuration; t += Time.unscaledDeltaTime)
            {
                if (id != dialogFadeId) yield break;
                dialogSource.volume = start * (1f - t / dialogFadeDuration);
                yield return null;
            }
            // Checked again after the loop, because a play or volume change in the last frame must
            // not be stopped.
            if (id != dialogFadeId) yield break;
            dialogSource.Stop();
            // The full dialog volume is put back so the next dialog is not silent.
            dialogSource.volume = dialogVolume;
        }
        #endregion

        #region Volume
        public void SetMusicVolume(float volume)
        {
            musicVolume = volume;
            musicSource.volume = volume;
        }

        public void SetSFXVolume(float volume)
        {
            sfxVolume = volume;
            sfxSource.volume = volume;
            foreach (AudioSource channel in others.Values)
                if (channel != null) channel.volume = volume;
        }

        public void SetDialogVolume(float volume)
        {
            dialogVolume = volume;
            // Cancels a running fade, which would otherwise keep overwriting the new volume each
            // frame.
            dialogFadeId++;
            dialogSource.volume = volume;
        }
        #endregion

        #region Helpers
        void PlaySFX(AudioGroup group, int index, bool force)
        {
            AudioClip clip = Clip(group, index);
            if (clip == null)
                return;
            // A looping group takes over sfxSource's own clip, replacing any earlier loop. It
            // bypasses the Rare check; StopSFX ends it.
            if (group.loop)
            {
                sfxSource.clip = clip;
                sfxSource.loop = true;
                sfxSource.Play();
                return;
            }
            float now = Time.realtimeSinceStartup;
            // Entries past their end time are dropped first, so only clips still sounding can
            // block.
            playedAudios.RemoveAll(p => p.expTime <= now);
            if (group.condition == AudioCondition.Rare)
            {
                // Throttling is per clip. A 2 s clip played at t = 10 gets expTime 12, so a
                // request at 11 is skipped unless forced; at 12 the entry is removed and the clip
                // plays.
                if (!force && playedAudios.Exists(p => p.audio == clip))
                    return;
                // A forced play still records its own end time.
                playedAudios.Add(new PlayedAudio { audio = clip, expTime = now + clip.length });
            }
            // PlayOneShot lets several effects overlap on the one source without replacing its
            // clip.
            sfxSource.PlayOneShot(clip);
        }

        AudioGroup Find(string groupName, AudioType type)
        {
            AudioGroup group = groups.Find(g => g.name == groupName && g.type == type);
            if (group == null)
                Debug.LogWarning("AudioContext2D: no " + type + " group " + groupName);
            return group;
        }

        AudioClip Clip(AudioGroup group, int index)
        {
            // Covers a missing array, an index out of range and an empty slot. Every play path
            // stops on the null this returns.
            if (group.clips == null || index < 0 || index >= group.clips.Length || group.clips[index] == null)
            {
                Debug.LogWarning("AudioContext2D: no clip " + index + " in group " + group.name);
                return null;
            }
            return group.clips[index];
        }

        int Select(AudioGroup group, AudioSelectType select)
        {
            // An empty group yields 0, which Clip then rejects with a warning.
            int count = group.clips == null ? 0 : group.clips.Length;
            if (count == 0)
                return 0;
            if (select == AudioSelectType.Random)
                return Random.Range(0, count);
            // The modulo keeps the cursor valid if clips shrank. With 3 clips it yields 0, 1, 2,
            // then 3 % 3 = 0.
            int index = group.next % count;
            group.next = index + 1;
            return index;
        }
        #endregion
    }
}

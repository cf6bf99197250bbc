/*
 * The sample audio service. Init loads the AudioDatabase from Resources and gives each entry an
 * AudioSource on the context's object, holding the entry's clip (or, without one, the clip named
 * audioName under the database's ResourcePath). Play and Stop act on the source of the given type.
 */
using System.Collections;
using System.Collections.Generic;
using OpenAudio.Database;
using OpenFramework;
using UnityEngine;
using AudioType = OpenAudio.AudioType;

public class MyAudioService : IAudioService<AudioType>
{
    private const string databasePath = "AudioDatabase";
    private readonly Dictionary<AudioType, AudioSource> sources = new Dictionary<AudioType, AudioSource>();

    public GameContext context { get; set; }
    public bool ready { get; set; }

    public IEnumerator Init()
    {
        AudioDatabase database = Resources.Load<AudioDatabase>(databasePath);
        if (database == null)
            Debug.Log("MyAudioService: no audio database at " + databasePath);
        else
        {
            foreach (AudioDatabaseItem item in database.audioDBItems)
            {
                AudioSource source = context.gameObject.AddComponent<AudioSource>();
                source.clip = item.audioClip != null ? item.audioClip : Resources.Load<AudioClip>(database.ResourcePath + item.audioName);
                sources[item.type] = source;
            }
        }
        ready = true;
        yield return null;
    }

    public void Play(AudioType type, bool loop)
    {
        AudioSource source;
        if (!sources.TryGetValue(type, out source))
        {
            Debug.Log("MyAudioService: no audio for " + type);
            return;
        }
        source.loop = loop;
        source.Play();
    }

    public void Stop(AudioType type)
    {
        AudioSource source;
        if (sources.TryGetValue(type, out source))
            source.Stop();
    }

    public void StartService()
    {
    }

    public void StopService()
    {
    }
}

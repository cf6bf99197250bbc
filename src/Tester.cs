/*
 * Pressing Q plays audio1 through the audio service fetched in Awake from MonoService.context. A
 * null context or a service of another type throws there.
 */
using OpenAudio;
using OpenFramework;
using UnityEngine;
using AudioType = OpenAudio.AudioType;

public class Tester : MonoService
{
    private MyAudioService _audio;

    private void Awake()
    {
        _audio = (MyAudioService) context.GetService<IAudioService<AudioType>>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            _audio.Play(AudioType.audio1, false);
        }
    }
}

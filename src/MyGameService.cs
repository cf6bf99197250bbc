/*
 * The sample game service. Its intro starts the main theme, looping, through the context's audio
 * service, waits a frame and enters the running phase.
 */
using System.Collections;
using OpenFramework;
using UnityEngine;
using AudioType = OpenAudio.AudioType;

public class MyGameService : IGameService
{
    public GameContext context { get; set; }
    public bool ready { get; set; }

    public IEnumerator Init()
    {
        ready = true;
        yield return null;
    }

    public IEnumerator Intro()
    {
        context.GetService<IAudioService<AudioType>>().Play(AudioType.main_theme, true);
        yield return null;
        Running();
    }

    public void Running()
    {
        Debug.Log("MyGameService: running");
    }

    public void Finished()
    {
        Debug.Log("MyGameService: finished");
    }

    public void StartService()
    {
    }

    public void StopService()
    {
    }
}

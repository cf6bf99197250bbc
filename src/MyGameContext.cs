/*
 * Registers the game, audio and particle services, then initialises the context. When the context
 * reports ready, the game service's Intro coroutine starts before OnReady subscribers are
 * notified.
 */
using OpenAudio;
using OpenFramework;
using UnityEngine;

public class MyGameContext : GameContext
{
    public override event OnReadyDelegate OnReady;

    private void Awake()
    {
        SetupGameContext();
    }

    protected override void OnReadyCallback()
    {
        MyGameService gameService = (MyGameService) GetService<IGameService>();
        StartCoroutine(gameService.Intro());
        if (OnReady != null) OnReady();
    }

    public override void SetupGameContext()
    {
        Register<MyGameService>();
        Register<MyAudioService>();
        Register<MyParticleService>();
        Init(this);
    }
}

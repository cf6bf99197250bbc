/*
 * The sample particle service: plays and stops the particle system under the context's object,
 * found in Init; without one, Play and Stop do nothing.
 */
using System.Collections;
using OpenFramework;
using UnityEngine;

public class MyParticleService : IParticleService
{
    private ParticleSystem particles;

    public GameContext context { get; set; }
    public bool ready { get; set; }

    public IEnumerator Init()
    {
        particles = context.GetComponentInChildren<ParticleSystem>();
        ready = true;
        yield return null;
    }

    public void Play()
    {
        if (particles != null)
            particles.Play();
    }

    public void Stop()
    {
        if (particles != null)
            particles.Stop();
    }

    public void StartService()
    {
    }

    public void StopService()
    {
    }
}

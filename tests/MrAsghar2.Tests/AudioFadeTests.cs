// The sound and screen-fade singletons the boot object holds: AudioContext2D and FadeInOutController.
using System.Collections.Generic;
using Sky.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace MrAsghar2.Tests
{
    public class AudioFadeTests : GameTest
    {
        [Fact]
        public void FadeInRunsItsActionOnlyAfterItsDuration()
        {
            Boot();
            FadeInOutController fade = FadeInOutController.Instance;
            bool done = false;
            // With a 1 s fade, 0.9 s of frames must leave the action unrun, and 0.2 s more, 1.1 s
            // in all, must have run it with the image fully opaque.
            fade.FadeIn(() => done = true, 1f);
            StubHost.Run(0.9f);
            Assert.False(done);
            StubHost.Run(0.2f);
            Assert.True(done);
            Assert.Equal(1f, fade.fadeImage.color.a);
        }

        [Fact]
        public void SceneLoadFadesBackOutOnlyWithAutomaticFadeOutOn()
        {
            Boot();                                    // the boot faded to black, loaded the first scene, and turned it on
            FadeInOutController fade = FadeInOutController.Instance;
            Assert.Equal(1f, fade.fadeImage.color.a);
            // The automatic fade back out after the boot's scene load must finish and turn the
            // image off within 0.6 s.
            StubHost.Run(0.6f);
            Assert.Equal(0f, fade.fadeImage.color.a);
            Assert.False(fade.fadeImage.enabled);

            // With the automatic fade-out off, the screen stays black after the next load: alpha
            // is still 1 two seconds later.
            fade.AutomaticSceneLoadedFadeOut(false);
            fade.FadeIn(() => SceneManager.LoadScene("sce_MainMenu"), 0.5f);
            StubHost.Run(2f);
            Assert.Equal("sce_MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(1f, fade.fadeImage.color.a);
        }

        [Fact]
        public void SoundEffectGroupIsPickedInSequenceOrAtRandom()
        {
            Boot();
            AudioContext2D audio = AudioContext2D.Instance;
            var clips = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
            audio.groups.Add(new AudioContext2D.AudioGroup { name = "Hits", type = Sky.Audio.AudioType.SFX, clips = clips });

            // Sequential play walks the group in order and wraps, so the fourth call gives the
            // first clip again; lastOneShot holds the clip last passed to the SFX source.
            foreach (int i in new[] { 0, 1, 2, 0 })
            {
                audio.PlaySFX("Hits", AudioSelectType.Sequential);
                Assert.Same(clips[i], audio.sfxSource.lastOneShot);
            }
            var picked = new HashSet<AudioClip>();
            for (int i = 0; i < 30; i++)
            {
                audio.PlaySFX("Hits", AudioSelectType.Random);
                picked.Add(audio.sfxSource.lastOneShot);
            }
            // Random play must give more than one distinct clip over 30 calls, and only clips of
            // the group.
            Assert.True(picked.Count > 1 && picked.IsSubsetOf(clips));
        }

        public override void Dispose()
        {
            // The volumes are kept across scenes in statics; put them back for the tests that follow.
            AudioContext2D audio = AudioContext2D.Instance;
            audio.SetMusicVolume(1f);
            audio.SetSFXVolume(1f);
            audio.SetDialogVolume(1f);
            base.Dispose();
        }
    }
}

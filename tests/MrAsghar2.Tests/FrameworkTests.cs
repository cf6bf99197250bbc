// The framework's rules the boot rests on: services initialise in registration order, the ready
// callback comes after the last, and services are found by interface.
using System.Collections;
using System.Collections.Generic;
using OpenFramework;
using UnityEngine;
using Xunit;

namespace MrAsghar2.Tests
{
    public class FrameworkTests : GameTest
    {
        /// <summary>
        /// Static, so the nested service and context can write to it; it outlives each test, which
        /// is why the test clears it first.
        /// </summary>
        static readonly List<string> log = new List<string>();

        class SlowService : IGameService
        {
            public GameContext context { get; set; }
            public bool ready { get; set; }
            public IEnumerator Init()
            {
                log.Add("slow start");
                // The log's "slow end" depends on the stub host advancing at least 0.5 seconds
                // past this point.
                yield return new WaitForSeconds(0.5f);
                log.Add("slow end");
                ready = true;
            }
            public void StartService() { }
            public void StopService() { }
            public IEnumerator Intro() { yield break; }
            public void Running() { }
            public void Finished() { }
        }

        class TestContext : GameContext
        {
            public override event OnReadyDelegate OnReady;
            public override void SetupGameContext()
            {
                Register<SlowService>();
                Register<InputService>();
                // Registration order sets init order: SlowService must finish before InputService
                // starts.
                Init(this);
            }
            protected override void OnReadyCallback()
            {
                // Reading InputService's ready flag here shows the callback runs only after the
                // last service has finished.
                log.Add("ready: input " + ((InputService)GetService<IInputService>()).ready);
                OnReady?.Invoke();
            }
        }

        [Fact]
        public void ServicesInitInOrderThenReadyAndAreFoundByInterface()
        {
            log.Clear();
            var context = new GameObject("Context").AddComponent<TestContext>();
            // Adding the component alone is enough to make it the shared context.
            Assert.Same(context, MonoService.context);
            Assert.Equal(new[] { "slow start" }, log);
            // 0.3 seconds is short of the 0.5-second wait, so nothing more is logged.
            StubHost.Run(0.3f);
            Assert.Equal(new[] { "slow start" }, log);
            // Another 0.5 seconds makes 0.8 in all, past the wait: the slow service ends, then
            // input inits, then ready fires.
            StubHost.Run(0.5f);
            Assert.Equal(new[] { "slow start", "slow end", "ready: input True" }, log);
            Assert.IsType<SlowService>(context.GetService<IGameService>());
        }
    }
}

// The base of the tests: a fresh engine stand-in and an empty save folder for each test, and the
// boot as the start does it. Tests run one at a time, as they share the engine's static state.
using System;
using System.IO;
using MrAsghar2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MrAsghar2.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string saveFolder;

        protected GameTest()
        {
            saveFolder = Path.Combine(Path.GetTempPath(), "mrasghar2-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saveFolder);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
            StubHost.Reset();
        }

        /// <summary>Boots the game as the start does and runs frames until the first scene has loaded.</summary>
        protected MrAsgharContext Boot()
        {
            MrAsgharContext context = Program.Boot();
            Assert.True(StubHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Boot", 30f));
            return context;
        }

        public virtual void Dispose()
        {
            StubHost.Reset();
            try { Directory.Delete(saveFolder, true); } catch (IOException) { }
        }
    }
}

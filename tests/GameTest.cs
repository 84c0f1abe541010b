// The tests' common start: each test gets a fresh world (no objects, its own saved-data folder, a seeded Random)
// and drives it as the player does. The engine stand-in is one static world, so tests run one at a time.
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class GameTest : IDisposable
    {
        static bool s_Registered;
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "hexa-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            PlayerPrefs.Reload();
            Engine.Unload(true);
            UnityEngine.Random.InitState(1);
            if (!s_Registered) { Scenes.RegisterAll(); s_Registered = true; }
        }

        /// <summary>Runs a player command line and returns what it printed.</summary>
        protected static string Do(string line)
        {
            var w = new StringWriter();
            Commands.Run(line, w);
            return w.ToString();
        }

        public void Dispose()
        {
            Engine.Unload(true);
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}

// The tests' common start: each test gets a fresh world (no objects, its own saved-data folder, a seeded Random)
// and drives it as the player does. The engine stand-in is one static world, so tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Fixtures are not shared. Every test class builds and tears down the world per test through
    /// this constructor and Dispose.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Scenes are registered once for the whole process, because the world is static and
        /// outlives each test instance.
        /// </summary>
        static bool s_Registered;
        /// <summary>
        /// Each instance gets its own temporary folder, so saves never leak between tests.
        /// </summary>
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "hexa-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            // The path must be set before PlayerPrefs.Reload so that prefs are read from the new,
            // empty folder.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            PlayerPrefs.Reload();
            Engine.Unload(true);
            // A fixed seed makes the board and block queue the same on every run, which the move
            // helpers and level asserts depend on.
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

        /// <summary>A puzzle move as the player's drag: through the cells' touch targets in order, released over the last.</summary>
        protected static void Drag(IEnumerable<HexagonBlock> cells) => Do("drag " + string.Join(" ", cells.Select(c => PathOf(c.button.transform))));
        /// <summary>
        /// This builds the full hierarchy path from the root, the form the command lines use to
        /// find objects.
        /// </summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>The program's start, then the town loaded and wait seconds run (2: the camera's arrival brings the main UI back).</summary>
        protected static void LoadTown(float wait = 2)
        {
            Commands.Start();
            Do("load Dungeon");
            Do("wait " + wait);
        }

        /// <summary>The stage list's rows (the n-th: StageRows + "[n]").</summary>
        protected const string StageRows = "UI/stage_select/Canvas/Window/StageList/Content/UI_StageSelectItem";

        /// <summary>The menu bar's story map, then episode 1's first area: its stage list.</summary>
        protected static void OpenStageList()
        {
            Do("click UI/main/Canvas/Window/MenuBar/StoryMap");
            Do("wait 3");
            Do("click Town/WorldMap/Ep1/Area1");
            Do("wait 1");
        }

        /// <summary>A touch on c, then wait seconds run.</summary>
        protected static void Click(Component c, float wait = 0.1f)
        {
            EventSystem.Click(c.gameObject);
            Do("wait " + wait);
        }

        /// <summary>The board's centre cell.</summary>
        protected static HexagonBlock Center => BlockStageManager.Instance.GetAllBlockList().First(b => b.coordnates == Vector3.zero);

        /// <summary>Runs frames until done, or at most frames of them.</summary>
        protected static void Until(Func<bool> done, int frames = 600) { for (int i = 0; i < frames && !done(); i++) Engine.Step(); }

        public void Dispose()
        {
            Engine.Unload(true);
            // A folder that was never created or is still in use must not fail the test.
            // DirectoryNotFoundException is an IOException too.
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}

/*
 * Drives the game through its text commands: each test starts or loads a scene, sends commands
 * with Do and checks the replies and the saved settings they leave.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Player;
using Xunit;

namespace Tests
{
    public class PlayerTests : GameTest
    {
        [Fact]
        public void StartLoadsTheTitleSceneAndAnswersCommands()
        {
            Commands.Start();
            // Carriage returns are stripped so the comparison holds for either line ending.
            Assert.Equal("Title\n", Do("scene").Replace("\r", ""));
            Assert.Contains("unknown command", Do("jump"));
            // Only Run's return value is checked here, so its output goes to TextWriter.Null.
            Assert.False(Commands.Run("quit", System.IO.TextWriter.Null));
        }

        [Fact]
        public void SetMovesASliderAsADragDoesAndAPathStepPicksTheNthOfSameNamedObjects()
        {
            LoadTown();
            Assert.Contains("not a number", Do("wait abc"));
            Assert.Contains("not a number", Do("wait"));
            Do("click UI/main/Canvas/Window/MenuBar/Settings");
            Do("wait 1");
            // The value sent reaches the saved BGM volume unchanged: -10 in, -10 read back through
            // ObscuredPrefs.
            Do("set UI/config/Canvas/Window/BGMSlider -10");
            Assert.Equal(-10f, ObscuredPrefs.GetFloat(AudioManager.BGMVolumeName));
            Assert.Contains("no slider", Do("set UI/config/Canvas/Window/BGMSlider loud"));
            Do("key Escape");
            OpenStageList();
            // The bracketed step picks among same-named rows under StageRows: [2] reaches the row
            // showing STAGE 2, and [3] is reported as no active object.
            Assert.Contains("STAGE 2", Do("tree " + StageRows + "[2]"));
            Assert.Contains("no active object", Do("tree " + StageRows + "[3]"));
        }
    }
}

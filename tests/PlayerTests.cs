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
            Assert.Equal("Title\n", Do("scene").Replace("\r", ""));
            Assert.Contains("unknown command", Do("jump"));
            Assert.False(Commands.Run("quit", System.IO.TextWriter.Null));
        }
    }
}

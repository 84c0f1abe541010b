// scratch
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class BattleTests : GameTest
    {
        readonly ITestOutputHelper o;
        public BattleTests(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Scratch()
        {
            Commands.Start();
            Do("wait 0.2");
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetObject("ST_1_2").ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            for (int i = 0; i < 12; i++)
            {
                Do("wait 1");
                o.WriteLine(i + " " + SceneManager.GetActiveScene().name + " " + (PlayManager.Instance ? PlayManager.Instance.currentState.ToString() : "-"));
            }
            System.IO.File.WriteAllText("/tmp/bt/tree.txt", Do("tree"));
        }
    }
}

using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameSceneTests : GameTest
    {
        [Fact]
        public void Scratch()
        {
            Commands.Start();
            Do("wait 1");
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetObject("ST_1_2").ToStageItemData();
            UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
            for (int i = 0; i < 20; i++) { Do("wait 1"); System.Console.WriteLine("STATE " + PlayManager.Instance?.currentState + " turn " + PlayManager.Instance?.turnCount); }
            System.IO.File.WriteAllText("/tmp/g10/tree.txt", Do("tree"));
        }
    }
}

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
            for (int i = 0; i < 120 && PlayManager.Instance.currentState < GameState.END; i++)
            {
                Do("wait 1");
                var pm = PlayManager.Instance;
                System.Console.WriteLine("STATE " + pm.currentState + " turn " + pm.turnCount + " puzzle " + pm.puzzleManager.State + " php " + pm.battleManager.player.ability.CurrentHP);
                if (pm.currentState == GameState.PUZZLE && pm.puzzleManager.State == PuzzleState.WAITING)
                {
                    var nb = NextBlockManager.Instance.currentNumbers;
                    var empty = BlockStageManager.Instance.GetAllEmptyBlock().Take(nb.Count).ToList();
                    pm.puzzleManager.SetBlocks(empty, nb, true);
                }
            }
            System.Console.WriteLine("END " + PlayManager.Instance.currentState + " " + PlayManager.Instance.gameEndState);
            Do("wait 8");
            System.IO.File.WriteAllText("/tmp/g10/tree.txt", Do("tree"));
        }
    }
}

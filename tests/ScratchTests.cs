using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Tests
{
    public class ScratchTests : GameTest
    {
        readonly ITestOutputHelper o;
        public ScratchTests(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Loop()
        {
            Commands.Start();
            Do("wait 1");
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(1, 2).ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            for (int i = 0; i < 40 && PlayManager.Instance?.currentState != GameState.PUZZLE; i++) Do("wait 0.5");
            Do("wait 0.5");
            var c = BlockStageManager.Instance.GetAllBlockList().First(b => b.coordnates == Vector3.zero);
            var n = NextBlockManager.Instance.currentNumbers.Count;
            var cells = new System.Collections.Generic.List<HexagonBlock>{c};
            while (cells.Count < n) cells.Add(cells.Last().neighbors.Select(x => x.block).First(b => b.IsEmptyBlock() && !cells.Contains(b)));
            PuzzleProcessManager.Instance.SetBlocks(cells, NextBlockManager.Instance.currentNumbers, true);
            for (int i = 0; i < 60; i++) { Do("wait 0.5"); o.WriteLine(i + " " + PlayManager.Instance.currentState + " " + PlayManager.Instance.turnCount); }
            o.WriteLine(string.Join(",", AttackBlockManager.Instance.AttackBlocks.Select(a => a.GetComponent<UI_AttackBlock>().name)));
        }
    }
}

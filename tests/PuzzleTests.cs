using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class PuzzleTests : GameTest
    {
        static void ToPuzzle()
        {
            Commands.Start();
            Do("wait 1");
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(1, 2).ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            if (!SceneManager.IsRegistered("LoadingScene")) SceneManager.LoadScene("GameScene");
            for (int i = 0; i < 40 && PlayManager.Instance?.currentState != GameState.PUZZLE; i++) Do("wait 0.5");
            Do("wait 0.5");
        }

        static void Send<T>(GameObject go, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
            => ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), f);

        /// <summary>A drag as the event system sends it: down and drag start on the first cell, enter on the others, up over the last.</summary>
        static void Drag(IList<HexagonBlock> cells, Vector3? releaseAt = null)
        {
            var touch = cells.Select(c => c.button.gameObject).ToList();
            Input.mousePosition = Camera.main.WorldToScreenPoint(releaseAt ?? cells.Last().transform.position);
            Send(touch[0], ExecuteEvents.pointerDownHandler);
            Send(touch[0], ExecuteEvents.beginDragHandler);
            foreach (var t in touch.Skip(1)) Send(t, ExecuteEvents.pointerEnterHandler);
            Send(touch.Last(), ExecuteEvents.pointerUpHandler);
        }

        static List<HexagonBlock> Path(int n)
        {
            var board = BlockStageManager.Instance;
            var list = new List<HexagonBlock> { board.GetAllBlockList().First(b => b.IsEmptyBlock()) };
            while (list.Count < n) list.Add(list.Last().neighbors.Select(x => x.block).First(b => b.IsEmptyBlock() && !list.Contains(b)));
            return list;
        }

        [Fact]
        public void Scratch()
        {
            ToPuzzle();
            var nbm = NextBlockManager.Instance;
            System.Console.WriteLine($"state={PlayManager.Instance.currentState} current={string.Join(",", nbm.currentNumbers)} shown={string.Join(",", nbm.currentBlocks.Select(b => b.monsterBlock.LevelText.text))} next={string.Join(",", nbm.nextBlocks.Select(b => b.Level))} bim={BlockInterfaceManager.Instance.EnableInterface} mode={BlockInterfaceManager.Instance.currentMode} limit={BlockInterfaceManager.Instance.DragLengthLimit}");
            var cells = Path(nbm.currentNumbers.Count);
            var levels = nbm.currentNumbers.ToArray();
            Drag(cells);
            System.Console.WriteLine($"placed={string.Join(",", cells.Select(c => c.BlockLevel))} want={string.Join(",", levels)}");
            for (int i = 0; i < 10; i++) { Do("wait 0.5"); System.Console.WriteLine($"t={Time.time} state={PlayManager.Instance.currentState} puzzle={PuzzleProcessManager.Instance.State}"); }
        }
    }
}

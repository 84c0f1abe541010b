// The battle in the GameScene: waves, the turn's attacks, damage, death, loot, the enemies' turn, the player's death.
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class BattleTests : GameTest
    {
        static BattleManager Battle => BattleManager.Instance;

        /// <summary>Starts the program, sets the stage as the sortie does and plays until the first puzzle turn.</summary>
        static void Sortie(string stage)
        {
            Commands.Start();
            Do("wait 0.2");
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetObject(stage).ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            for (int i = 0; i < 30 && (PlayManager.Instance == null || PlayManager.Instance.currentState != GameState.PUZZLE); i++) Do("wait 0.5");
        }

        /// <summary>The puzzle move: the current group dragged from the board's centre over empty cells, with two blocks of the
        /// first level beside the centre when it is to merge (three merged blocks summon that level's monster).</summary>
        static void Move(bool merge)
        {
            var levels = NextBlockManager.Instance.currentNumbers;
            var centre = BlockStageManager.Instance.GetAllBlockList().First(b => b.coordnates == Vector3.zero);
            var pair = centre.neighbors.Select(x => x.block).Take(2).ToList();
            if (merge) pair.ForEach(b => b.SetBlockLevel(levels.Peek()));
            var cells = new List<HexagonBlock> { centre };
            while (cells.Count < levels.Count)
                cells.Add(cells.Last().neighbors.Select(x => x.block).First(b => b.IsEmptyBlock() && !cells.Contains(b) && !pair.Contains(b)));
            Input.mousePosition = Camera.main.WorldToScreenPoint(cells.Last().transform.position);
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(cells[0].button.gameObject, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(cells[0].button.gameObject, data, ExecuteEvents.beginDragHandler);
            foreach (var c in cells.Skip(1)) ExecuteEvents.Execute(c.button.gameObject, data, ExecuteEvents.pointerEnterHandler);
            ExecuteEvents.Execute(cells.Last().button.gameObject, data, ExecuteEvents.pointerUpHandler);
        }

        static HXCharacterBehaviour Enemy(int i) => Battle.enemies[i];
        static void Until(System.Func<bool> done, int frames = 600) { for (int i = 0; i < frames && !done(); i++) Engine.Step(); }

        [Fact]
        public void TheWavesEnemiesWalkInToTheirPlaces()
        {
            Sortie("ST_1_2");
            Assert.Equal("1/2", GameUIManager.Instance.WaveCountText.text);
            Assert.Equal(2, Battle.enemies.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(Battle.EnemyPositions.GetChild(i).position, Enemy(i).transform.position);
                Assert.Equal((48f, 48f), (Enemy(i).ability.CurrentHP, Enemy(i).statusBar.hpGage.Bar.fillAmount * 48));
                Assert.Equal("901", Enemy(i).CharacterId);
            }
            Assert.Same(Enemy(0).controller, ((HXPlayerCharacterAI)Battle.player.characterAI).customTargetEnemy);
            Assert.True(WorldUIManager.Instance.aimMarker.gameObject.activeSelf);
        }

        [Fact]
        public void TheSummonedMonsterThenThePlayerAttackAfterThePuzzleMove()
        {
            Sortie("ST_1_2");
            int level = NextBlockManager.Instance.currentNumbers.Peek();
            Move(true);
            var monster = Battle.GetBattleMonsterController(level);
            Assert.Equal(3, Battle.BattleMonsterList.Single().mergeCount);
            Until(() => Enemy(0).ability.CurrentHP < 48);
            float atk = monster.ability.status.GetCalculatedAttackPoint() * 3;
            Assert.Equal((uint)atk, PlayDataController.Instance.Score);
            Assert.Equal(48 - (atk - 2 * 3), Enemy(0).ability.CurrentHP);         // less the defence (counted twice)
            Until(() => Enemy(0).controller.CurrentState == CharacterState.DEAD);
            Assert.Equal(0, Enemy(0).ability.CurrentHP);
            Assert.False(monster.gameObject.activeSelf);
            Assert.InRange(PlayDataController.Instance.GoldWallet, 20, 39);          // a level 2 enemy: row 2 of the gold ranges
            Until(() => PlayManager.Instance.currentState == GameState.PUZZLE);
            Assert.Equal((2, 1), (PlayManager.Instance.turnCount, Enemy(1).ability.currentAP));
        }
    }
}

// The battle in the GameScene: waves, the turn's attacks, damage, death, loot, the enemies' turn, the player's death.
// The puzzle move is not on main yet: a turn's merge is queued through the calls the puzzle makes (AddMonsterToQueue,
// the summoned monster's Summoning) and the puzzle's end through PuzzleProcessManager.OnPuzzleEnd, as PlayManager joins it.
using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class BattleTests : GameTest
    {
        readonly ITestOutputHelper o;
        public BattleTests(ITestOutputHelper o) { this.o = o; }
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

        /// <summary>A merge of blocks of that grade summons its monster; the puzzle turn then ends.</summary>
        static void Turn(int grade = 0, int merged = 3)
        {
            if (grade > 0)
            {
                Battle.AddMonsterToQueue(grade, merged);
                var m = Battle.GetBattleMonsterController(grade);
                m.gameObject.SetActive(true);
                m.transform.position = Battle.GetSummonigPosition(Battle.BattleMonsterList.Count - 1);
                m.Summoning();
            }
            PuzzleProcessManager.Instance.OnPuzzleEnd();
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
            Turn(1, 3);
            Until(() => Enemy(0).ability.CurrentHP < 48);
            Assert.Equal(48 - (15 * 3 - 2 * 3), Enemy(0).ability.CurrentHP);     // atk 15 x 3 merged, less the defence (counted twice)
            Assert.Equal(45u, PlayDataController.Instance.Score);
            Until(() => Enemy(0).controller.CurrentState == CharacterState.DEAD);
            Assert.Equal(0, Enemy(0).ability.CurrentHP);
            Assert.False(Battle.GetBattleMonsterController(1).gameObject.activeSelf);
            Assert.InRange(PlayDataController.Instance.GoldWallet, 20, 39);          // a level 2 enemy: row 2 of the gold ranges
            Until(() => PlayManager.Instance.currentState == GameState.PUZZLE);
            Assert.Equal((2, 1), (PlayManager.Instance.turnCount, Enemy(1).ability.currentAP));
        }
        public void Scratch()
        {
            Sortie("ST_1_2");
            o.WriteLine(string.Join(",", Battle.enemies.Select(e => e.name + " " + e.ability.CurrentHP + " " + e.transform.position + " " + e.gameObject.activeInHierarchy)));
            o.WriteLine(GameUIManager.Instance.WaveCountText.text);

            Turn(1);
            for (int i = 0; i < 24; i++)
            {
                Do("wait 0.5");
                o.WriteLine(PlayManager.Instance.currentState + " " + string.Join(",", Battle.enemies.Select(e => e.ability.CurrentHP + "/" + e.ability.currentAP + " " + e.controller.CurrentState)) + " p=" + Battle.player.ability.CurrentHP + " s=" + PlayDataController.Instance.Score + " g=" + PlayDataController.Instance.GoldWallet + " w=" + GameUIManager.Instance.WaveCountText.text + " t=" + PlayManager.Instance.turnCount);
                if (PlayManager.Instance.currentState == GameState.PUZZLE) Turn(2);
            }
        }
    }
}

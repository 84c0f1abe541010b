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

        [Fact]
        public void Scratch()
        {
            Sortie("ST_1_2");
            o.WriteLine(string.Join(",", Battle.enemies.Select(e => e.name + " " + e.ability.CurrentHP + " " + e.transform.position + " " + e.gameObject.activeInHierarchy)));
            o.WriteLine(GameUIManager.Instance.WaveCountText.text);
            o.WriteLine(Battle.SummoningPoint.name + " " + Battle.SummoningPoint.childCount + " " + Battle.SummoningPoint.parent?.name + " " + Battle.EnemyPositions.childCount + " " + Battle.EnemyPositions.GetChild(0).name); o.WriteLine(Do("tree Characters"));
            Turn(1);
            for (int i = 0; i < 10; i++)
            {
                Do("wait 0.5");
                o.WriteLine(PlayManager.Instance.currentState + " " + string.Join(",", Battle.enemies.Select(e => e.ability.CurrentHP + "/" + e.ability.currentAP + " " + e.controller.CurrentState)) + " p=" + Battle.player.ability.CurrentHP + " s=" + PlayDataController.Instance.Score);
            }
        }
    }
}

// Skills and buffs: the buff container, block, race, passive, special and enemy skills in the GameScene.
using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class SkillTests : GameTest
    {
        readonly ITestOutputHelper o;
        public SkillTests(ITestOutputHelper o) { this.o = o; }

        static void Stage()
        {
            Commands.Start();
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(1, 1).ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
        }

        [Fact]
        public void Scratch()
        {
            Stage();
            o.WriteLine(Do("wait 8"));
            o.WriteLine(Do("scene"));
            var sm = SkillManager.Instance;
            o.WriteLine(string.Join(",", Enumerable.Range(0, sm.BlockSkillsParent.childCount).Select(i => sm.BlockSkillsParent.GetChild(i).name)));
            var pl = BattleManager.Instance.player;
            o.WriteLine(string.Join(",", pl.skillController.buffs.Select(b => b.name + b.skill_id)));
            o.WriteLine(PlayManager.Instance.currentState + " " + PuzzleProcessManager.Instance.State);
            o.WriteLine(Do("tree GameUI"));
        }
    }
}

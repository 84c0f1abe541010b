// The puzzle-skill windows in the town: the library's research screen with its gold upgrade, and the sortie's chooser.
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the library's research window and the sortie's skill chooser through Do commands. It
    /// asserts on on-screen text, saved ES3 data and the PairKey at the top of the window stack.
    /// </summary>
    public class SkillUiTests : GameTest
    {
        /// <summary>
        /// Path prefix for the research window's content. Its skill rows are named SkillN, indexed
        /// from 0 in display order.
        /// </summary>
        const string Research = "UI/skill_manager/Canvas/Window/";

        /// <summary>Starts the program with the library built and the given skill levels saved, and comes to the town.</summary>
        static void ToTown(params PuzzleSkillUpgradeData[] levels) => ToTown(1, levels);
        /// <summary>
        /// Save data is written before Commands.Start so the program reads it on start. A library
        /// of 0 writes no library record at all, which is the not-built case the lock test depends
        /// on. The skill list is always saved, and it is empty when no levels are given.
        /// </summary>
        static void ToTown(int library, params PuzzleSkillUpgradeData[] levels)
        {
            if (library > 0) ES3.Save("ds_library", new DungeonStructureStateData { currentState = StructureState.UPGRADE_MAX, Level = library });
            ES3.Save(PlayerDataManager.PuzzleSkillUpgradeKey, new List<PuzzleSkillUpgradeData>(levels));
            Commands.Start();
            // One second lets the title start before Dungeon loads, and two more let the town
            // appear before callers look up its objects.
            Do("wait 1");
            Do("load Dungeon");
            Do("wait 2");
        }

        /// <summary>
        /// GameObject.Find returns null for an inactive or missing object, so this throws in that
        /// case rather than returning empty text.
        /// </summary>
        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        /// <summary>The library opens the research screen on the first magic type's skills.</summary>
        static void OpenResearch(int gold, params PuzzleSkillUpgradeData[] levels)
        {
            ToTown(levels);
            // Gold is set after the town has loaded, so it replaces the start-up amount, and
            // before the library is clicked.
            DataController.Instance.assets[AssetType.GOLD] = gold;
            Do("click Town/ds_library/Button");
            Do("wait 1");
        }

        [Fact]
        public void TheLibrarysResearchUpgradesAPuzzleSkillForGoldAndShowsTheUpgrade()
        {
            // With 5000 gold and no saved levels, Block Breaker (skill 301) costs 1,000 for level
            // 1. After OK, gold is 5000 - 1000 = 4000, the saved list holds level 1 for 301, the
            // upgrade event window is on top, and the row shows LEVEL 1 with the next cost of
            // 10,000.
            OpenResearch(5000);
            Assert.Equal("skill_manager", UIController.Instance.Peek().PairKey);
            Assert.Equal("Block Breaker", Text(Research + "Skill0/SkillNameText"));
            Assert.Equal("1,000", Text(Research + "Skill0/CostText"));
            // The cost button only opens a confirm modal, and the upgrade happens when its OK
            // button is clicked.
            Do("click " + Research + "Skill0/CostButton");
            Do("wait 1");
            Do("click UI/modal/Canvas/Window/OKButton");
            Do("wait 1");
            Assert.Equal(4000, DataController.Instance.assets[AssetType.GOLD]);
            Assert.Equal(1, ES3.Load<List<PuzzleSkillUpgradeData>>(PlayerDataManager.PuzzleSkillUpgradeKey).Find(d => d.skill_id == 301).level);
            Assert.Equal("skill_upgrade_event", UIController.Instance.Peek().PairKey);
            Assert.Equal("Block Breaker LV 1", Text("UI/skill_upgrade_event/Canvas/Window/LevelText"));
            Assert.Equal("Breaks a chosen block. Costs 5 SP.", Text("UI/skill_upgrade_event/Canvas/Window/DescriptionText"));
            Assert.Equal("LEVEL 1", Text(Research + "Skill0/SkillLevelText"));
            Assert.Equal("10,000", Text(Research + "Skill0/CostText"));
            // the next magic type's first skill, not researched, shows its own level's description
            Do("key Escape");
            Do("wait 1");
            Do("click " + Research + "NextButton");
            Assert.Equal(("LEVEL 0", "Rerolls the current block group."), (Text(Research + "Skill0/SkillLevelText"), Text(Research + "Skill0/SkillDescText")));
        }

        [Fact]
        public void AnUpgradeShortOfGoldToastsAndChangesNothingAndAMaxLevelSkillHasNoUpgrade()
        {
            // 999 is one gold short of the 1,000 level-1 cost, and skill 302 saved at level 3
            // shows as MAX LV with its cost button not interactable.
            OpenResearch(999, new PuzzleSkillUpgradeData(302, 3));
            Assert.Equal("MAX LV", Text(Research + "Skill1/SkillLevelText"));
            Assert.False(GameObject.Find(Research + "Skill1/CostButton").GetComponent<UnityEngine.UI.Button>().interactable);
            Do("click " + Research + "Skill0/CostButton");
            Do("wait 1");
            // When gold is short, the research screen stays on top with no confirm modal, and a
            // toast shows instead. The toast text is the same one that
            // NotEnoughToasts(AssetType.GOLD) shows in UiTests.
            Assert.Equal("skill_manager", UIController.Instance.Peek().PairKey);
            Assert.Equal("금화가부족합니다.", ToastPopupManager.Instance.Popups[0].content.text);
            Assert.Equal(999, DataController.Instance.assets[AssetType.GOLD]);
            // 301 has no saved entry, so its level reads 0.
            Assert.Equal(0, PlayerDataManager.Instance.GetPuzzleSkillLevel(301));
        }

        /// <summary>
        /// Path prefix for the chooser. Its rows are named by skill id, not by display index.
        /// </summary>
        const string Chooser = "UI/puzzle_skill_choose/Canvas/Window/";

        /// <summary>The sortie window for the first stage, and its first puzzle-skill slot's chooser.</summary>
        static UI_BattlePrepare OpenChooser(int library, params PuzzleSkillUpgradeData[] levels)
        {
            // Sets the stage STG_0101 on the sortie window directly and shows it, then clicks slot
            // 1 to open the chooser. The window is returned so tests can check its slot icons.
            ToTown(library, levels);
            var prep = UI_BattlePrepare.Instance;
            prep.SetStageData(StageDataManager.Instance.GetObject("STG_0101").ToStageItemData());
            prep.Show();
            Do("wait 1");
            Do("click UI/battle_prepare/Canvas/Window/PuzzleSkillSlot1");
            Do("wait 1");
            return prep;
        }

        [Fact]
        public void TheSortiesSlotChoosesAResearchedPuzzleSkillAndSavesIt()
        {
            // 301 and 303 are researched and 302 is not. Find returns null for 301's LockPanel,
            // 302 reads Research needed, and clicking 302 keeps the chooser open.
            var prep = OpenChooser(1, new PuzzleSkillUpgradeData(301, 1), new PuzzleSkillUpgradeData(303, 2));
            Assert.Null(GameObject.Find(Chooser + "Skill301/LockPanel"));
            Assert.Equal("puzzle_skill_choose", UIController.Instance.Peek().PairKey);
            Assert.Equal("Research needed", Text(Chooser + "Skill302/MaxLevelText"));
            Do("click " + Chooser + "Skill302/CostButton");
            Assert.Equal("puzzle_skill_choose", UIController.Instance.Peek().PairKey);
            // Choosing 301 returns to battle_prepare, sets slot 1's id, shows the SI_301 icon and
            // saves the id in the battle settings under the current character's id.
            Do("click " + Chooser + "Skill301/CostButton");
            Do("wait 1");
            Assert.Equal("battle_prepare", UIController.Instance.Peek().PairKey);
            Assert.Equal(301, GameParameter.Instance.puzzleSkillId_1);
            Assert.True(prep.PuzzleSkillIcon1.enabled);
            Assert.Equal("SI_301", prep.PuzzleSkillIcon1.sprite.name);
            var saved = ES3.Load<Dictionary<string, SD_BattleSettingData>>(GameParameter.BattleSettingKey);
            Assert.Equal(301, saved[PlayerDataManager.Instance.GetCurrentPlayCharacterId()].PuzzleSkillId1);

            // In slot 2's chooser, 301 is marked Chosen with its button disabled, and 303 then
            // goes into slot 2.
            Do("click UI/battle_prepare/Canvas/Window/PuzzleSkillSlot2");
            Do("wait 1");
            Assert.Equal("Chosen", Text(Chooser + "Skill301/MaxLevelText"));
            Assert.False(GameObject.Find(Chooser + "Skill301/CostButton").GetComponent<UnityEngine.UI.Button>().interactable);
            Do("click " + Chooser + "Skill303/CostButton");
            Do("wait 1");
            Assert.Equal(303, GameParameter.Instance.puzzleSkillId_2);
        }

        [Fact]
        public void TheChoosersSkillsAreLockedUntilTheLibraryIsBuilt()
        {
            // Library 0 means no library record was saved, so the 301 row shows an active lock
            // with its requirement text.
            OpenChooser(0);
            Assert.True(GameObject.Find(Chooser + "Skill301/LockPanel").activeSelf);
            Assert.Equal("Needs library level 1", Text(Chooser + "Skill301/LockPanel/RequirementText"));
        }
    }
}

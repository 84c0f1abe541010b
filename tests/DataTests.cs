// Game data: the tables loaded by the system objects, the wallet, inventory, progress, monster collection and saves.
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DataTests : GameTest
    {
        /// <summary>
        /// Starts the game through Commands.Start and lets 0.2 seconds of play pass before the test
        /// reads any table or manager instance.
        /// </summary>
        static void Launch()
        {
            Commands.Start();
            Do("wait 0.2");
        }

        /// <summary>
        /// Stands in for quitting and relaunching over the same saved state: the loaded objects are
        /// unloaded, PlayerPrefs are reread, then the game starts again. The tests that end in
        /// "after a restart" use it to prove a change reached storage and was not only held in
        /// memory.
        /// </summary>
        static void Restart()
        {
            Engine.Unload(true);
            PlayerPrefs.Reload();
            Launch();
        }

        static T Table<T>(string file) where T : MonoBehaviour
        {
            var go = new GameObject(file);
            go.SetActive(false);
            var t = go.AddComponent<T>();
            typeof(T).GetField("filePath").SetValue(t, "TestData/" + file);
            go.SetActive(true);
            return t;
        }

        [Fact]
        public void EveryTableLoadsItsRows()
        {
            // Builds the system scene plus a Town object whose DungeonStructureManager points at
            // Data/DungeonStructureData, so that table also has an instance in the scene.
            Engine.BuildDeferred(() =>
            {
                Scenes.BuildSystem();
                new GameObject("Town").AddComponent<DungeonStructureManager>().filePath = "Data/DungeonStructureData";
            });
            // Finds every concrete type in GameParameter's assembly whose direct base class is a
            // closed GameDatabase<,>. A class that inherits through an intermediate class is not
            // matched. The count of 23 is pinned, so adding or removing a table type means
            // changing this number.
            var tables = typeof(GameParameter).Assembly.GetTypes().Where(t => !t.IsAbstract && t.BaseType != null
                && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(GameDatabase<,>)).ToList();
            Assert.Equal(23, tables.Count);
            // A table's name is reported when no instance of it is in the scene or its Count
            // property reads zero. Count is read by reflection because the types are only known at
            // run time, so each table needs a public int Count property.
            var empty = tables.Where(t => !(Object.FindObjectOfType(t) is MonoBehaviour m)
                || (int)t.GetProperty("Count").GetValue(m) == 0).Select(t => t.Name);
            Assert.Empty(empty);
        }

        [Fact]
        public void TablesLoadKeyedByIdAndGroupTheirRows()
        {
            Launch();
            Assert.Equal(7, StageDataManager.Instance.Count);
            Assert.Equal("Arrow", PlayerCharacterRawDM.Instance.GetObject("Astaroth").projectileName);
            // Ability rows are grouped by level under monster "1". A level inside the 12 grouped
            // rows returns its row, while level 13, past the end, returns null instead of
            // throwing.
            var ability = MonsterAbilityTable.Instance.GetObject("1");
            Assert.Equal(12, ability.AbilityListByLevel.Count);
            Assert.Equal(56, ability.GetAbilityByLevel(3).HP);
            Assert.Null(ability.GetAbilityByLevel(13));
            Assert.Equal(6, BlockMonsterUpgradeTable.Instance.GetPieceRequireCount(1, 3));
            Assert.Equal(150, BlockMonsterUpgradeTable.Instance.GetGoldCost(1, 3));
            // The skill factor lookup returns 0 rather than failing for a level with no row, as
            // level 13 shows.
            Assert.Equal(30, BlockSkillFactorTable.Instance.GetFactorData(1002, 3));
            Assert.Equal(0, BlockSkillFactorTable.Instance.GetFactorData(1002, 13));
            var weapon = CharacterWeaponUpgradeTable.Instance.GetObject("Beelzevela").GetUpgradeItemByLevel(3);
            Assert.Equal((StatusType.ATK, 6, "IT_X002", 1), (weapon.AddStatus1, weapon.AddStatus1_Value, weapon.ItemId_2, weapon.ItemId_2_count));
            // The ids are compared as a sequence, so the pack must keep its items in this order.
            Assert.Equal(new[] { "IT_0016", "IT_0017", "IT_B001", "IT_M902" }, ItemDropPackTable.Instance.GetObject("DP_1_3").ItemList.Select(i => i.ItemId));
            Assert.Equal(ItemType.WEAPON, ItemDatabase.Instance.GetObject("IT_W001").ItemType);
            // An unknown id gives null rather than an exception.
            Assert.Null(ItemDatabase.Instance.GetObject("IT_NONE"));
        }

        [Fact]
        public void BadEnumValueDropsAnItemRowButKeepsAPartlyReadMonsterRow()
        {
            Launch();
            // Only IT_OK survives from BadItems, so an item row with a value that does not parse
            // as its enum is dropped whole.
            var items = Table<ItemDatabase>("BadItems");
            Assert.Equal(new[] { "IT_OK" }, items.GetDataBase().Keys);
            // The monster table keeps row 201 even with its bad value. Its name id is filled in,
            // while grade and IsObtainable are left at their defaults, 0 and false.
            var monster = Table<BlockMonsterDataManager>("BadMonsters").GetObject("201");
            Assert.Equal(("MONSTER_NAME_101", 0, false), (monster.nameTextID, monster.grade, monster.IsObtainable));
        }

        [Fact]
        public void StageListOfAnEpisodeInOrderWithTitlesAndWaveEnemies()
        {
            Launch();
            // Stages of episode 1 come back sorted by StageOrder 1 to 3.
            var stages = StageDataManager.Instance.GetStageListByEpisodeID(1);
            Assert.Equal(new[] { "STG_0101", "STG_0102", "STG_0103" }, stages.Select(s => s.StageID));
            Assert.Equal(new[] { 1, 2, 3 }, stages.Select(s => s.StageOrder));
            // The title is resolved through the translation table when the row loads. The next
            // assert makes sure it is not still the raw key.
            Assert.Equal(TranslateTextDataManager.Instance.GetNonParamText("STAGE_TITLE_STG_0101"), stages[0].StageTitleText);
            Assert.NotEqual("STAGE_TITLE_STG_0101", stages[0].StageTitleText);
            // The first stage's enemies carry their wave numbers; here two enemies are in wave 1
            // and one is in wave 2.
            Assert.Equal(new[] { 1, 1, 2 }, stages[0].EnemyList.Select(e => e.WaveNo));
            Assert.Equal(new[] { false, true, true }, stages.Select(s => s.IsLastStage));
            // The second argument narrows the episode's list; with 2, only STG_0103 is left.
            Assert.Equal(new[] { "STG_0103" }, StageDataManager.Instance.GetStageListByEpisodeID(1, 2).Select(s => s.StageID));
            Assert.Equal("STG_0202", StageDataManager.Instance.GetStageData(2, 2).StageID);
            // A lookup for an episode with no stages returns null.
            Assert.Null(StageDataManager.Instance.GetStageData(4, 1));
        }

        [Fact]
        public void CharacterAndMonsterListsAndStatuses()
        {
            Launch();
            var hero = PlayerCharacterRawDM.Instance.GetObject("Astaroth").ToCharacterStatus();
            Assert.Equal((AttackType.RANGE, TranslateTextDataManager.Instance.GetNonParamText("CHAR_NAME_ASTAROTH")), (hero.attackType, hero.NameText));
            var obtainable = new[] { "101", "102", "103", "104", "105", "106", "107", "902" };
            // Passing true keeps only the obtainable ids, in this order; without it, all 21 rows
            // are listed.
            Assert.Equal(obtainable, BlockMonsterDataManager.Instance.GetAllMonsterIDList(true));
            Assert.Equal(21, BlockMonsterDataManager.Instance.GetAllMonsterIDList().Count);   // 111-118 and 121-124 carry the other block and race skills
            Assert.Equal(obtainable, BlockMonsterDataManager.Instance.GetMonsterListByFaction(Factions.DEMONS));
            var monster = BlockMonsterDataManager.Instance.GetObject("105");
            Assert.Equal(CharacterEffects.GHOST, monster.effect);
            var status = monster.ToCharacterStatus();
            // The string id "105" becomes the integer UnitID 105, and the grade, attack type and
            // race skill id are copied from the row.
            Assert.Equal((105, 5, AttackType.MELEE, 2002), (status.UnitID, status.Grade, status.attackType, status.raceSkillId));
            Assert.Equal(TranslateTextDataManager.Instance.GetNonParamText("MONSTER_NAME_105"), status.NameText);
        }

        [Fact]
        public void WeaponSocketsAddTheirMonstersBonusesAtTheMonstersLevel()
        {
            Launch();
            var upgrade = CharacterUpgradeDM.Instance;
            upgrade.SetSocketColor("Beelzevela", 0, 101);   // SK_HP
            upgrade.SetSocketColor("Beelzevela", 1, 105);   // SK_DEF
            upgrade.SetSocketColor("Beelzevela", 2, 103);   // SK_MOB3
            // Monster 101 gets two more pieces and one level-up, so its socket bonus is taken at
            // its new level while 105 and 103 stay at their starting level.
            BlockMonsterListDM.Instance.AddMonsterBlockPiece(101, 2);
            BlockMonsterListDM.Instance.MonsterLevelUp(101);
            var baseLv = upgrade.GetObject("Beelzevela").GetAbilityByLevel(1);

            var status = PlayerCharacterRawDM.Instance.GetObject("Beelzevela").ToCharacterStatus();
            // The status needs its level-1 base ability first, because the socket step adds onto
            // whatever is already set.
            status.SetAbilityByLevel(baseLv);
            BlockMonsterSocketDataManager.Instance.ApplySocketDataToStatus("Beelzevela", ref status);
            // The expected +40 HP and +2 Def are the sums that the three socketed monsters add at
            // their current levels.
            Assert.Equal((baseLv.HP + 40, baseLv.Def + 2), (status.GetCurrentStatus().HP, status.GetCurrentStatus().Def));

            var ability = new GameObject("hero").AddComponent<CharacterAbility>();
            ability.InitStatus(status, 1, baseLv);
            // The same bonuses are applied to a CharacterAbility already set up by InitStatus. It
            // is passed by ref like the status above.
            BlockMonsterSocketDataManager.Instance.ApplySocketDataToAbility("Beelzevela", ref ability);
            Assert.Equal(baseLv.HP + 40, ability.status.GetCurrentStatus().HP);

            // GetAddArcanaPower gives 5 at 3 and nothing at 2 for the socketed character, and
            // nothing for Astaroth, whose sockets are not set in this test.
            Assert.Equal(5, BlockMonsterSocketDataManager.Instance.GetAddArcanaPower("Beelzevela", 3));
            Assert.Equal(0, BlockMonsterSocketDataManager.Instance.GetAddArcanaPower("Beelzevela", 2));
            Assert.Equal(0, BlockMonsterSocketDataManager.Instance.GetAddArcanaPower("Astaroth", 3));
        }

        [Fact]
        public void InventoryRoutesEachItemTypeAndKeepsItAfterARestart()
        {
            Launch();
            var inv = ItemInventory.Instance;
            var added = new List<string>();
            // Records id:count for every item that lands in the inventory. Gold, the reduction and
            // the unknown id raise no event, as the expected list below shows.
            inv.OnItemAdded += i => added.Add(i.ItemId + ":" + i.Count);
            int gold = DataController.Instance.assets[AssetType.GOLD];
            inv.AddItemRange(ItemDropPackTable.Instance.GetObject("DP_1_1").ItemList.ToArray());  // 100 gold, 2 pieces of 101, the library key
            inv.AddItem("IT_W001");
            inv.AddItem("IT_X001", 3);
            inv.ReduceItem("IT_X001", 1);
            // An id missing from the item table is ignored.
            inv.AddItem("IT_NONE");
            // The pack's gold goes straight to the wallet instead of being stored as an item.
            Assert.Equal(gold + 100, DataController.Instance.assets[AssetType.GOLD]);
            Assert.Null(inv.FindItemData("IT_0016"));
            Assert.Equal(new[] { "IT_M101:2", "IT_T001:1", "IT_W001:1", "IT_X001:3" }, added);
            // Enough means the held count is at least the request: 3 added minus 1 reduced leaves
            // 2, so 2 passes and 3 fails. An id that is not held always fails.
            Assert.True(inv.IsItemEnough("IT_X001", 2));
            Assert.False(inv.IsItemEnough("IT_X001", 3));
            Assert.False(inv.IsItemEnough("IT_NONE", 1));

            Restart();
            inv = ItemInventory.Instance;
            Assert.Equal(gold + 100, DataController.Instance.assets[AssetType.GOLD]);
            // The 2 pieces of 101 from the pack plus the one held at start make 3. Monster pieces
            // are routed to the monster list and saved there.
            Assert.Equal(3, BlockMonsterListDM.Instance.GetMonsterSD(101).count);
            // Adding a weapon item also registers it with WeaponStateManager, and the registration
            // persists.
            Assert.NotNull(WeaponStateManager.Instance.Find("IT_W001"));
            // Keys are sorted before comparing, since dictionary order is not something to rely
            // on.
            Assert.Equal(new[] { "IT_M101", "IT_T001", "IT_W001", "IT_X001" }, inv.GetInventory().Keys.OrderBy(k => k));
            Assert.Equal(2, inv.FindItemData("IT_X001").Count);
            // Reducing by more than is held (5 of 2) removes the entry instead of leaving a
            // negative count.
            inv.ReduceItem("IT_X001", 5);
            Assert.Null(inv.FindItemData("IT_X001"));
        }

        [Fact]
        public void WalletAddsConsumesTellsListenersAndKeepsItsAssets()
        {
            Launch();
            var assets = DataController.Instance.assets;
            // A fresh wallet starts with 50 arcana energy.
            Assert.Equal(50, assets[AssetType.ARCANA_ENERGY]);
            var told = new List<string>();
            // The listener is called with the asset type and its new total after each change.
            DataController.Instance.AddAssetValueChangeListener((t, v) => told.Add(t + "=" + v));
            assets.Add(AssetType.GEM, 30);
            Assert.True(assets.Consume(AssetType.GEM, 20));
            // With 10 gems left, asking for 11 fails, changes nothing and tells no one.
            Assert.False(assets.Consume(AssetType.GEM, 11));
            Assert.True(assets.IsEnough(AssetType.GEM, 10));
            // A negative value set through the indexer is stored and reported as 0.
            assets[AssetType.LUMBER] = -5;
            Assert.Equal(new[] { "GEM=30", "GEM=10", "LUMBER=0" }, told);
            // ChangeLanguage writes the language setting that TranslateLanguage reads back.
            DataController.Instance.ChangeLanguage(SystemLanguage.Japanese);
            Assert.Equal(SystemLanguage.Japanese, TranslateLanguage.GetSystemLanguageSetting());

            Restart();
            // The gem total of 10 and the untouched energy of 50 survive the restart.
            Assert.Equal((10, 50), (DataController.Instance.assets[AssetType.GEM], DataController.Instance.assets[AssetType.ARCANA_ENERGY]));
            Assert.Equal(DataController.Instance.lang, TranslateLanguage.GetSystemLanguageSetting());
        }

        [Fact]
        public void PlayerProgressClearsStagesLevelsUpAndKeepsIt()
        {
            Launch();
            var pd = PlayerDataManager.Instance;
            var cleared = new List<string>();
            // Only stages found in the stage table raise OnClearStage; STG_0909 raises nothing.
            pd.OnClearStage += id => cleared.Add(id);
            pd.ClearStage("STG_0101", 2);
            pd.ClearStage("STG_0101", 1);
            pd.ClearStage("STG_0909", 3);
            Assert.Equal(new[] { "STG_0101", "STG_0101" }, cleared);
            // Replaying a stage with fewer stars keeps the best count, so 2 stays after a clear
            // with 1.
            Assert.Equal(2, pd.GetStageClearData("STG_0101").EarnedDarkStarCount);
            // The check stays false after STG_0101 alone and turns true once STG_0102 is cleared.
            Assert.False(pd.IsEpisodeSubStageCleared(1, 1));
            pd.ClearStage("STG_0102", 2);
            Assert.True(pd.IsEpisodeSubStageCleared(1, 1));
            Assert.False(pd.IsEpisodeCleared(1));
            pd.ClearStage("STG_0103", 1);
            // The episode counts as cleared only after all three of its stages are.
            Assert.True(pd.IsEpisodeCleared(1));
            Assert.Equal(2, pd.GetStageClearCount());   // STG_0101 gives no exp
            Assert.Equal(3, pd.PlayerLevelUp());   // 5 stars: level 1 needs 2, level 2 needs 5 in all
            Assert.Equal(3, pd.GetExpRequiredToNextLevel());
            string changed = null;
            pd.OnPlayCharacterChanged += id => changed = id;
            pd.SetPlayCharacterId("Astaroth");
            // A later call overwrites the level: 2 and then 3 leaves 3. A monster never set, 102,
            // reads 0.
            pd.UpdatePuzzleSkillLevel(101, 2);
            pd.UpdatePuzzleSkillLevel(101, 3);
            Assert.Equal(("Astaroth", 3, 0), (changed, pd.GetPuzzleSkillLevel(101), pd.GetPuzzleSkillLevel(102)));

            Restart();
            pd = PlayerDataManager.Instance;
            // Level, chosen character and puzzle skill levels are all read back from storage after
            // the restart.
            Assert.Equal((3, "Astaroth", 3), (pd.playerData.Level, pd.GetCurrentPlayCharacterId(), pd.GetPuzzleSkillLevel(101)));
            Assert.True(pd.IsEpisodeCleared(1));
            Assert.False(pd.IsStageCleared("STG_0201"));
        }

        [Fact]
        public void MonsterPiecesLevelUpAndTheDeckIsSaved()
        {
            Launch();
            var dm = BlockMonsterListDM.Instance;
            // The deck is copied with ToList so the checks below do not depend on the live list.
            var deck = dm.GetPlayerMonsterDeck().ToList();
            Assert.Equal(BlockMonsterListDM.playerMonsterDeckSize, deck.Count);
            // Every deck monster starts at level 1 holding one piece.
            Assert.All(deck, id => Assert.Equal((1, 1), (dm.GetMonsterSD(id).level, dm.GetMonsterSD(id).count)));
            Assert.False(dm.CheckCanLevelup(102));   // grade 2 needs more than one piece
            dm.AddMonsterBlockPiece(102, 4);
            Assert.True(dm.CheckCanLevelup(102));
            dm.MonsterLevelUp(102);
            var info = dm.GetMonsterSD(102);
            // The upgrade table is read with grade first and level second, here grade 2 at level
            // 1.
            int cost = BlockMonsterUpgradeTable.Instance.GetPieceRequireCount(2, 1);
            // One starting piece plus 4 added makes 5. The level-up spends cost of them and moves
            // 102 to level 2.
            Assert.Equal((2, 5 - cost), (info.level, info.count));
            int updatedGrade = 0;
            dm.OnPlayerDeckUpdated += g => updatedGrade = g;
            dm.AddMonsterBlockPiece(902, 1);
            // The second argument is a grade, and its slot is the deck index one below it. Grade 3
            // puts 902 at index 2 and is passed to OnPlayerDeckUpdated.
            dm.UpdatePlayerDeck(dm.GetMonsterSD(902), 3);
            Assert.Equal((3, 902), (updatedGrade, dm.GetPlayerMonsterDeck()[2]));

            Restart();
            dm = BlockMonsterListDM.Instance;
            Assert.Equal(902, dm.GetPlayerMonsterDeck()[2]);
            Assert.Equal(2, dm.GetMonsterSD(102).level);
        }

        [Fact]
        public void AssetTypeImageShowsItsTypesIconAndSkillIconsAreFound()
        {
            Launch();
            // AssetTypeImage needs an Image on the same object. After a short wait it shows the
            // sprite named Asset_ plus its type.
            var icon = new GameObject("icon", typeof(RectTransform));
            icon.AddComponent<Image>();
            icon.AddComponent<AssetTypeImage>().type = AssetType.GEM;
            Do("wait 0.1");
            Assert.Equal("Asset_GEM", icon.GetComponent<Image>().sprite.name);
            // ChangeType swaps the sprite at once, with no wait needed.
            icon.GetComponent<AssetTypeImage>().ChangeType(AssetType.GOLD);
            Assert.Equal("Asset_GOLD", icon.GetComponent<Image>().sprite.name);
            Assert.Equal("SI_1002", SpriteData.Instance.GetSkillIcon("SI_1002").name);
            Assert.Equal("MI_103", SpriteData.Instance.GetSkillIcon("MI_103").name);
            // An unknown sprite name yields the shared no-image sprite, the same instance
            // GetNoImage returns.
            Assert.Same(SpriteData.Instance.GetNoImage(), SpriteData.Instance.GetData("NO_SUCH_SPRITE"));
        }

        [Fact]
        public void GameProgressGivesPlayableLimitsAndIsSaved()
        {
            Launch();
            var gp = GameProgressManager.Instance;
            // With tutorial progress at 0, only episode 1, sub-stage 1 is playable.
            Assert.Equal((1, 1), (gp.PlayableEpisodeLimit, gp.PlayableSubStageLimit));
            bool ended = false;
            gp.CheckAndStartEventProgress(() => ended = true);   // progress 0's event is in the Dungeon, not here
            Assert.True(ended);
            // The callback ran and no progress data was started here.
            Assert.Null(gp.currentProgressData);
            Assert.Equal(0, DataController.Instance.TutorialProgress);
            // Raising tutorial progress to 2 opens sub-stage 2 of episode 1.
            gp.SetTutorialProgress(2);
            Assert.Equal((1, 2), (gp.PlayableEpisodeLimit, gp.PlayableSubStageLimit));

            Restart();
            gp = GameProgressManager.Instance;
            Assert.Equal((2, 1, 2), (DataController.Instance.TutorialProgress, gp.PlayableEpisodeLimit, gp.PlayableSubStageLimit));
            // Progress 7 opens episode 2.
            gp.SetTutorialProgress(7);
            Assert.Equal(2, gp.PlayableEpisodeLimit);
        }

        /// <summary>In the GameScene that the sortie loads, plays as a quick player (past the title card, stories and the level-up dialog's OK; the enemies
        /// fall before each move, which drags the next blocks over a chain of empty cells) to the result dialog, then back to town.</summary>
        internal static void WinStageAndGoToTown()
        {
            // Runs at most 300 rounds and stops when the result dialog's ToDungeon button is
            // active. The comparison with true keeps looping while the dialog or its instance is
            // missing.
            for (int i = 0; i < 300 && UI_GameResultDialog.Instance?.ToDungeonButton.gameObject.activeInHierarchy != true; i++)
            {
                if (UIController.Instance?.Peek()?.PairKey == "game_title") Do("click UIController/GameTitle/Canvas/Panel");
                Do("click UIController/Dialogue/Canvas/Panel/SkipButton");
                if (UIController.Instance?.Peek()?.PairKey == "dialog_levelup") Do("click UIController/LevelupDialog/Canvas/Panel/OkButton");
                Do("wait 0.2");
                var pm = PlayManager.Instance;
                // Everything below acts only while the puzzle is waiting for a move; otherwise the
                // round ends after the clicks and the wait.
                if (pm?.currentState != GameState.PUZZLE || pm.puzzleManager.State != PuzzleState.WAITING) continue;
                // Each enemy takes damage equal to its current HP.
                foreach (var e in pm.battleManager.enemies) e.ability.AbsoluteDamage(e.ability.CurrentHP);
                // From each empty cell, a path grows one empty, unvisited neighbour at a time
                // until it is as long as the queue of next blocks. The search never backtracks, so
                // a start that runs into a dead end is dropped and the next one is tried. The
                // first full path is dragged.
                foreach (var start in BlockStageManager.Instance.GetAllEmptyBlock())
                {
                    var cells = new List<HexagonBlock> { start };
                    for (HexagonBlock next; cells.Count < NextBlockManager.Instance.currentNumbers.Count
                        && (next = cells.Last().neighbors.Select(x => x.block).FirstOrDefault(b => b != null && b.IsEmptyBlock() && !cells.Contains(b))) != null;) cells.Add(next);
                    if (cells.Count == NextBlockManager.Instance.currentNumbers.Count) { Drag(cells); break; }
                }
            }
            // A level-up dialog still on top would sit over the result dialog's button.
            Assert.NotEqual("dialog_levelup", UIController.Instance.Peek()?.PairKey);
            Do("click UIController/GameResult/Canvas/Panel/ToDungeonButton");
            // Waits long enough for the town scene to load.
            Do("wait 8");
        }

        [Fact]
        public void TheFirstStagesFirstClearGivesTheLibraryKeyWhichUnsealsTheLibraryAndEveryScreenFindsItsArt()
        {
            var missing = new List<string>();
            // Collects every log message starting with "No Image" for the whole run, so a screen
            // whose art is missing fails the final assert.
            System.Action<LogType, string> log = (t, m) => { if (m.StartsWith("No Image")) missing.Add(m); };
            Debug.Logged += log;
            LoadTown();
            Do("click UI/main/Canvas/Window/MenuBar/StoryMap");
            Do("wait 3");
            Do("click Area1");
            Do("wait 2");
            Do("click UI/stage_select/Canvas/Window/StageList/Content/UI_StageSelectItem");
            Do("wait 2");
            Do("click UI/battle_prepare/Canvas/Window/gameStartButton");
            WinStageAndGoToTown();
            // The first clear of the first stage puts one library key in the inventory.
            Assert.Equal(1, ItemInventory.Instance.FindItemData("IT_T001").Count);
            Do("click Town/ds_library/Button");
            Do("wait 1");
            // Building the library with the key leaves it at UPGRADE_MAX once the 12-second wait
            // is over.
            Do("click UI/structure_info/Canvas/Window/BuildButton");
            Do("wait 12");
            Assert.Equal(StructureState.UPGRADE_MAX, DungeonStructureManager.Instance.GetStructure("ds_library").stateData.currentState);
            Debug.Logged -= log;
            Assert.Empty(missing);
        }

        [Fact]
        public void TheTutorialCommandSetsTheFirstStageAndHeadsForTheGameScene()
        {
            Launch();
            Do("load Dungeon");
            Do("wait 3");
            Assert.Equal(0, DataController.Instance.TutorialProgress);   // progress 0's event runs in the GameScene
            // The tutorial command fills GameParameter for a battle tutorial of STG_0101 in story
            // mode and sets GameScene as the next scene to load.
            GameProgressManager.Instance.RunCommand("LOAD_SCENE_TUTORIAL");
            var p = GameParameter.Instance;
            Assert.Equal((true, GameMode.STORY_MODE, "STG_0101"), (p.BattleTutorial, p.selectedMode, p.stageItemData.StageID));
            Assert.Equal("GameScene", LoadingSceneManager.nextScene);
            bool ended = false;
            GameProgressManager.Instance.CheckAndStartEventProgress(() => ended = true);   // the replay is for the GameScene
            Assert.True(ended);
            Assert.Null(GameProgressManager.Instance.currentProgressData);
        }
    }
}

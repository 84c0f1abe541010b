/*
 * Runs end-to-end xUnit checks on the town's menus: character select and training, stage sortie,
 * the shop, cooking, block monster upgrades, the forge and the equipment list. Each test loads the
 * town, sets state directly on singletons (player level, assets, inventory) or through ES3 saves,
 * then drives the UI with click, wait and key commands passed as text to Do. Screens are reached
 * by hierarchy paths, and the key at the top of the UIController stack (Peek().PairKey) shows
 * which screen a click opened. The Theory cases each fall short of exactly one requirement, so
 * nothing may be spent or levelled.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CharacterTests : GameTest
    {
        /// <summary>
        /// Common hierarchy prefix of the character window; the paths below are appended to it.
        /// </summary>
        const string Win = "UI/character/Canvas/Window/";

        /// <summary>
        /// Always loads the town first; a null key stops there, so tests that open screens by their
        /// own route still start from the town.
        /// </summary>
        static void Open(string key)
        {
            LoadTown();
            if (key == null) return;
            UIController.Instance.AddUI(key);
            Do("wait 1");
        }

        /// <summary>
        /// Overwrites the player level and the gold and soul crystal counts, which together decide
        /// whether training can proceed.
        /// </summary>
        static void Wallet(int playerLevel, int gold, int crystal)
        {
            PlayerDataManager.Instance.playerData.Level = playerLevel;
            DataController.Instance.assets[AssetType.GOLD] = gold;
            DataController.Instance.assets[AssetType.SOUL_CRYSTAL] = crystal;
        }

        /// <summary>
        /// GameObject.Find returns only active objects and null when the path misses, so a wrong or
        /// hidden path fails here with a NullReferenceException.
        /// </summary>
        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        /// <summary>
        /// GetComponentsInChildren includes the root and skips inactive children by default, so
        /// list lengths count only visible items.
        /// </summary>
        static T[] Items<T>(string path) where T : Component => GameObject.Find(path).GetComponentsInChildren<T>();

        [Fact]
        public void CharacterWindowShowsThePlayableCharacterAndLocksTheOthers()
        {
            Open("character");
            var items = Items<UI_CharacterSelectItem>(Win + "CharacterSelect/Content");
            // Two characters are expected, in this order; indexes 0 and 1 below depend on it.
            Assert.Equal(new[] { "Beelzevela", "Astaroth" }, items.Select(i => i.CharacterId));
            Assert.True(items[0].IsSelected && !items[0].itemLocker.gameObject.activeSelf);
            // A locked entry is shown by an active locker and a black-tinted icon.
            Assert.True(items[1].itemLocker.gameObject.activeSelf && items[1].CharacterIconImage.color == Color.black);
            var illust = Object.FindObjectOfType<UI_CharacterSelectIllust>();
            Assert.Equal("1", illust.LevelText.text);
            Assert.Equal("Beelzevela", illust.CharacterImage.sprite.name);
            // Clicking the locked entry must leave it unselected, and the inspector keeps the
            // values checked below.
            Do("click " + Win + "CharacterSelect/Content/" + items[1].name);
            Assert.False(items[1].IsSelected);
            Assert.Equal("LV 1", Text(Win + "Inspector/Skill1/SkillLevelText"));
            Assert.Equal("15", Object.FindObjectOfType<UI_CharacterInspector>().StatusAtkText.text);
        }
    
        [Fact]
        public void InspectorShowsTheSavedWeaponsLevelAndItsStats()
        {
            // Beelzevela starts unlocked and Astaroth locked, both at level 1; only the weapon
            // level is raised, to 3.
            var saved = new System.Collections.Generic.Dictionary<string, SD_CharacterUpgradeInfo> { ["Beelzevela"] = new SD_CharacterUpgradeInfo("Beelzevela", 1, true), ["Astaroth"] = new SD_CharacterUpgradeInfo("Astaroth", 1, false) };
            saved["Beelzevela"].Weapon.level = 3;
            // Saved before the town loads, so the inspector opened through the menu bar reads this
            // state rather than defaults.
            ES3.Save(CharacterUpgradeDM.SaveKey, saved);
            Open(null);
            Do("click UI/main/Canvas/Window/MenuBar/Character");
            Do("wait 2");
            var inspector = Object.FindObjectOfType<UI_CharacterInspector>();
            // The weapon text ends with its level on its own line.
            Assert.EndsWith("\nLV 3", inspector.WeaponDataText.text);
            // level 1's ATK 13 and HP 120, with weapon level 3's 15% ATK, +6 ATK and +30 HP
            Assert.Equal(("20", "150"), (inspector.StatusAtkText.text, inspector.StatusHpText.text));
        }

        [Fact]
        public void TrainingLevelsTheCharacterUpForGoldAndSoulCrystalAndSavesIt()
        {
            Open("character");
            // Player level 2 with 150 gold and 5 crystals; the asserts below expect a cost of 100
            // gold and 5 crystals, leaving 150 − 100 = 50 and 5 − 5 = 0.
            Wallet(2, 150, 5);
            Do("click " + Win + "Inspector/LevelUpButton");
            Do("wait 1");
            // The inspector's button opens the separate training screen on top of the character
            // window.
            Assert.Equal("character_training", UIController.Instance.Peek().PairKey);
            Do("click UI/character_training/Canvas/Window/LevelUpButton");
            Do("wait 5");
            Assert.Equal(50, DataController.Instance.assets[AssetType.GOLD]);
            Assert.Equal(0, DataController.Instance.assets[AssetType.SOUL_CRYSTAL]);
            // The new level must be persisted through ES3, not just kept in memory.
            Assert.Equal(2, ES3.Load<System.Collections.Generic.Dictionary<string, SD_CharacterUpgradeInfo>>(CharacterUpgradeDM.SaveKey)["Beelzevela"].level);
            // Escape closes the training screen, after which the illustration's level text must
            // show the new level.
            Do("key Escape");
            Do("wait 1");
            Assert.Equal("2", Text(Win + "Illust/LevelText"));
        }

        [Theory]
        [InlineData(1, 100, 5)]
        [InlineData(2, 99, 5)]
        [InlineData(2, 100, 4)]
        public void TrainingNeedsAHigherArcanaStoneLevelAndTheFullCost(int playerLevel, int gold, int crystal)
        {
            Open("character");
            Wallet(playerLevel, gold, crystal);
            Do("click " + Win + "Inspector/LevelUpButton");
            Do("wait 1");
            Do("click UI/character_training/Canvas/Window/LevelUpButton");
            Do("wait 5");
            // Every case must leave the character at level 1 and the gold untouched.
            Assert.Equal(1, CharacterUpgradeDM.Instance.GetCharacterUpgradeData("Beelzevela").level);
            Assert.Equal(gold, DataController.Instance.assets[AssetType.GOLD]);
        }
    
        [Fact]
        public void StageListOpensTheSortieForAnUnlockedStageAndTheSortieSavesTheCharacter()
        {
            Open(null);
            // Astaroth is unlocked so the sortie's character step has a second choice.
            CharacterUpgradeDM.Instance.UnlockCharacter("Astaroth");
            // The overload with true also finds the panel while it is inactive, so the episode is
            // set before the stage list is shown.
            Object.FindObjectOfType<UI_StageSelectPanel>(true).SetEpisode(1, new EpisodeSubAreaData { EpisodeSubId = 1, AreaNameTextId = "" });
            UIController.Instance.AddUI("stage_select");
            Do("wait 1");
            var stages = Items<UI_StageSelectItem>("UI/stage_select/Canvas/Window/StageList/Content");
            // Episode 1's first sub-area lists two stages, and only the first is open.
            Assert.Equal(new[] { "STG_0101", "STG_0102" }, stages.Select(i => i.ItemId));
            Assert.True(stages[1].LockObject.activeSelf && !stages[0].LockObject.activeSelf);
            Click(stages[1]);
            // Clicking the locked stage must leave the stage list on top.
            Assert.Equal("stage_select", UIController.Instance.Peek().PairKey);
            Click(stages[0]);
            Do("wait 1");
            Assert.Equal("battle_prepare", UIController.Instance.Peek().PairKey);
            Assert.Equal(GameMode.STORY_MODE, GameParameter.Instance.selectedMode);
            Assert.Equal("STG_0101", GameParameter.Instance.stageItemData.StageID);
            // After Next, the current play character is expected to be Astaroth.
            Do("click UI/battle_prepare/Canvas/Window/CharacterSelect/Next");
            Assert.Equal("Astaroth", PlayerDataManager.Instance.GetCurrentPlayCharacterId());
        }
    
        [Theory]
        [InlineData(250, 150, 2)]
        [InlineData(99, 99, 3)]
        public void DragonsLairSellsItsStockForTheItemsPrice(int gold, int goldAfter, int stockAfter)
        {
            Open("dragons_lair");
            DataController.Instance.assets[AssetType.GOLD] = gold;
            Do("click UI/dragons_lair/Canvas/Window/Product/PurchaseButton");
            Do("wait 1");
            Assert.Equal("item_payment", UIController.Instance.Peek().PairKey);
            Do("click UI/item_payment/Canvas/Window/PurchaseButton");
            Do("wait 1");
            Assert.Equal(goldAfter, DataController.Instance.assets[AssetType.GOLD]);
            Assert.Equal(stockAfter, Object.FindObjectOfType<UI_DragonsLairProductItem>(true).StockData.StockCount);
            // Items bought equal 3 minus the remaining stock; a missing inventory entry counts as
            // 0.
            Assert.Equal(3 - stockAfter, ItemInventory.Instance.FindItemData("IT_X001")?.Count ?? 0);
        }

        /// <summary>
        /// Sets up a cooking attempt with the given kitchen tools and IT_3000 ingredients, then
        /// presses the first recipe's start button.
        /// </summary>
        static void Cook(int tools, int ingredients)
        {
            // Written before the town loads so the cafeteria building is already at UPGRADE_MAX.
            ES3.Save("ds_cafeteria", new DungeonStructureStateData { currentState = StructureState.UPGRADE_MAX, Level = 1 });
            Open(null);
            DataController.Instance.assets[AssetType.KITCHEN_TOOL] = tools;
            // AddItem is skipped for zero, so a zero case has no inventory entry at all.
            if (ingredients > 0) ItemInventory.Instance.AddItem("IT_3000", ingredients);
            Do("click Town/ds_cafeteria/Button");
            Do("wait 1");
            Do("click UI/cafeteria/Canvas/Window/RecipePage/RecipeListView/Content/UI_RecipeListItem/CookingStartButton");
            Do("wait 0.1");
        }

        [Fact]
        public void CookingSpendsATool()
        {
            // One tool and two ingredients; success must use up both, leaving no IT_3000 entry.
            Cook(1, 2);
            // The cooking scene runs for a while before the result and the get_item screen appear.
            Do("wait 4.5");
            Assert.Equal(0, DataController.Instance.assets[AssetType.KITCHEN_TOOL]);
            Assert.Null(ItemInventory.Instance.FindItemData("IT_3000"));
            var scene = Object.FindObjectOfType<UI_CookingScene>();
            Assert.Equal("get_item", UIController.Instance.Peek().PairKey);
            Assert.Equal("조리 성공!", scene.CookingResultText.text);
            // The recipe at index 1 must still show its lock panel.
            Assert.True(Items<UI_RecipeListItem>("UI/cafeteria/Canvas/Window/RecipePage")[1].LockPanel.activeSelf);
        }

        [Theory]
        [InlineData(0, 2)]
        [InlineData(1, 1)]
        public void CookingNeedsTheToolsAndTheIngredients(int tools, int ingredients)
        {
            Cook(tools, ingredients);
            Do("wait 1");
            Assert.Equal(tools, DataController.Instance.assets[AssetType.KITCHEN_TOOL]);
            Assert.Equal(ingredients, ItemInventory.Instance.FindItemData("IT_3000")?.Count ?? 0);
            // A failed start must not create the cooking scene, and nothing is spent.
            Assert.Null(Object.FindObjectOfType<UI_CookingScene>());
        }

        /// <summary>
        /// Gives monster 101 the given pieces and gold, opens its info dialog and presses upgrade,
        /// then returns the dialog for checks.
        /// </summary>
        static UI_BlockMonsterInfoDialog MonsterInfo(int pieces, int gold)
        {
            Open(null);
            BlockMonsterListDM.Instance.AddMonsterBlockPiece(101, pieces);
            DataController.Instance.assets[AssetType.GOLD] = gold;
            var info = UI_BlockMonsterInfoDialog.Instance;
            info.Setup("101");
            info.Show();
            Do("wait 1");
            Do("click UI/dialog_blockdata/Canvas/Window/UpgradeButton");
            Do("wait 3");
            return info;
        }

        [Fact]
        public void BlockMonsterLevelsUpForPiecesAndGold()
        {
            // Two pieces and 80 gold: the expected result is level 2 with one field left at 1,
            // gold 80 − 50 = 30, and a next cost of 100.
            var info = MonsterInfo(2, 80);
            Assert.Equal(new SD_MonsterInfo(101, 2, 1), BlockMonsterListDM.Instance.GetMonsterSD(101));
            Assert.Equal(30, DataController.Instance.assets[AssetType.GOLD]);
            Assert.Equal("2", info.LevelText.text);
            Assert.Equal("100", info.UpgradeCostText.text);
        }

        [Theory]
        [InlineData(0, 80)]
        [InlineData(1, 49)]
        public void BlockMonsterLevelUpNeedsThePiecesAndTheGold(int pieces, int gold)
        {
            MonsterInfo(pieces, gold);
            Assert.Equal(1, BlockMonsterListDM.Instance.GetMonsterSD(101).level);
            Assert.Equal(gold, DataController.Instance.assets[AssetType.GOLD]);
        }

        [Fact]
        public void ForgeSocketTakesAMonsterOfItsColourFromTheChooser()
        {
            Open("forge");
            // The first socket's target block level decides which monsters the chooser may list.
            var socket = UI_ForgeManager.Instance.Sockets[0];
            Click(socket);
            Assert.Equal("blockmonster_chooser", UIController.Instance.Peek().PairKey);
            var items = Items<BlockUIItem>("UI/blockmonster_chooser/Canvas/Window/SocketInfo");
            // Every listed monster's grade must equal the socket's target level.
            Assert.All(items, i => Assert.Equal(socket.GetTargetBlockLevel(), i.GetMonsterData().grade));
            Click(items[0]);
            Do("click UI/blockmonster_chooser/Canvas/Window/ChooseButton");
            Do("wait 1");
            // DataID is a string; it is parsed so it can be compared with the socket's integer
            // block id.
            var id = int.Parse(items[0].GetMonsterData().DataID);
            Assert.Equal(id, socket.GetBlockId());
            // The choice must also reach the character's weapon data in socket slot 0.
            Assert.Equal(id, CharacterUpgradeDM.Instance.GetCharacterUpgradeData("Beelzevela").Weapon.socketBlocks[0]);
        }

        [Fact]
        public void MonsterSubmenuLevelsUpForPiecesAlone()
        {
            Open(null);
            BlockMonsterListDM.Instance.AddMonsterBlockPiece(101, 1);
            // The grouped show-all view is needed for the ShowAll list read below.
            UI_BlockMonsterChooser.Instance.SetViewType(UI_BlockMonsterChooser.ViewType.SHOW_ALL_BY_GROUP);
            UI_BlockMonsterChooser.Instance.Show(null);
            Do("wait 1");
            var item = Items<BlockUIItem>("UI/blockmonster_chooser/Canvas/Window/ShowAll")[0];
            UI_MonsterItemSubmenu.Instance.SetData(item, true, false, "101").Show();
            Do("click UI/MonsterSubmenu/LevelUpButton");
            // One piece and no gold set: the submenu's level-up takes monster 101 to level 2 with
            // the other field at 0.
            Assert.Equal(new SD_MonsterInfo(101, 2, 0), BlockMonsterListDM.Instance.GetMonsterSD(101));
            // The list item's own level label must update as well.
            Assert.Equal("LV 2", item.BMLevelText.text);
        }
    
        [Fact]
        public void MonsterSubmenuOpensTheInfoDialogAndAddsTheMonsterToTheDeck()
        {
            Open(null);
            UI_BlockMonsterChooser.Instance.SetViewType(UI_BlockMonsterChooser.ViewType.SHOW_ALL_BY_GROUP);
            UI_BlockMonsterChooser.Instance.Show(null);
            Do("wait 1");
            var item = Items<BlockUIItem>("UI/blockmonster_chooser/Canvas/Window/ShowAll")[1];
            UI_MonsterItemSubmenu.Instance.SetData(item, false, true, "902").Show();
            Do("wait 0.4");
            Do("click UI/MonsterSubmenu/AddButton");
            // Monster 902 must be at index 2 of the saved deck list.
            Assert.Equal(902, ES3.Load<System.Collections.Generic.List<int>>(BlockMonsterListDM.DeckSaveKey)[2]);
            // The submenu is shown again because adding closed it, and the info button is on it.
            UI_MonsterItemSubmenu.Instance.Show();
            Do("wait 0.4");
            Do("click UI/MonsterSubmenu/InfoButton");
            Do("wait 0.5");
            Assert.Equal("dialog_blockdata", UIController.Instance.Peek().PairKey);
            // Opening the info dialog collapses the submenu to zero height.
            Assert.Equal(0f, UI_MonsterItemSubmenu.Instance.transform.localScale.y);
        }

        [Fact]
        public void InfoDialogStepsThroughTheObtainableMonsters()
        {
            Open(null);
            var info = UI_BlockMonsterInfoDialog.Instance;
            info.Setup("101");
            info.Show();
            Do("wait 0.5");
            // Monster 101 is first in the obtainable order, so Prev starts disabled.
            Assert.False(info.PrevButton.interactable);
            Do("click UI/dialog_blockdata/Canvas/Window/NextButton");
            Assert.Equal(BlockMonsterDataManager.Instance.GetObject("102").GetTranslatedNameText(), info.MonsterNameText.text);
            Do("click UI/dialog_blockdata/Canvas/Window/PrevButton");
            // Stepping back shows 101's level and disables Prev again.
            Assert.Equal("1", info.LevelText.text);
            Assert.False(info.PrevButton.interactable);
        }

        [Fact]
        public void PlayerInfoDialogShowsTheLevelAndItsBonuses()
        {
            Open(null);
            PlayerDataManager.Instance.playerData.Level = 2;
            Do("click UI/main/Canvas/Window/PlayerInfoBar/PlayerInfoButton");
            Do("wait 0.5");
            var dlg = Object.FindObjectOfType<UI_PlayerInfoDialog>();
            // Player level 2 is expected to show required EXP 5, HP bonus 20 and ATK bonus 4.
            Assert.Equal(new[] { "2", "5", "20", "4" }, new[] { dlg.PlayerLevelText.text, dlg.RequireExpText.text, dlg.HPAccText.text, dlg.AtkAccText.text });
        }

        [Fact]
        public void LevelUpScreenComparesTheStatsAndWaitsBeforeItsButton()
        {
            Open(null);
            CharacterUpgradeDM.Instance.CharacterLevelUp("Beelzevela", 1);
            var screen = UI_CharacterLevelUp.Instance.SetupCharacter("Beelzevela");
            screen.Show();
            Do("wait 1");
            // After the level-up call, the screen compares level 2's stats: ATK 13 to 16 and HP
            // 120 to 140.
            Assert.Equal(new[] { "2", "13", "16", "120", "140" }, new[] { screen.NextLevelText.text, screen.AtkIncBeforeText.text, screen.AtkIncResultText.text, screen.HPIncBeforeText.text, screen.HPIncResultText.text });
            Assert.Equal("character_levelup", UIController.Instance.Peek().PairKey);
            // The confirm button stays hidden at first and appears after about two seconds in
            // total.
            Assert.False(screen.LevelUpCheckButton.gameObject.activeSelf);
            Do("wait 1.1");
            Assert.True(screen.LevelUpCheckButton.gameObject.activeSelf);
        }

        [Fact]
        public void EquipmentDialogListsTheWeaponsWithDurabilityAndTheRepairFilterHidesWholeOnes()
        {
            Open(null);
            foreach (var id in new[] { "IT_W001", "IT_W002" })
            {
                ItemInventory.Instance.AddItem(id);
                // Each weapon needs a state entry as well as the inventory item for its durability
                // to show.
                WeaponStateManager.Instance.CreateWeaponStateData(id);
            }
            // IT_W002 goes from 80 to 50 durability; IT_W001 stays full at 100.
            WeaponStateManager.Instance.ReduceDurability("IT_W002", 30);
            UI_EquipmentDialog.Instance.SetData("Beelzevela");
            UIController.Instance.AddUI("equipment");
            Do("wait 1");
            var list = UI_EquipmentDialog.Instance.WeaponList;
            var items = list.GetComponentsInChildren<WeaponStateListItem>();
            Assert.Equal(new[] { "100 / 100", "50 / 80" }, items.Select(x => x.DurabilityText.text).ToArray());
            // The filter takes effect only after Refresh, and then only the damaged weapon
            // remains.
            list.UseFixableFilter = true;
            list.Refresh();
            Assert.Equal(new[] { "IT_W002" }, list.GetComponentsInChildren<WeaponStateListItem>().Select(x => x.ItemId).ToArray());
        }
    }
}

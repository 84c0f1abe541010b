using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DungeonTests : GameTest
    {
        /// <summary>A player with these structures saved touches the title and comes to the town.</summary>
        static void ToTown(params (string id, StructureState state, int level)[] saved)
        {
            // The states are saved before Commands.Start so the town is built from them. The long
            // waits cover the title screen and the move to the town.
            foreach (var (id, state, level) in saved) ES3.Save(id, new DungeonStructureStateData { currentState = state, Level = level });
            Commands.Start();
            Do("wait 15");
            Do("click Canvas/TouchToStartBG");
            Do("wait 5");
        }

        static BaseDungeonStructure Structure(string id) => DungeonStructureManager.Instance.GetStructure(id);

        [Fact]
        public void TouchOnTitleBringsTheTownWithItsStructuresByState()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1), ("ds_goldmine", StructureState.UPGRADABLE, 2));
            // The scene command's output ends in a line break, and the carriage return is removed
            // so the check works on any platform.
            Assert.Equal("Dungeon\n", Do("scene").Replace("\r", ""));
            var forge = Structure("ds_forge");
            // A forge at level 1 shows only the first of its three structure models.
            Assert.True(!forge.SealObject.activeSelf && forge.Structures.activeSelf && forge.NPC.activeSelf);
            Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(i => forge.Structures.transform.GetChild(i).gameObject.activeSelf));
            var mine = (DS_GoldMine)Structure("ds_goldmine");
            // A gold mine saved as upgradable at level 2 reads back as UPGRADE_MAX, and its second
            // worker is shown.
            Assert.Equal(StructureState.UPGRADE_MAX, mine.stateData.currentState);
            Assert.True(mine.Workers[1].gameObject.activeInHierarchy);
            var shop = Structure("ds_workshop");
            // A structure with nothing saved stays sealed.
            Assert.Equal(StructureState.SEALED, shop.stateData.currentState);
            Assert.True(shop.SealObject.activeSelf && !shop.Structures.activeSelf);
        }

        [Fact]
        public void TapOnABuiltStructureOpensItsWindowAndEscapeClosesIt()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1));
            Do("click Town/ds_forge/Button");
            Do("wait 1");
            Assert.Equal("forge", UIController.Instance.Peek().PairKey);
            Do("key Escape");
            Do("wait 1");
            Assert.Null(UIController.Instance.Peek());
        }

        [Fact]
        public void TapOnASealedStructureShowsItsInfoAndTheKeyUnsealsAndBuildsIt()
        {
            ToTown();
            Singleton<ItemInventory>.Instance.AddItem("IT_T001");
            var library = Structure("ds_library");
            Do("click Town/ds_library/Button");
            Do("wait 1");
            Assert.Equal("structure_info", UIController.Instance.Peek().PairKey);
            // Holding the key item IT_T001 makes the library unsealable. Building it takes it
            // straight to UPGRADE_MAX at level 1 and opens the contents unlock window.
            Assert.Equal(StructureState.UNSEALABLE, library.stateData.currentState);
            Do("click UI/structure_info/Canvas/Window/BuildButton");
            Do("wait 12");
            Assert.Equal(StructureState.UPGRADE_MAX, library.stateData.currentState);
            Assert.Equal(1, library.stateData.Level);
            Assert.True(library.Structures.activeSelf && !library.SealObject.activeSelf);
            Assert.Equal("contents_unlock", UIController.Instance.Peek().PairKey);
        }

        [Fact]
        public void BuildWaitsForItsGoldCost()
        {
            ToTown(("ds_forge", StructureState.UNSEALABLE, 0));
            var forge = Structure("ds_forge");
            Do("click Town/ds_forge/Button");
            Do("wait 1");
            Do("click UI/structure_info/Canvas/Window/BuildButton");
            // The first press only unseals the forge to BUILDABLE. The build itself needs 100
            // gold: 99 leaves the level at 0, and 100 builds level 1.
            Do("wait 6");
            Assert.Equal(StructureState.BUILDABLE, forge.stateData.currentState);
            DataController.Instance.assets[AssetType.GOLD] = 99;
            Do("click UI/structure_info/Canvas/Window/BuildButton");
            Do("wait 6");
            Assert.Equal(0, forge.stateData.Level);
            Do("key Escape");
            Do("wait 1");
            Do("click Town/ds_forge/Button");
            Do("wait 1");
            // This time the info window is reopened through the forge's own window.
            Do("click UI/forge/Canvas/Window/StructureInfoButton");
            Do("wait 1");
            DataController.Instance.assets[AssetType.GOLD] = 100;
            Do("click UI/structure_info/Canvas/Window/BuildButton");
            Do("wait 6");
            Assert.Equal((StructureState.UPGRADABLE, 1), (forge.stateData.currentState, forge.stateData.Level));
        }

        /// <summary>
        /// An item not in the inventory counts as 0.
        /// </summary>
        static int Count(string id) => Singleton<ItemInventory>.Instance.FindItemData(id)?.Count ?? 0;

        [Fact]
        public void DarkPortalGivesOneFreeDrawADayThenDrawsForSkullCoins()
        {
            ToTown();
            var draws = new System.Collections.Generic.List<bool>();
            // OnRecall records true for the free draw and false for the coin draw.
            UI_DarkPortalManager.Instance.OnRecall += draws.Add;
            Do("click Town/Portal/Button");
            Do("wait 1");
            Assert.Equal("dark_portal", UIController.Instance.Peek().PairKey);
            Do("click UI/dark_portal/Canvas/Window/FreeRecallButton");
            Do("wait 1");
            Do("click UI/dark_portal/Canvas/Window/SkipButton");
            Do("wait 2");
            var got = new[] { "IT_M101", "IT_M102", "IT_M103", "IT_X001" }.Sum(Count);
            // One free draw yields between one and four of these items.
            Assert.InRange(got, 1, 4);
            Assert.Equal("get_item", UIController.Instance.Peek().PairKey);
            Do("key Escape");
            Do("wait 1");
            Assert.False(UI_DarkPortalManager.Instance.FreeRecallButton.gameObject.activeSelf);
            DataController.Instance.assets[AssetType.SKULL_COIN] = 7;
            Do("click UI/dark_portal/Canvas/Window/CoinRecallButton");
            Do("wait 5");
            // A coin draw costs five skull coins: 7 - 5 = 2.
            Assert.Equal(2, DataController.Instance.assets[AssetType.SKULL_COIN]);
            Assert.Equal(new[] { true, false }, draws);
        }

        [Fact]
        public void GoldMineCollectsAFinishedShiftByLevelAndStartsTheNext()
        {
            var now = System.DateTime.UtcNow;
            // The shift ran from nine hours ago to one hour ago, so it is an eight-hour shift that
            // is already finished.
            ES3.Save(UI_GoldMineManager.GoldMineDataKey, new SD_GoldMineState { IsStarted = true, startTime = now.AddHours(-9), finishTime = now.AddHours(-1) });
            ToTown(("ds_goldmine", StructureState.UPGRADABLE, 2));
            var mine = UnityEngine.Object.FindObjectOfType<UI_GoldMineManager>();
            var (gold, gem) = (DataController.Instance.assets[AssetType.GOLD], DataController.Instance.assets[AssetType.GEM]);
            Do("click Town/ds_goldmine/Button");
            Do("wait 1");
            Assert.Equal("작업 완료!", mine.WorkStateText.text);
            Assert.Equal("win", mine.Workers[1].spineAni.AnimationName);
            Do("click UI/goldmine/Canvas/Window/AcquisitionButton");
            Do("wait 1");
            // A level 2 mine pays 16000 gold and 15 gems per shift. Collecting starts the next
            // eight-hour shift, so about 07:59 remains, and the worker switches from "win" to
            // "atk".
            Assert.Equal(gold + 16000, DataController.Instance.assets[AssetType.GOLD]);
            Assert.Equal(gem + 15, DataController.Instance.assets[AssetType.GEM]);
            Assert.Equal("get_item", UIController.Instance.Peek().PairKey);
            Assert.False(mine.AcquisitionButton.interactable);
            Assert.StartsWith("07:59:", mine.RemainingTimeText.text);
            Assert.Equal("atk", mine.Workers[1].spineAni.AnimationName);
        }

        [Fact]
        public void WorkshopRunsOneJobAtATimeAndFinishesItAtOnceForGems()
        {
            ToTown(("ds_workshop", StructureState.UPGRADABLE, 1));
            var shop = (DS_Workshop)Structure("ds_workshop");
            // The rows are taken before the window opens, which is why inactive children are
            // included.
            var rows = UnityEngine.Object.FindObjectOfType<UI_Workshop>().WorkerItemListRoot.GetComponentsInChildren<UI_WorkerItem>(true);
            Do("click Town/ds_workshop/Button");
            Do("wait 1");
            Do("click UI/workshop/Canvas/Window/WorkerItemListRoot/Worker0/StartButton");
            Do("wait 1");
            // While one worker is busy, the other waits, and the new job shows about 29 minutes
            // left of 30.
            Assert.Equal((WorkerState.WORKING, WorkerState.WAIT_FOR_OTHER), (rows[0].workerState, rows[1].workerState));
            Assert.True(shop.TargetWorker.gameObject.activeSelf);
            Assert.StartsWith("00:29:", shop.RemainTimeText.text);
            // Finishing at once here spends all 6 gems and pays out 20 lumber and 10 iron ore.
            DataController.Instance.assets[AssetType.GEM] = 6;
            var (lumber, iron) = (DataController.Instance.assets[AssetType.LUMBER], DataController.Instance.assets[AssetType.IRONORE]);
            Do("click UI/workshop/Canvas/Window/WorkerItemListRoot/Worker0/FinishImmediatelyButton");
            Do("wait 1");
            Do("click UI/modal/Canvas/Window/OKButton");
            Do("wait 1");
            Assert.Equal((lumber + 20, iron + 10), (DataController.Instance.assets[AssetType.LUMBER], DataController.Instance.assets[AssetType.IRONORE]));
            Assert.Equal(0, DataController.Instance.assets[AssetType.GEM]);
            Assert.Equal((WorkerState.NONE, WorkerState.NONE), (rows[0].workerState, rows[1].workerState));
            Assert.False(shop.TargetWorker.gameObject.activeSelf);
        }

        [Fact]
        public void TownMusicFollowsTheTopWindow()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1));
            Do("click Town/ds_forge/Button");
            // Escape comes without a wait, straight after the tap, and the music checks still
            // follow whichever window is on top.
            Do("key Escape");
            Do("wait 1");
            Do("click UI/main/Canvas/Window/MenuBar/StoryMap");
            Do("wait 2");
            Assert.Equal("story_mode", UIController.Instance.Peek().PairKey);
            Assert.True(AudioManager.Instance.IsCurrentPlayingBGM(BGM.WORLD_THEME));
            Do("key Escape");
            Do("wait 1");
            Assert.True(AudioManager.Instance.IsCurrentPlayingBGM(BGM.DUNGEON_UNDERGROUND));
        }

        static SD_CharacterWeaponState Weapon(string id) => CharacterUpgradeDM.Instance.GetCharacterUpgradeData(id).Weapon;

        [Fact]
        public void ForgeUpgradesTheWeaponForGoldAndMaterials()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1));
            DataController.Instance.assets[AssetType.GOLD] = 150;
            Singleton<ItemInventory>.Instance.AddItem(new InventoryItemData("IT_X001", 1));
            Do("click Town/ds_forge/Button");
            Do("wait 1");
            Do("click UI/forge/Canvas/Window/UpgradeButton");
            Do("wait 5");
            Assert.Equal(2, Weapon("Beelzevela").level);
            // The upgrade takes 100 of the 150 gold and the one IT_X001.
            Assert.Equal((50, 0), (DataController.Instance.assets[AssetType.GOLD], Count("IT_X001")));
            Assert.Equal("2레벨로 업그레이드 되었습니다.", UI_ModalDialog.Instance.ContentText.text);
            Do("click UI/modal/Canvas/Window/CancelButton");
            Do("wait 1");
            Assert.Equal("2", UI_ForgeManager.Instance.WeaponLevelText.text);
        }

        [Fact]
        public void ForgeRerollsTheSocketColoursAndEmptiesTheSockets()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1));
            CharacterUpgradeDM.Instance.SetSocketColor("Beelzevela", 0, 101);
            Do("click Town/ds_forge/Button");
            Do("wait 1");
            Do("click UI/forge/Canvas/Window/ChangeSocketButton");
            Do("wait 1");
            Do("click UI/modal/Canvas/Window/OKButton");
            Do("wait 2");
            var w = Weapon("Beelzevela");
            Assert.Equal(new[] { 0, 0, 0 }, w.socketBlocks);
            // After a reroll, the three socket levels are distinct values from 1 to 7, every
            // socket is emptied, and the forge's sockets show the same levels.
            Assert.Equal(3, w.socketLevels.Distinct().Count(l => l >= 1 && l <= 7));
            Assert.Equal(w.socketLevels, UI_ForgeManager.Instance.Sockets.Select(s => s.GetTargetBlockLevel()));
        }

        [Fact]
        public void ForgeRefusesAnUpgradeBeyondItsLevelOrWithoutMaterials()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1));
            DataController.Instance.assets[AssetType.GOLD] = 10000;
            Do("click Town/ds_forge/Button");
            Do("wait 1");
            Do("click UI/forge/Canvas/Window/UpgradeButton");
            Do("wait 1");
            // At level 1 without materials, the upgrade is refused with a materials message.
            Assert.StartsWith("재료[", UI_ModalDialog.Instance.ContentText.text);
            Do("click UI/modal/Canvas/Window/CancelButton");
            // This leaves the weapon at level 8 (1 + 7). The unchanged 10000 gold shows that the
            // next upgrade is refused at that level.
            CharacterUpgradeDM.Instance.WeaponLevelUp("Beelzevela", 7);
            Do("click UI/forge/Canvas/Window/UpgradeButton");
            Do("wait 5");
            Assert.Equal((8, 10000), (Weapon("Beelzevela").level, DataController.Instance.assets[AssetType.GOLD]));
        }

        [Fact]
        public void WorkshopCancelEndsTheJobWithoutRewardAndInstantFinishWantsGems()
        {
            ToTown(("ds_workshop", StructureState.UPGRADABLE, 1));
            // With no gems, the instant finish leaves the job running. Cancelling then ends it
            // with no lumber paid out.
            DataController.Instance.assets[AssetType.GEM] = 0;
            Do("click Town/ds_workshop/Button");
            Do("wait 1");
            Do("click UI/workshop/Canvas/Window/WorkerItemListRoot/Worker1/StartButton");
            Do("wait 1");
            Do("click UI/workshop/Canvas/Window/WorkerItemListRoot/Worker1/FinishImmediatelyButton");
            Do("wait 1");
            Do("click UI/modal/Canvas/Window/OKButton");
            Do("wait 1");
            var row = UnityEngine.Object.FindObjectOfType<UI_Workshop>().WorkerItemListRoot.GetChild(1).GetComponent<UI_WorkerItem>();
            Assert.Equal(WorkerState.WORKING, row.workerState);
            Do("click UI/workshop/Canvas/Window/WorkerItemListRoot/Worker1/CancelButton");
            Do("wait 1");
            Do("click UI/modal/Canvas/Window/OKButton");
            Do("wait 1");
            Assert.Equal(WorkerState.NONE, row.workerState);
            Assert.Equal(0, DataController.Instance.assets[AssetType.LUMBER]);
        }

        [Fact]
        public void PortalCoinDrawWantsFiveSkullCoins()
        {
            // Marking today's free draw as used leaves only the coin draw. Four coins are one
            // short of five, so nothing is spent and no other window opens.
            ES3.Save(UI_DarkPortalManager.FreeRecallSaveKey, new SD_DarkPortalState { lastFreeRecallDate = System.DateTime.UtcNow });
            ToTown();
            DataController.Instance.assets[AssetType.SKULL_COIN] = 4;
            Do("click Town/Portal/Button");
            Do("wait 1");
            Do("click UI/dark_portal/Canvas/Window/CoinRecallButton");
            Do("wait 1");
            Assert.Equal(4, DataController.Instance.assets[AssetType.SKULL_COIN]);
            Assert.Equal("dark_portal", UIController.Instance.Peek().PairKey);
        }

        [Fact]
        public void NameTagsShowEachStructuresStateAndFollowItsChange()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1));
            Do("click Town/ds_forge/Button");
            Do("key Escape");
            Do("wait 1");
            var tags = LobbyManager.Instance.StructureNameTags;
            string T(string id) => TranslateTextDataManager.Instance.GetNonParamText(id);
            Assert.Equal(T("STRUCT_NAME_ds_forge"), tags[0].LabelText.text);
            Assert.True(tags[0].MarkImage.gameObject.activeSelf && !tags[0].LockImage.gameObject.activeSelf);
            Assert.Equal(T("UI_TEXT_SEALED_STRUCTURE"), tags[1].LabelText.text);
            Assert.False(tags[1].InfoText.gameObject.activeSelf);
            Singleton<ItemInventory>.Instance.AddItem("IT_T001");
            Do("click Town/ds_library/Button");
            Do("wait 1");
            Assert.True(tags[1].LockImage.gameObject.activeSelf && tags[1].InfoText.gameObject.activeSelf);
            Assert.Equal(T("UI_TEXT_UNSEALABLE"), tags[1].InfoText.text);
        }

        [Fact]
        public void ATapOutsideClosesThePortalWindowButNotDuringADraw()
        {
            ToTown();
            Do("click Town/Portal/Button");
            Do("wait 1");
            // During the draw's first second a tap outside does nothing. Once the draw is over and
            // its item window is closed, the same tap closes the portal.
            Do("click UI/dark_portal/Canvas/Window/FreeRecallButton");
            Do("wait 1");
            Do("click UI/dark_portal/Canvas/Window/closer");
            Do("wait 1");
            Assert.Equal("dark_portal", UIController.Instance.Peek().PairKey);
            Do("wait 3");
            Do("key Escape");
            Do("wait 1");
            Do("click UI/dark_portal/Canvas/Window/closer");
            Do("wait 1");
            Assert.Null(UIController.Instance.Peek());
        }

        [Fact]
        public void TheContentsMenuTakesTheCameraToTheSanctumAndItsCloseBackToTheDungeon()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1));
            Do("click Town/ds_forge/Button");
            Do("key Escape");
            Do("wait 1");
            Do("click UI/main/Canvas/Window/DungeonButton");
            Do("wait 2");
            // Opening the contents menu moves the lobby to the sanctum, and closing it moves it
            // back to the dungeon.
            Assert.Equal(("contents_menu", LobbyManager.LobbyPlace.SANCTUM), (UIController.Instance.Peek().PairKey, LobbyManager.Instance.CurrentLobbyPlace));
            Do("click UI/contents_menu/Canvas/Window/CloseButton");
            Do("wait 1");
            Assert.Equal(LobbyManager.LobbyPlace.DUNGEON, LobbyManager.Instance.CurrentLobbyPlace);
            Assert.Null(UIController.Instance.Peek());
        }

        static void ToStoryMap()
        {
            ToTown(("ds_forge", StructureState.UPGRADABLE, 1));
            Do("click Town/ds_forge/Button");
            Do("key Escape");
            Do("wait 1");
            Do("click UI/main/Canvas/Window/MenuBar/StoryMap");
            Do("wait 3");
        }

        [Fact]
        public void StoryMapOpensTheFirstUnclearedAreaAndItsPointOpensTheStageList()
        {
            ToStoryMap();
            var map = UnityEngine.Object.FindObjectOfType<WorldMap>();
            // Only the first area is open, and it plays its unlock effect. A tap on the closed
            // second area leaves the story map on top.
            Assert.Equal((true, false), (map.GetWorldAreaItem(1, 1).IsOpen, map.GetWorldAreaItem(1, 2).IsOpen));
            Assert.True(map.GetWorldAreaItem(1, 1).UnlockEffect.isPlaying);
            Do("click Town/WorldMap/Ep1/Area2");
            Do("wait 1");
            Assert.Equal("story_mode", UIController.Instance.Peek().PairKey);
            Do("click Town/WorldMap/Ep1/Area1");
            Do("wait 1");
            Assert.Equal("stage_select", UIController.Instance.Peek().PairKey);
        }

        [Fact]
        public void StoryMapStartPointOffersTheTutorialAndTheEndPointWantsTheEpisodeCleared()
        {
            ToStoryMap();
            // The end point does nothing until the episode is cleared. The start point offers the
            // tutorial stage in a modal.
            Do("click Town/WorldMap/Ep1/EndPoint");
            Do("wait 1");
            Assert.Equal("story_mode", UIController.Instance.Peek().PairKey);
            Do("click Town/WorldMap/Ep1/StartPoint");
            Do("wait 1");
            Assert.Equal("튜토리얼 스테이지", UI_ModalDialog.Instance.TitleText.text);
            Assert.Equal("modal", UIController.Instance.Peek().PairKey);
        }

        [Fact]
        public void DefenceModeOpensItsScreenAndTheModeSelectsNavigationBarClosesOnBack()
        {
            ToTown();
            Do("click UI/main/Canvas/Window/MenuBar/Sortie");
            Do("wait 1");
            var nav = Object.FindObjectOfType<UI_GameModeSelect>().menuController;
            // The mode select counts as one entry on the navigation bar.
            Assert.Equal(1, nav.Count());
            Do("click UI/mode_select/Canvas/Window/DefenceButton");
            Do("wait 1");
            Assert.Equal((GameMode.DEFENCE_MODE, "defense_mode"), (GameParameter.Instance.selectedMode, UIController.Instance.Peek().PairKey));
            var selected = Object.FindObjectOfType<WorldAreaItem>().SelectedObject;
            selected.SetActive(true);
            Do("key Escape");
            Do("wait 1");
            // Backing out of defence mode hides the area's selection marker and returns to the
            // mode select.
            Assert.False(selected.activeSelf);
            Assert.Equal("mode_select", UIController.Instance.Peek().PairKey);
            Do("key Escape");
            Do("wait 1");
            Assert.Null(UIController.Instance.Peek());
        }

        [Fact]
        public void ExplorationSetsItsStageAndOpensTheSortieTitledByItsModeAsTheStoryModesStageDoesAndTheBossButtonSetsTheBossMode()
        {
            ToTown();
            Do("click UI/main/Canvas/Window/MenuBar/Sortie");
            Do("wait 1");
            Do("click UI/mode_select/Canvas/Window/ExplorationButton");
            Do("wait 1");
            var modes = Object.FindObjectOfType<UI_GameModeSelect>(true);
            Assert.Equal((GameMode.EXPLORATION_MODE, "battle_prepare"), (GameParameter.Instance.selectedMode, UIController.Instance.Peek().PairKey));
            // Exploration uses the mode select's own stage data object, not a copy.
            Assert.Same(modes.ExplorationModeData, GameParameter.Instance.stageItemData);
            var title = UI_BattlePrepare.Instance.modeTitleText;
            Assert.Equal("Exploration Mode", title.text);
            Do("key Escape");
            Do("wait 1");
            Do("click UI/mode_select/Canvas/Window/BossButton");
            Assert.Equal(GameMode.BOSS_MODE, GameParameter.Instance.selectedMode);
            Do("click UI/mode_select/Canvas/Window/StoryButton");
            Do("wait 3");
            Do("click Town/WorldMap/Ep1/Area1");
            Do("wait 1");
            Do("click UI/stage_select/Canvas/Window/StageList/Content/UI_StageSelectItem");
            Do("wait 1");
            Assert.Equal(("battle_prepare", "Story Mode"), (UIController.Instance.Peek().PairKey, title.text));
        }

        [Fact]
        public void TheSortiesClearButtonDeletesTheSavedScenarioBoard()
        {
            // Any value under the key counts as a saved board. It is deleted as soon as the button
            // is pressed, before any wait.
            ES3.Save(BlockStageManager.ScenarioModeBlocksSaveKey, 1);
            ToTown();
            Do("click UI/main/Canvas/Window/MenuBar/Sortie");
            Do("wait 1");
            Do("click UI/mode_select/Canvas/Window/ExplorationButton");
            Do("wait 1");
            Do("click UI/battle_prepare/Canvas/Window/ClearPuzzleStageButton");
            Assert.False(ES3.KeyExists(BlockStageManager.ScenarioModeBlocksSaveKey));
        }

        [Fact]
        public void AStatusBarIsPinnedAboveItsCharacterAndFollowsIt()
        {
            ToTown();
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetObject("STG_0102").ToStageItemData();
            LoadingSceneManager.LoadScene("GameScene");
            // The wait is bounded so a stage that never reaches its puzzle turn fails instead of
            // hanging.
            Until(() => PlayManager.Instance?.currentState == GameState.PUZZLE, 900);
            var enemy = BattleManager.Instance.enemies[0];
            enemy.transform.position += new Vector3(1, 2, 0);
            // The bar catches up on the next frame. Only x and y are compared, because depth is
            // not part of pinning.
            Do("wait 0.1");
            var at = enemy.transform.position + enemy.StatusBarOffset;
            Assert.Equal((at.x, at.y), (enemy.statusBar.transform.position.x, enemy.statusBar.transform.position.y));
        }

        [Fact]
        public void ThePrototypeBuildingBreaksItsSealOnATapThenBuildsAndItsLabelFollowsIt()
        {
            LoadTown(1);
            var b = Object.FindObjectOfType<TempDungeonBuilding>();
            bool broken = false;
            b.AfterBreakSeal.AddListener(() => broken = true);
            Assert.True(b.BlockSeal.gameObject.activeSelf && !b.BuildIcon.activeSelf && !b.BuildingObject.activeSelf);
            Do("click Town/TempDungeonBuilding/BlockSeal");
            // The gathering particle plays on the tap itself. After three seconds the seal is
            // gone, the build icon shows, and AfterBreakSeal has fired.
            Assert.True(b.GetheringParticle.isPlaying);
            Do("wait 3");
            Assert.Equal((TempDungeonBuilding.State.REMAINS, false, true, true), (b.currentState, b.BlockSeal.gameObject.activeSelf, b.BuildIcon.activeSelf, broken));
            Do("click Town/TempDungeonBuilding/BuildIcon");
            // A tap on the build icon builds at once, with no wait.
            Assert.Equal((TempDungeonBuilding.State.BUILDING, false, true), (b.currentState, b.BuildIcon.activeSelf, b.BuildingObject.activeSelf));
            var label = Object.FindObjectOfType<UI_PinText>();
            b.transform.position += new Vector3(1, 2, 0);
            // The label takes one frame to follow the moved building. Only x and y are compared.
            Do("wait 0.1");
            var at = b.transform.position + label.correction;
            Assert.Equal((at.x, at.y), (label.transform.position.x, label.transform.position.y));
        }
    }
}

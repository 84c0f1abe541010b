/*
 * Covers the meta game outside the puzzle: treasure-box slots, main and daily quests, attendance,
 * settings, language, purchases, ads, analytics, the in-stage tutorial and inventory, the
 * developer console and the settings' developer tools. Tests either load the town with LoadTown
 * and open windows by key through UIController, or enter stage 1-2 with this file's own ToStage
 * and step frames with Until. Saved data is arranged with ES3.Save before the start that reads it,
 * and checks read the managers' state or the saved data back. ShowMain, Open, Yes, InsertBox,
 * OpenConsole and OpenDevTools are the shared steps that put the UI where each test starts.
 */
using System;
using Object = UnityEngine.Object;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MetaTests : GameTest
    {
        /// <summary>
        /// Path prefix of the treasure room's slot objects; slot n is under "Slot" + n.
        /// </summary>
        const string Slots = "UI/treasure_room/Canvas/Window/Slots/";

        /// <summary>
        /// Two Escape key presses, used before the tests click buttons on the main UI such as the
        /// menu bar.
        /// </summary>
        static void ShowMain()
        {
            Do("key Escape");
            Do("key Escape");
        }

        static void Open(string key)
        {
            // Opens a window by its key through the UI controller and gives it one second to show.
            UIController.Instance.AddUI(key);
            Do("wait 1");
        }

        /// <summary>
        /// Confirms the modal dialog by pressing its OK button.
        /// </summary>
        static void Yes() => Do("click UI/modal/Canvas/Window/OKButton");

        static UI_TreasureBoxSlot InsertBox()
        {
            // One box item is added first, so the slot's selection list has a box to offer.
            ItemInventory.Instance.AddItem("IT_B001", 1);
            Open("treasure_room");
            Do("click " + Slots + "Slot0/SlotButton");
            // Touches the first selectable list item found, which is the box, and waits one second
            // before the confirmation.
            Click(Object.FindObjectOfType<SelectableListItem>(), 1);
            Yes();
            Do("wait 1");
            // Returns the slot component of slot 0, which the tests read to follow the box's
            // state.
            return GameObject.Find(Slots + "Slot0").GetComponent<UI_TreasureBoxSlot>();
        }

        [Fact]
        public void ABoxPutInASlotTakesTheBoxAndCountsDownOnServerTime()
        {
            LoadTown(1);
            var slot = InsertBox();
            Assert.Equal(WorkSlotState.BOX_INSERTED, slot.slotState);
            // Putting the box in the slot takes it out of the inventory entirely, so looking it up
            // finds nothing.
            Assert.Null(ItemInventory.Instance.FindItemData("IT_B001"));
            // The countdown starts just under thirty minutes, so it reads 00:29 followed by the
            // seconds.
            Assert.StartsWith("00:29:", slot.InfoText.text);
            // Setting the unlock time to the current UTC time makes the box due; one and a half
            // seconds later the slot shows it as finished.
            TreasureBoxManager.Instance.Find(0).UnlockTime = DateTime.UtcNow;
            Do("wait 1.5");
            Assert.Equal(WorkSlotState.FINISHED, slot.slotState);
        }

        [Fact]
        public void AFinishedBoxOpensWithItsRewardsAndCutScene()
        {
            LoadTown(1);
            var slot = InsertBox();
            // ForceUnlock makes the box finished at once, without waiting for any time.
            TreasureBoxManager.Instance.Find(0).ForceUnlock();
            Do("wait 1.5");
            Do("click " + Slots + "Slot0/SlotButton");
            Do("wait 8");
            // Opening a box on a fresh save yields 100 gold and a second IT_X001.
            Assert.Equal(100, DataController.Instance.assets[AssetType.GOLD]);
            Assert.Equal(2, ItemInventory.Instance.FindItemData("IT_X001").Count);
            Assert.Equal("BoxOpenEvent", UIController.Instance.Peek().PairKey);
            // The box-open scene lists six reward entries.
            Assert.Equal(6, GameObject.Find("UI/BoxOpenEvent/Canvas/Window/ListParent").transform.childCount);
            Assert.Equal(WorkSlotState.EMPTY, slot.slotState);
            // The open also counts toward today's treasure-chest daily quest.
            Assert.Equal(1, DailyQuestManager.Instance.data.TodayTreasureChestOpenCount);
        }
    
        [Fact]
        public void ASlotForSaleIsBoughtForGemsOnlyWhenThePlayerHasThem()
        {
            LoadTown(1);
            Open("treasure_room");
            var slot = GameObject.Find(Slots + "Slot1").GetComponent<UI_TreasureBoxSlot>();
            Assert.Equal(WorkSlotState.SLOT_PURCHASABLE, slot.slotState);
            // Slot 1 is for sale, while slot 2 stays locked.
            Assert.Equal(WorkSlotState.LOCKED, GameObject.Find(Slots + "Slot2").GetComponent<UI_TreasureBoxSlot>().slotState);
            Do("click " + Slots + "Slot1/PurchaseButton");
            // With no gems the purchase button opens no confirmation modal.
            Assert.NotEqual("modal", UIController.Instance.Peek().PairKey);
            DataController.Instance.assets.Add(AssetType.GEM, 150);
            Do("click " + Slots + "Slot1/PurchaseButton");
            Yes();
            Do("wait 2");
            Assert.Equal(WorkSlotState.EMPTY, slot.slotState);
            // Buying with 150 gems leaves 50, so the slot costs 100, and its locker then plays the
            // Unlock animation.
            Assert.Equal(50, DataController.Instance.assets[AssetType.GEM]);
            Assert.Equal("Unlock", slot.ItemLocker.anim.AnimationName);
        }

        [Fact]
        public void AMainQuestIsFinishedByItsStageAndItsRewardClaimedOnce()
        {
            LoadTown(1);
            Open("quests");
            var row = Assert.Single(Object.FindObjectsOfType<UI_MainQuestListItem>());
            Assert.True(row.MoveAndRewardButton.interactable);
            QuestManager.Instance.SetRewardReceived("Q_1_1");
            // Marking the reward as received before the quest is finished leaves it not received.
            Assert.False(QuestManager.Instance.IsRewardReceived("Q_1_1"));
            // Finishing the quest found by stage STG_0101 is what makes the reward claimable.
            QuestManager.Instance.FinishQuest(QuestManager.Instance.GetQuestIdByStageId("STG_0101"));
            Click(row.MoveAndRewardButton, 1);
            Assert.True(QuestManager.Instance.IsRewardReceived("Q_1_1"));
            // Claiming pays 5 gems, opens the get-item window and disables the row's button, so
            // the reward can only be taken once.
            Assert.Equal(5, DataController.Instance.assets[AssetType.GEM]);
            Assert.Equal("get_item", UIController.Instance.Peek().PairKey);
            Assert.False(row.MoveAndRewardButton.interactable);
        }

        [Fact]
        public void ADailyQuestCountsAFreeRecallAndItsRewardIsClaimedOnce()
        {
            LoadTown();
            // The argument true makes this recall count as a free recall, which the daily quest
            // tracks.
            UI_DarkPortalManager.Instance.OnRecall(true);
            Do("click UI/main/Canvas/Window/QuestGuideButton");
            Do("wait 1");
            Do("click UI/quest_guide/Canvas/Window/Tabs/DailyTab/TabButton");
            var items = Object.FindObjectsOfType<UI_DailyQuestListItem>();
            var recall = items.First(q => q.name == "DQ_FREE_RECALL");
            // The progress bar reads "1 / 1", so a single free recall completes this quest.
            Assert.Equal("1 / 1", recall.ProgressBar.AmountTMText.text);
            Click(recall.MoveAndReceiveButton, 1);
            Assert.True(recall.QuestChecker.IsRewardReceived());
            Assert.Equal(5, DataController.Instance.assets[AssetType.GEM]);
            Assert.True(recall.CompletedPanel.activeSelf);
            // A quest that is not finished sends the player to its place instead: the stage-clear
            // quest's button opens the story map.
            Click(items.First(q => q.name == "DQ_STAGE_CLEAR").MoveAndReceiveButton, 1);
            Assert.Equal("story_mode", UIController.Instance.Peek().PairKey);
        }

        [Fact]
        public void TheDailyResetComesOnceTheServerDayHasPassedTheResetHour()
        {
            LoadTown(1);
            var dq = DailyQuestManager.Instance;
            // On a fresh save no reset is due; once the last day is moved back to yesterday, a
            // reset is due.
            Assert.False(dq.CheckResetTime());
            dq.TestSetLastDayToYesterday();
            Assert.True(dq.CheckResetTime());
        }

        [Fact]
        public void AttendanceGivesTheDaysItemOnceAServerDayAndWrapsAfterDay28()
        {
            // Saved before the town loads, so that start-up reads a last check from yesterday at
            // day 1.
            ES3.Save(UI_AttendanceCheckManager.AttendanceKey, new AttendanceCheckData { bLastcheck = DateTime.UtcNow.AddDays(-1).ToBinary(), AttendanceProccessDay = 1 });
            LoadTown(1);
            Open("attendance");
            // Opening the attendance window pays that day's 10 gems and moves the saved day on to
            // 2.
            Assert.Equal(10, DataController.Instance.assets[AssetType.GEM]);
            Assert.Equal(2, ES3.Load<AttendanceCheckData>(UI_AttendanceCheckManager.AttendanceKey).AttendanceProccessDay);
            Do("click UI/attendance/Canvas/Window/CloseButton");
            Do("wait 1");
            // Closing the attendance window then shows the get-item window.
            Assert.Equal("get_item", UIController.Instance.Peek().PairKey);
            UIController.Instance.CloseUI();
            Open("attendance");
            // Reopening on the same day pays nothing more, so the gems stay at 10.
            Assert.Equal(10, DataController.Instance.assets[AssetType.GEM]);

            // Day 28 was checked yesterday, and the town is reloaded so that this saved state is
            // read.
            ES3.Save(UI_AttendanceCheckManager.AttendanceKey, new AttendanceCheckData { bLastcheck = DateTime.UtcNow.AddDays(-1).ToBinary(), AttendanceProccessDay = 28 });
            Do("load Dungeon");
            Do("wait 1");
            Open("attendance");
            // After day 28 the count wraps round to day 1.
            Assert.Equal(1, ES3.Load<AttendanceCheckData>(UI_AttendanceCheckManager.AttendanceKey).AttendanceProccessDay);
        }

        [Fact]
        public void TheSettingsSlidersSetTheMixerAndTheLowestMutes()
        {
            LoadTown(1);
            Open("config");
            Do("set UI/config/Canvas/Window/BGMSlider -10");
            Do("set UI/config/Canvas/Window/SFXSlider -20");
            // A BGM slider value of -10 goes to the mixer unchanged.
            Assert.Equal(-10f, AudioManager.Instance.mixer.GetBGMLevel());
            // An SFX slider value of -20 does not go through as -20: the mixer level becomes -80,
            // which mutes that channel.
            Assert.Equal(-80f, AudioManager.Instance.mixer.GetSFXLevel());
        }

        [Fact]
        public void AChosenLanguageTranslatesTheReloadedTownAndTheNextLaunchTakesTheInspectorOne()
        {
            LoadTown(1);
            Open("config");
            Do("click UI/config/Canvas/Window/koreanButton");
            // Choosing Korean reloads the town scene within three seconds.
            Do("wait 3");
            Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
            // The name tag of structure 1 now shows the Korean text.
            Assert.Equal("봉인된 건물", LobbyManager.Instance.StructureNameTags[1].LabelText.text);
            Open("config");
            Assert.Equal("current language = Korean", Object.FindObjectOfType<UI_ConfigDialog>().currentLanguageText.text);
            // Unloading, reloading PlayerPrefs and starting again stands for a new launch, after
            // which the system language setting reads English.
            Engine.Unload(true);
            PlayerPrefs.Reload();
            Commands.Start();
            Assert.Equal(SystemLanguage.English, TranslateLanguage.GetSystemLanguageSetting());
        }

        [Fact]
        public void ARealMoneyPurchaseAnswersUnpaidAndGrantsNothing()
        {
            LoadTown(1);
            bool? paid = null;
            InAppPurchaser.Instance.BuyProductID("gem_pack_100", r => paid = r);
            // The callback answers false before the call returns, and no gems are granted.
            Assert.False(paid);
            Assert.Equal(0, DataController.Instance.assets[AssetType.GEM]);
        }

        [Fact]
        public void APurchaseCompletedByTheTestIsProcessedYetGrantsNothing()
        {
            LoadTown(1);
            var result = UnityEngine.Purchasing.UnityPurchasing.CompletePurchaseForTest(new UnityEngine.Purchasing.Product("gem_pack_100"));
            // The purchase is reported as processed, yet the GEM asset stays at 0.
            Assert.Equal(UnityEngine.Purchasing.PurchaseProcessingResult.Complete, result);
            Assert.Equal(0, DataController.Instance.assets[AssetType.GEM]);
        }

        [Fact]
        public void PlatformSignInIsNeverSignedInAndAnalyticsRelaysEvents()
        {
            LoadTown(1);
            Assert.False(Social.localUser.authenticated);
            string seen = null;
            // The hook receives each reported event name, so the event can be checked without any
            // analytics service.
            AnalyticsManager.Instance.OnAppEventReported = e => seen = e;
            AnalyticsManager.Instance.ReportAppEvent("Product_GEM_Click");
            Assert.Equal("Product_GEM_Click", seen);
        }

        static void ToStage(bool tutorial, Action atLoad = null)
        {
            // Commands.Start runs only when GameParameter does not exist yet, so a test that
            // started the game earlier keeps the inventory it arranged.
            if (GameParameter.Instance == null) Commands.Start();
            Do("wait 1");
            GameParameter.Instance.BattleTutorial = tutorial;
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            // Stage data is looked up by episode and number, here 1 and 2.
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetStageData(1, 2).ToStageItemData();
            LoadingSceneManager.LoadScene("GameScene");
            // atLoad runs right after the load is requested, while the new scene is still loading,
            // so it can wait for the scene's objects itself.
            atLoad?.Invoke();
            // Waits at most 40 half-second steps for a BattleManager whose wave index has reached
            // 1, then one more second.
            for (int i = 0; i < 40 && (BattleManager.Instance == null || BattleManager.Instance.WaveIndex < 1); i++) Do("wait 0.5");
            Do("wait 1");
        }

        [Fact]
        public void ALevelSevenMergeInAStageCountsForItsDailyQuest()
        {
            ToStage(false);
            Until(() => PlayManager.Instance.currentState == GameState.PUZZLE);
            // near is the centre's first neighbour. Its own neighbour at twice its coordinates is
            // the next cell straight outward, so the two level-7 blocks sit in a line from the
            // centre.
            var near = Center.neighbors[0].block;
            near.SetBlockLevel(7);
            near.neighbors.Select(x => x.block).First(c => c.coordnates == near.coordnates * 2).SetBlockLevel(7);
            var group = NextBlockManager.Instance.currentNumbers.ToArray();
            // Only the first queued number becomes 7; the rest of the queue stays as it was.
            NextBlockManager.Instance.ChangeCurrentNumbers(new[] { 7 }.Concat(group.Skip(1)).ToArray());
            // The drag starts at the centre and runs over the centre's other neighbours, skipping
            // near, for as many cells as the queue holds, so the level 7 block lands beside the
            // level 7 line.
            Drag(new[] { Center }.Concat(Center.neighbors.Skip(1).Select(x => x.block)).Take(group.Length).ToList());
            Until(() => DailyQuestManager.Instance.data.TodayLevel7MonsterSummonCount > 0);
            // The count is also checked in the saved daily-quest data, not only in memory.
            Assert.Equal(1, ES3.Load<DailyQuestData>(DailyQuestData.SaveKey).TodayLevel7MonsterSummonCount);
        }

        [Fact]
        public void TheDarkStarHudLightsTheStarsStillInReachAndDrainsTheTurnGauge()
        {
            ToStage(false);
            var hud = Object.FindObjectOfType<UI_DarkStarChecker>();
            bool[] Lit() => hud.DarkStars.Select(s => s.transform.GetChild(0).gameObject.activeSelf).ToArray();
            // At the start all three stars are lit and the turn gauge reads 2/3, compared to three
            // decimals.
            Assert.Equal(new[] { true, true, true }, Lit());
            Assert.Equal(2 / 3f, hud.GageBar[0].fillAmount, 3);
            Until(() => PlayManager.Instance.currentState == GameState.PUZZLE);
            // Forcing the turn count to 4 means the next move passes the requirement of the third
            // star.
            PlayManager.Instance.turnCount = 4;
            Drag(new[] { Center }.Concat(Center.neighbors.Select(x => x.block)).Take(NextBlockManager.Instance.currentNumbers.Count).ToList());
            Until(() => PlayManager.Instance.turnCount > 4);
            // One more frame lets the HUD update after the turn count changes.
            Engine.Step();
            // The third star goes dark and the gauge drains to 0.
            Assert.Equal(new[] { true, true, false }, Lit());
            Assert.Equal(0f, hud.GageBar[0].fillAmount);
        }


        static void OpenConsole()
        {
            // Steps frames until the console object exists, since it is created only once the
            // scene has loaded.
            Until(() => GameObject.Find("GameUI/DeveloperConsole") != null);
            Do("click GameUI/DeveloperConsole/OpenButton");
        }

        [Fact]
        public void TheDeveloperConsoleBuildsTheBoardFromTheSavedShapeAndItsLegacyCommandReloadsTheStageOnTheSmallOne()
        {
            ToStage(false, OpenConsole);
            // The board built from the saved shape has 24 cells.
            Assert.Equal(24, BlockStageManager.Instance.GetAllBlockList().Count);
            Do("click GameUI/DeveloperConsole/Panel/BuildToLegacy");
            // The legacy build reloads the stage: PlayManager disappears first, and the console
            // has to be opened again in the new scene.
            Until(() => PlayManager.Instance == null);
            OpenConsole();
            Until(() => PlayManager.Instance != null && PlayManager.Instance.currentState == GameState.PUZZLE);
            // The board of the reloaded stage has 19 cells.
            Assert.Equal(19, BlockStageManager.Instance.GetAllBlockList().Count);
        }

        [Fact]
        public void TheBattleTutorialSetsTheBlockQueueTalksOnWaveOneAndAdvancesTheProgress()
        {
            ToStage(true);
            // The tutorial sets the queue to two level-1 blocks and disables the special-move
            // button.
            Assert.Equal(new[] { 1, 1 }, NextBlockManager.Instance.currentNumbers);
            var special = GameUIManager.Instance.SpecialMoveButton;
            Assert.False(special.interactable);
            Assert.True(TutorialManager.Instance.IsRunning());
            // Clicks through the tutorial dialogue, at most 20 clicks one second apart, until the
            // progress leaves 0.
            for (int i = 0; i < 20 && DataController.Instance.TutorialProgress == 0; i++)
            {
                Do("click TutorialScreen/Canvas/MiniDialogueBox");
                Do("wait 1");
            }
            Assert.Equal(1, DataController.Instance.TutorialProgress);
            Assert.True(special.interactable);
            // Once the tutorial has ended, the tutorial screen's second child is hidden.
            Assert.False(GameObject.Find("TutorialScreen").transform.GetChild(1).gameObject.activeSelf);
        }

        [Fact]
        public void WithoutTheBattleTutorialProgressZeroEndsAtOnce()
        {
            ToStage(false);
            Assert.False(TutorialManager.Instance.IsRunning());
            // Without the flag, progress goes straight to 1 and no dialogue box is created.
            Assert.Equal(1, DataController.Instance.TutorialProgress);
            Assert.Null(GameObject.Find("TutorialScreen/Canvas/MiniDialogueBox"));
        }

        [Fact]
        public void TheInGameInventoryShowsTheScrollsAndATouchUsesOne()
        {
            Commands.Start();
            // The items are added after Commands.Start but before ToStage, which then skips its
            // own start, so the stage sees them.
            ItemInventory.Instance.AddItem("IT_S001", 2);
            ItemInventory.Instance.AddItem("IT_0016", 5);
            ToStage(false);
            var slots = Object.FindObjectOfType<UI_InGameItemInventory>().InventoryItemList;
            Assert.Equal(30, slots.Count);
            // Of the 30 slots only one is filled: the scroll shows, while IT_0016 does not appear
            // in the in-game grid.
            Assert.Equal(1, slots.Count(s => !s.IsEmpty()));
            Click(slots[0], 1);
            // One touch uses one scroll, 2 down to 1, and counts one item use for the stage.
            Assert.Equal(1, ItemInventory.Instance.FindItemData("IT_S001").Count);
            Assert.Equal(1, PlayManager.Instance.itemUseCount);
            Assert.Equal("1", slots[0].ItemCountText.text);
        }

        [Fact]
        public void AScrollIsBoughtForGemsInTheChosenAmountAndShownInTheInventoryGrid()
        {
            LoadTown(1);
            DataController.Instance.assets.Add(AssetType.GEM, 25);
            Open("battle_prepare");
            Do("click UI/battle_prepare/Canvas/Window/Scroll/BuyButton");
            const string Pay = "click UI/item_payment/Canvas/Window/";
            Do(Pay + "MaxButton");
            Do(Pay + "PurchaseButton");
            // Buying at the maximum amount adds no scroll.
            Assert.Null(ItemInventory.Instance.FindItemData("IT_S001"));
            // Eighteen decreases lower the amount until the gems cover it. The purchase then gives
            // 2 scrolls for 20 of the 25 gems, 10 gems each, leaving 5.
            for (int i = 0; i < 18; i++) Do(Pay + "DecreaseButton");
            Do(Pay + "PurchaseButton");
            Do("wait 1");
            Assert.Equal(2, ItemInventory.Instance.FindItemData("IT_S001").Count);
            Assert.Equal(5, DataController.Instance.assets[AssetType.GEM]);
            Assert.Equal("get_item", UIController.Instance.Peek().PairKey);
            Assert.Equal("2", GameObject.Find("UI/battle_prepare/Canvas/Window/Scroll").GetComponent<UI_ItemInfoItem>().ItemCountText.text);
            ShowMain();
            Do("click UI/main/Canvas/Window/PlayerInfoBar/PlayerInfoButton");
            Do("wait 1");
            var grid = Object.FindObjectOfType<UI_ItemInventory>().InventoryItemList;
            // In the player's inventory grid the scroll takes the first slot and the other 29 are
            // empty.
            Assert.Equal(("IT_S001", 29), (grid[0].GetItemData().DataID, grid.Count(x => x.IsEmpty())));
        }

        [Fact]
        public void TheTreasureRoomButtonOpensOnceItsStatueIsBuilt()
        {
            LoadTown(1);
            ShowMain();
            var button = GameObject.Find("UI/main/Canvas/Window/MenuBar/TreasureRoom");
            // Before the statue exists, the treasure-room button is disabled and its build-needed
            // panel is shown.
            Assert.False(button.GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.True(button.transform.Find("NeedBuildPanel").gameObject.activeSelf);
            DungeonStructureManager.Instance.GetStructure("ds_statue").Build(null);
            // Six seconds are given for the build before the button enables and the panel hides.
            Do("wait 6");
            Assert.True(button.GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(button.transform.Find("NeedBuildPanel").gameObject.activeSelf);
        }

        [Fact]
        public void ARewardedAdGivesItsGemsWhenItHasFinished()
        {
            LoadTown(1);
            ShowMain();
            var ad = Object.FindObjectOfType<RewardAdButton>();
            Do("click UI/main/Canvas/Window/RewardAdButton");
            // While the ad runs, the button is disabled and no gems are paid.
            Assert.False(ad.GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.Equal(0, DataController.Instance.assets[AssetType.GEM]);
            // Waiting the advertisement's length lets it finish, which pays 10 gems through the
            // get-item window and enables the button again.
            Do("wait " + UnityEngine.Advertisements.Advertisement.Length);
            Assert.Equal(("get_item", 10), (UIController.Instance.Peek().PairKey, DataController.Instance.assets[AssetType.GEM]));
            Assert.True(ad.GetComponent<UnityEngine.UI.Button>().interactable);
        }

        /// <summary>
        /// Path prefix of the developer tools inside the settings window.
        /// </summary>
        const string Dev = "UI/config/Canvas/Window/DevTools/";

        /// <summary>The town on a fresh save, the settings opened from the menu bar: its developer tools stand in it.</summary>
        static void OpenDevTools()
        {
            LoadTown(1);
            ShowMain();
            Do("click UI/main/Canvas/Window/MenuBar/Settings");
            Do("wait 1");
        }

        [Fact]
        public void TheDeveloperToolsAddAndRemoveAssetsItemsAndBlockPieces()
        {
            OpenDevTools();
            Do("click " + Dev + "AddAssets");
            // AddAssets sets gold to 10000, and RemoveAllAssets takes it back to 0.
            Assert.Equal(10000, DataController.Instance.assets[AssetType.GOLD]);
            Do("click " + Dev + "RemoveAllAssets");
            Assert.Equal(0, DataController.Instance.assets[AssetType.GOLD]);
            Do("set " + Dev + "ItemId IT_S001");
            Do("set " + Dev + "ItemCount 3");
            Do("click " + Dev + "CreateItem");
            // The typed id and count create exactly 3 of that item.
            Assert.Equal(3, ItemInventory.Instance.FindItemData("IT_S001").Count);
            Do("click " + Dev + "CreateIngredients");
            // The ingredients button creates 10 of each of the four ingredient items and shows a
            // toast for each.
            Assert.All(new[] { "IT_3000", "IT_3001", "IT_3002", "IT_3003" }, id => Assert.Equal(10, ItemInventory.Instance.FindItemData(id).Count));
            Assert.Contains(ToastPopupManager.Instance.Popups, p => p.content.text == "아이템 [Fish]을 10개 생성하였습니다.");
            int pieces = BlockMonsterListDM.Instance.GetMonsterSD(101).count;
            Do("click " + Dev + "TestTreasureBox");
            Do("click " + Dev + "GetAllMonsterBlock");
            // Starting from the count taken before, the two buttons together add 5 and 10 pieces
            // of monster 101.
            Assert.Equal(pieces + 5 + 10, BlockMonsterListDM.Instance.GetMonsterSD(101).count);
        }

        [Fact]
        public void TheDeveloperToolsUnsealAndBuildTheTownAndUnlockAndLevelTheCharacters()
        {
            // The library is saved as unsealable before the start, so UnsealAll has a structure to
            // move on to buildable.
            ES3.Save("ds_library", new DungeonStructureStateData { currentState = StructureState.UNSEALABLE });
            OpenDevTools();
            Do("click " + Dev + "UnsealAll");
            var structures = DungeonStructureManager.Instance.Structures;
            Assert.Equal(StructureState.BUILDABLE, DungeonStructureManager.Instance.GetStructure("ds_library").stateData.currentState);
            Do("click " + Dev + "BuildAllStructure");
            // After BuildAllStructure each structure is at its top upgrade state, with a level
            // equal to its StructureCount.
            Assert.All(structures, s => Assert.Equal((StructureState.UPGRADE_MAX, s.StructureCount), (s.stateData.currentState, s.stateData.Level)));
            Do("click " + Dev + "UnlockAllCharacter");
            Assert.True(CharacterUpgradeDM.Instance.GetCharacterUpgradeData("Astaroth").enable);
            Do("click " + Dev + "CharacterLevelUp");
            // Level-up raises Beelzevela to 2, and level init returns it to 1.
            Assert.Equal(2, CharacterUpgradeDM.Instance.GetCharacterUpgradeData("Beelzevela").level);
            Do("click " + Dev + "CharacterLevelInit");
            Assert.Equal(1, CharacterUpgradeDM.Instance.GetCharacterUpgradeData("Beelzevela").level);
        }

        [Fact]
        public void TheDeveloperToolsEpisodeClearClearsTheFirstEpisodesStagesOnTheStageList()
        {
            OpenDevTools();
            Do("click " + Dev + "EpisodeClear");
            Do("key Escape");
            OpenStageList();
            // Both of the first two stage rows show a dark star and no lock.
            Assert.All(new[] { Do("tree " + StageRows + "[1]"), Do("tree " + StageRows + "[2]") }, row => { Assert.Contains("DarkStar1", row); Assert.DoesNotContain("Lock", row); });
            // The episode clear also opens area 2 of episode 1 on the world map.
            Assert.True(Object.FindObjectOfType<WorldMap>().GetWorldAreaItem(1, 2).IsOpen);
        }

        [Fact]
        public void TheDeveloperToolsSpendAndRefillTheArcanaEnergyThatTheMainUIShows()
        {
            OpenDevTools();
            var energy = GameObject.Find("UI/main/Canvas/Window/Assets/ArcanaEnergy/Amount").GetComponent<TMPro.TextMeshProUGUI>();
            // On a fresh save the main UI shows 50 of 50 energy.
            Assert.Equal("50/50", energy.text);
            Do("click " + Dev + "ConsumArcana");
            // Each consume takes 10 and the refill restores the maximum, which the label shows
            // right away.
            Assert.Equal("40/50", energy.text);
            Do("click " + Dev + "FulfillArcana");
            Assert.Equal("50/50", energy.text);
        }

        [Fact]
        public void TheArcanaEnergysRefillIsSavedSoASecondStartSoonAfterShowsTheSameEnergy()
        {
            // 38 energy saved, last checked ten minutes ago: three refills are due
            ES3.Save(DataController.AssetsKey, new[] { 0, 0, 0, 0, 0, 0, 0, 0, 38, 0 });
            // The last check is ten minutes ago in UTC.
            ES3.Save(SD_ArcanaEnergy.SaveKey, new SD_ArcanaEnergy { LastEnergyCheckTime = DateTime.UtcNow.AddMinutes(-10) });
            // Two starts read the same saved data. Each must show 41, which holds only if the
            // first start saved both the refilled energy and the new check time, not the three
            // refills again.
            for (int start = 0; start < 2; start++)
            {
                Engine.Unload(true);
                PlayerPrefs.Reload();
                Commands.Start();
                Do("wait 1");   // the title's objects start before the town loads
                Do("load Dungeon");
                Do("wait 2");
                // The tree dump quotes the label's text, hence the escaped quotes around 41/50.
                Assert.Contains("\"41/50\"", Do("tree UI/main/Canvas/Window/Assets/ArcanaEnergy/Amount"));
            }
        }

        [Fact]
        public void TheDeveloperToolsResetDeletesTheSavedTownAndGivesTheCharactersLevelSix()
        {
            OpenDevTools();
            Do("click " + Dev + "BuildAllStructure");
            Do("click " + Dev + "DeletePlayDataAndReset");
            Do("wait 5");
            // The reset reloads the town, so the scene command prints Dungeon once the wait is
            // over.
            Assert.Equal("Dungeon\n", Do("scene").Replace("\r", ""));
            Assert.Equal(StructureState.SEALED, DungeonStructureManager.Instance.GetStructure("ds_workshop").stateData.currentState);
            // After the reset the workshop is sealed again, while Astaroth is enabled at level 6.
            Assert.Equal((true, 6), (CharacterUpgradeDM.Instance.GetCharacterUpgradeData("Astaroth").enable, CharacterUpgradeDM.Instance.GetCharacterUpgradeData("Astaroth").level));
        }
    }
}

// The Dungeon scene's meta windows as the scene sets them: the treasure room's slots and its box cut-scene, the main
// quest panel's group prefab, the quest guide's tabs with the daily quests, the attendance days, the settings sliders.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Wires the meta windows, each found under ui by its key. It reads the sortie window's
        /// InfoItemPrefab, so BuildCharacterWindows must already have run or the box panel gets a
        /// null item prefab.
        /// </summary>
        static void BuildMeta(Transform ui)
        {
            // P finds a window's pair by key, and W takes the pair canvas's first child as the
            // window that everything is added to. A missing key makes Find return null and the
            // next call throw.
            UI_CanvasCameraPair P(string key) => ui.Find(key).GetComponent<UI_CanvasCameraPair>();
            Transform W(UI_CanvasCameraPair p) => p.PairCanvas.transform.GetChild(0);

            // the popups that stand over the window that opened them
            foreach (var key in new[] { "item_selector", "get_item", "item_payment" }) P(key).IsModalDialog = true;

            // the modal dialog's yes and no buttons
            var modal = P("modal").GetComponent<UI_ModalDialog>();
            // MetaButton puts a text label under each button; the two handlers answer the dialog's
            // yes and no.
            modal.OKButton = MetaButton("OKButton", W(P("modal")), modal.OnYesClick);
            modal.CancelButton = MetaButton("CancelButton", W(P("modal")), modal.OnNoClick);

            // treasure room: three work slots (the first bought, the others for sale from a level) and the cut-scene
            var roomPair = P("treasure_room");
            var room = roomPair.GetComponent<UI_TreasureRoom>();
            var boxPair = P("BoxOpenEvent");
            var box = boxPair.GetComponent<UI_BoxOpenEventPanel>();
            room.boxOpenUI = box;
            // The slots root has to be set before the loop, which parents every slot to it, and
            // before the badge, which collects the slots from it.
            room.SlotRoot = Build.Obj("Slots", W(roomPair), ui: true).transform;
            // Purchase levels per slot: slot 0 at level 1 and already empty, slot 1 at level 1 and
            // slot 2 at level 5, both of those starting locked.
            int[] levels = { 1, 1, 5 };
            for (int i = 0; i < levels.Length; i++)
            {
                var slot = Build.Add<UI_TreasureBoxSlot>("Slot" + i, room.SlotRoot, null);
                slot.SlotPurchasableLevel = levels[i];
                slot.slotState = i == 0 ? WorkSlotState.EMPTY : WorkSlotState.LOCKED;
                slot.SlotButton = MetaButton("SlotButton", slot.transform, slot.OnSlotClick);
                slot.PurchaseButton = MetaButton("PurchaseButton", slot.transform, slot.OnSlotClick);
                slot.CostImage = Build.Add<AssetTypeImage>("CostImage", slot, c => { c.type = AssetType.GEM; c.gameObject.AddComponent<Image>(); });
                slot.ItemLocker = Build.Add<UI_ItemLocker>("ItemLocker", slot.transform, l => l.anim = l.gameObject.AddComponent<Animator>());
                s_ToFill.Add((slot, null, 1));
            }
            // The badge sits on the main menu bar. GetComponentsInChildren runs here, after the
            // loop, so its list holds the three slots; slots added later would not be in it.
            var badge = Build.Add<TreasureChestCompleteAlarmChecker>("BoxReadyBadge", ui.Find("main/Canvas/Window/MenuBar"), a =>
            {
                a.AlarmImage = a.gameObject.AddComponent<Image>();
                a.CheckTargetSlots = room.SlotRoot.GetComponentsInChildren<UI_TreasureBoxSlot>().ToList();
            });
            box.thisPairCamera = boxPair.PairCamera;
            // The box panel reuses the sortie window's item info prefab, which
            // BuildCharacterWindows sets.
            box.itemPrefab = ui.Find("battle_prepare").GetComponent<UI_BattlePrepare>().InfoItemPrefab;
            // Closing goes through the box pair's window tweener rather than through a handler on
            // the panel.
            box.CloseButton = MetaButton("CloseButton", W(boxPair), () => boxPair.GetComponent<UI_WindowTweener>().Close());
            // The world root hangs under the pair itself, not under its window. The box sprite is
            // a non-UI object (ui false), and the Animator added to it becomes the box's animator.
            box.WorldObjectRoot = Build.Obj("WorldObjectRoot", boxPair.transform);
            box.boxRenderer = Build.Add<SpriteRenderer>("Box", box.WorldObjectRoot.transform, b => box.BoxAnimator = b.gameObject.AddComponent<Animator>(), ui: false);
            s_ToFill.Add((box, boxPair, 1));

            // main quests: a group per episode and sub-stage, two quest rows in each
            var quests = P("quests").GetComponent<UI_MainQuestPanel>();
            quests.QuestListRoot = Build.Obj("QuestList", W(P("quests")), ui: true).transform;
            // The group prefab is built once as an asset: a background, a sub-stage label and two
            // quest rows. Each row has two reward items and a button with no click handler, and is
            // added to the group's ItemList.
            quests.mainQuestGroupItemPrefab = Engine.BuildAsset(() =>
            {
                var g = Build.Obj("QuestGroup", null, true).AddComponent<UI_MainQuestGroupListItem>();
                g.SubStageBackgroundImage = Build.Add<Image>("Background", g);
                g.SubStageText = Build.Add<TextMeshProUGUI>("SubStage", g);
                for (int i = 0; i < 2; i++)
                {
                    var q = Build.Add<UI_MainQuestListItem>("Quest" + i, g);
                    q.QuestTypeIcon = Build.Add<Image>("Icon", q);
                    q.StageText = Build.Add<TextMeshProUGUI>("Stage", q);
                    q.StageMissionText = Build.Add<TextMeshProUGUI>("Mission", q);
                    q.RewardInfoArr = new[] { MetaItem("Reward0", q.transform), MetaItem("Reward1", q.transform) };
                    q.MoveAndRewardButton = MetaButton("MoveAndRewardButton", q.transform, null);
                    g.ItemList.Add(q);
                }
                return g;
            });

            // the quest guide, opened by its button on the main UI: a tab per quest type, the daily quests on the third
            var guidePair = P("quest_guide");
            var tabs = Build.Add<TabPanel>("Tabs", W(guidePair));
            guidePair.GetComponent<UI_QuestGuidePanel>().tabPanel = tabs;
            MetaButton("QuestGuideButton", W(P("main")), guidePair.GetComponent<UI_QuestGuidePanel>().Show);
            // Five checkers: the four daily quests at indexes 0 to 3, and the finish-all quest at
            // 4, which targets the first four.
            var daily = new BaseQuestChecker[5];
            // Pairs each tab name with its index. Daily is index 2, the third tab, and only it
            // gets quest rows; every other tab reaches the continue.
            foreach (var (name, i) in new[] { "Main", "Sub", "Daily", "Event" }.Select((n, i) => (n, i)))
            {
                var tab = Build.Add<TabObject>(name + "Tab", tabs);
                tab.tabButton = MetaButton("TabButton", tab.transform, tab.OnTabButtonClick);
                tab.tabContent = Build.Obj("Contents", tab.transform, ui: true);
                // Each tab is queued with its button and contents already set, so the filler is
                // left only the fields that are still unset.
                s_ToFill.Add((tab, null, 1));
                if (name != "Daily") continue;
                // Each call passes the quest ID, the repeat count and the pair its move button
                // leads to. The stage-clear quest needs three clears; the next three quests need
                // one each.
                daily[0] = MetaDaily<DOCheck_StageClear>(tab.tabContent.transform, "DQ_STAGE_CLEAR", 3, P("story_mode"));
                daily[1] = MetaDaily<DQCheck_SummoningBlockMonster>(tab.tabContent.transform, "DQ_LEVEL7_SUMMON", 1, P("mode_select"));
                daily[2] = MetaDaily<DQCehck_DarkPortalFreeSummon>(tab.tabContent.transform, "DQ_FREE_RECALL", 1, P("dark_portal"));
                daily[3] = MetaDaily<DQCheck_TreasureChestOpen>(tab.tabContent.transform, "DQ_BOX_OPEN", 1, roomPair);
                // The finish-all quest counts to four, one per daily quest, and has no area to
                // move to.
                daily[4] = MetaDaily<DQCheck_FinishAllDailyQuest>(tab.tabContent.transform, "DQ_FINISH_ALL", 4, null);
                ((DQCheck_FinishAllDailyQuest)daily[4]).TargetQuests = daily.Take(4).ToArray();
            }

            // attendance: 28 days, each with its item
            var att = P("attendance");
            var days = Build.Obj("Days", W(att), ui: true).transform;
            att.GetComponent<UI_AttendanceCheckManager>().ItemsParent = days;
            string[] gifts = { "IT_0016", "IT_0017", "IT_0018", "IT_3000" };
            for (int i = 0; i < 28; i++)
            {
                // The init runs inside Add, so it reads this pass's i. i % 4 picks the gift, and
                // only remainder 1 gives 10 instead of 100. Day 1 (i 0) gets gifts[0] ×100, day 2
                // gets gifts[1] ×10, and day 5 (i 4) gets gifts[0] ×100 again.
                var d = Build.Add<UI_AttendanceItem>("Day" + (i + 1), days, x => { x.ItemId = gifts[i % 4]; x.amount = i % 4 == 1 ? 10 : 100; });
                s_ToFill.Add((d, null, 1));
            }
            MetaButton("CloseButton", W(att), att.GetComponent<UI_AttendanceCheckManager>().CloseClick);

            // settings: the sliders report their value to the dialog
            var config = P("config").GetComponent<UI_ConfigDialog>();
            // Each slider's listener ignores the float and passes the slider itself, so
            // OnVolumeChange can tell BGM from SFX by the slider object. The cast selects the
            // float listener type.
            Slider S(string name) => Build.Add<Slider>(name, W(P("config")), s => s.onValueChanged.AddPersistent((UnityAction<float>)(_ => config.OnVolumeChange(s))));
            config.BGMSlider = S("BGMSlider");
            config.SFXSlider = S("SFXSlider");
            config.currentLanguageText = Build.Add<TextMeshProUGUI>("CurrentLanguage", W(P("config")));
            // The foreach variable is fresh on each pass, so each button's lambda keeps its own
            // language name.
            foreach (var lang in new[] { "korean", "japanese", "english" })
                MetaButton(lang + "Button", W(P("config")), () => config.ChangeLanguage(lang));
            // buying with in-game currency: the payment dialog's buttons, the scroll on sale in the sortie window
            var payPair = P("item_payment");
            var pay = payPair.GetComponent<UI_ItemPaymentInfoDialog>();
            MetaButton("PurchaseButton", W(payPair), pay.OnPurchaseButtonClick);
            MetaButton("IncreaseButton", W(payPair), () => pay.IncreaseAmount());
            MetaButton("MaxButton", W(payPair), pay.IncreaseAmountToMax);
            MetaButton("DecreaseButton", W(payPair), pay.DecreaseAmount);
            // The sortie window's scroll item and its buy button name the same item ID. The button
            // is made with no handler, then gets its PurchasableItem's ShowPurchaseDialog, and
            // that purchasable points back at the scroll item as its UI to update.
            var scroll = MetaItem("Scroll", W(P("battle_prepare")));
            scroll.CustomSettingItemId = "IT_S001";
            var buy = MetaButton("BuyButton", scroll.transform, null);
            buy.onClick.AddPersistent((UnityAction)buy.gameObject.With<PurchasableItem>(x => { x.ItemId = "IT_S001"; x.UpdateTargetUIItem = scroll; }).ShowPurchaseDialog);

            // the inventory grid in the player's info window
            var info = W(P("player_info"));
            Build.Add<UI_ItemInventory>("ItemInventory", info, i =>
            {
                i.itemTypeFilter = ItemTypeFilter.FOODS | ItemTypeFilter.MISC | ItemTypeFilter.SCROLLS | ItemTypeFilter.TREASURE_BOX;
                i.MiscItemListParent = Build.Obj("Items", i, ui: true).transform;
                i.DialogParent = info;
            });

            // the treasure room opens only once its statue stands; a rewarded ad for gems on the main UI
            var menu = ui.Find("main/Canvas/Window/MenuBar/TreasureRoom");
            // The checker on the menu bar's treasure room entry requires the structure with this
            // ID. Its need-build panel is made as a child of that entry.
            menu.gameObject.With<FunctionAvailableChecker>(f => { f.NeedStructure = true; f.targetStructureId = "ds_statue"; f.NeedBuildPanel = Build.Obj("NeedBuildPanel", menu, ui: true); });
            // The ad button is made without a handler, then gets a reward component granting 10
            // gems. Its listener shows a Unity Ads placement named by rewardAdType's string and
            // sends the result to OnADResult.
            var ad = MetaButton("RewardAdButton", W(ui.Find("main").GetComponent<UI_CanvasCameraPair>()), null).gameObject
                .With<RewardAdButton>(r => r.AssetRewardItems = new[] { new AssetRewardItem { RewardAssetType = AssetType.GEM, RewardAmount = 10 } });
            ad.GetComponent<Button>().onClick.AddPersistent((UnityAction)(() => Advertisement.Show(ad.rewardAdType.ToString(), new ShowOptions { resultCallback = ad.OnADResult })));
            Build.Obj("IOSGameCenterManager", ui.parent).With<IOSGameCenterManager>();

            // the tutorial guide's one guide
            var guide = P("tutorial_guide").GetComponent<UI_TutorialGuide>();
            guide.Tutorials = new[] { Build.Obj("TouchAndAction", W(P("tutorial_guide")), ui: true, active: false) };

            // the developer tools in the settings dialog
            var devRoot = Build.Obj("DevTools", W(P("config")), ui: true).transform;
            // The three input fields are children of the dev root, and the test component sits on
            // the root itself. The buttons below call its methods, some with fixed arguments.
            var dev = devRoot.gameObject.With<TestFunctions>(t =>
            {
                t.ItemIdIF = Build.Add<InputField>("ItemId", devRoot);
                t.ItemCountIF = Build.Add<InputField>("ItemCount", devRoot);
                t.IFGameProgressId = Build.Add<InputField>("GameProgressId", devRoot);
            });
            MetaButton("AddAssets", devRoot, dev.AddAssets);
            MetaButton("CreateItem", devRoot, dev.CreateItem);
            MetaButton("SetTutorialProgress", devRoot, dev.SetTutorialProgress);
            MetaButton("BuildAllStructure", devRoot, dev.BuildAllStructure);
            MetaButton("UnsealAll", devRoot, dev.UnsealAll);
            MetaButton("EpisodeClear", devRoot, () => dev.EpisodeClear(1));
            MetaButton("UnlockAllCharacter", devRoot, dev.UnlockAllCharacter);
            MetaButton("CreateIngredients", devRoot, () => dev.CreateIngredients(10));
            MetaButton("GetAllMonsterBlock", devRoot, () => dev.GetAllMonsterBlock(10));
            MetaButton("RemoveAllAssets", devRoot, dev.RemoveAllAssets);
            MetaButton("DeletePlayDataAndReset", devRoot, dev.DeletePlayDataAndReset);
            MetaButton("ConsumArcana", devRoot, () => dev.ConsumArcana(10));
            MetaButton("FulfillArcana", devRoot, dev.FulfillArcana);
            MetaButton("CharacterLevelInit", devRoot, () => dev.CharacterLevelInit("Beelzevela"));
            MetaButton("CharacterLevelUp", devRoot, () => dev.CharacterLevelUp("Beelzevela"));
            // A second test component on the same root, set to give 100 of one item through the
            // get-item panel.
            var getItem = devRoot.gameObject.With<TestItemGet>(t => { t.item_id = "IT_0016"; t.count = 100; t.panel = P("get_item").GetComponent<UI_GetItemEventPanel>(); });
            MetaButton("TestItemGet", devRoot, getItem.OnClick);
            var testBox = devRoot.gameObject.With<TestTreasureBox>(t => { t.TargetMonsterId = 101; t.PieceCount = 5; });
            MetaButton("TestTreasureBox", devRoot, testBox.Open);
        }

        /// <summary>
        /// Uses the shared Button helper and adds a TextMeshPro child named Text as the label. A
        /// null onClick leaves the button without a listener, which callers use when they attach
        /// their own afterwards.
        /// </summary>
        static Button MetaButton(string name, Transform parent, UnityAction onClick)
        {
            var b = Button(parent, name, onClick);
            Build.Add<TextMeshProUGUI>("Text", b);
            return b;
        }

        static UI_ItemInfoItem MetaItem(string name, Transform parent)
        {
            var item = Build.Add<UI_ItemInfoItem>(name, parent);
            item.ItemImage = Build.Add<Image>("Image", item);
            item.ItemCountText = Build.Add<TextMeshProUGUI>("Count", item);
            item.ItemNameText = Build.Add<TextMeshProUGUI>("Name", item);
            return item;
        }

        /// <summary>
        /// Builds one daily quest row named after its quest ID. It returns the checker so the
        /// caller can link the finish-all quest to it. Every checker made here rewards 5 of the
        /// same item.
        /// </summary>
        static T MetaDaily<T>(Transform parent, string questId, int count, UI_CanvasCameraPair area) where T : BaseQuestChecker
        {
            var go = Build.Obj(questId, parent, ui: true);
            var checker = go.With<T>(c => c.RewardItem = new InventoryItemData("IT_0017", 5));
            // The progress data is a private field of BaseQuestChecker, so it is looked up on the
            // base type. A derived type's GetField does not return a base class's private fields,
            // and a null FieldInfo would make SetValue throw.
            typeof(BaseQuestChecker).GetField("QuestProgressData", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(checker, new SD_QuestProgress { QuestId = questId, ProgressRepeatCount = count });
            // Only the stage-clear checker gets a mode, story mode, which matches the story map
            // area it moves to.
            if (checker is DOCheck_StageClear sc) sc.CheckingMode = GameMode.STORY_MODE;
            go.With<UI_DailyQuestListItem>(q =>
            {
                q.QuestChecker = checker;
                q.QuestAreaNode = area;
                q.MoveAndReceiveButton = MetaButton("MoveAndReceiveButton", go.transform, q.OnMoveAndReceiveButtonClick);
                // The gage bar is queued to the filler from inside its own init, right after it is
                // made.
                q.ProgressBar = Build.Add<UI_GageBar>("Progress", go.transform, g => { g.gageBarType = UI_GageBar.GageBarType.CUSTOM; s_ToFill.Add((g, null, 1)); });
                // The content key is built from the ID, so DQ_BOX_OPEN gives QUEST_DQ_BOX_OPEN.
                // The receive and move labels share fixed keys.
                q.QuestContentTextData = new TranslateTextData("QUEST_" + questId, null);
                q.ReceiveTextData = new TranslateTextData("UI_TEXT_REWARD_RECEIVE", null);
                q.MoveTextData = new TranslateTextData("UI_TEXT_MOVE", null);
                q.IconImage = Build.Add<Image>("Icon", go.transform);
                q.QuestContentsText = Build.Add<TextMeshProUGUI>("Contents", go.transform);
                q.CompletedPanel = Build.Obj("CompletedPanel", go.transform, ui: true);
            });
            return checker;
        }
    }
}

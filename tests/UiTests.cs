/*
 * Play-mode tests drive the game through scripted `Do` commands and simulated input, then check
 * the UI singletons. Most tests start in the town through `ToTown`, push windows onto
 * `UIController`'s stack and assert on visibility, camera depth, tweens, sounds and callback
 * order. Together they cover the window stack, the window tweener, modal dialogs, toasts, the item
 * selector, the quest guide tabs, the player bar and its gauge, and the sortie character radio
 * list. The last test instead loads a story stage and waits for the puzzle state before checking
 * the enemy status bar and its AP dot number.
 */
using System.Collections.Generic;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class UiTests : GameTest
    {
        /// <summary>
        /// Every test reads the controller through this shortcut, so each assertion sees the live
        /// singleton of the current scene.
        /// </summary>
        static UIController Ui => UIController.Instance;

        /// <summary>
        /// Starts the game and loads the town, giving it one second before and three seconds after
        /// the load so singletons and windows exist before a test touches them.
        /// </summary>
        static void ToTown()
        {
            Commands.Start();
            Do("wait 1");
            Do("load Dungeon");
            Do("wait 3");
        }

        /// <summary>
        /// Unity's `GameObject.Find` returns null for a missing path, so a wrong path fails here
        /// with a null reference rather than an assertion.
        /// </summary>
        static T Get<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();

        /// <summary>The town starts with the main UI hidden; the back key's dialog opened and closed brings it back.</summary>
        static UI_PlayerInfoBar ShowMain()
        {
            Do("key Escape");
            Do("key Escape");
            return Object.FindObjectOfType<UI_PlayerInfoBar>();
        }

        static void Click(Component c)
        {
            // After the click, a tenth of a second passes so the click's handlers and window
            // changes land before the caller asserts.
            EventSystem.Click(c.gameObject);
            Do("wait 0.1");
        }

        [Fact]
        public void WindowStackShowsTheTopPairHidesTheOneUnderAndBackClosesIt()
        {
            ToTown();
            var told = new List<string>();
            // Records the top key after each stack change, and null when the stack is empty; the
            // expected list at the end traces every push, pop and clear.
            Ui.OnPairStackChanged += () => told.Add(Ui.Peek()?.PairKey);
            var forge = Ui.FindUI("forge");
            var info = Ui.FindUI("player_info");
            Ui.AddUI("forge");
            Ui.AddUI("player_info");
            Do("wait 0.1");
            // With two windows pushed, the topmost pair's camera is expected at depth 2, and only
            // its canvas stays active.
            Assert.Equal(2, info.PairCamera.depth);
            Assert.True(info.PairCanvas.gameObject.activeSelf && !forge.PairCanvas.gameObject.activeSelf);

            int asked = 0;
            // While the cancel request has a listener, the back key calls it and leaves the window
            // open, so the stack and `told` stay unchanged.
            info.OnCancelRequest.AddPersistent((UnityEngine.Events.UnityAction)(() => asked++));
            Do("key Escape");
            Assert.Equal((1, "player_info"), (asked, Ui.Peek().PairKey));
            // Replacing the event with an empty one drops the listener, so the next back key pops
            // `player_info` and shows `forge` again.
            info.OnCancelRequest = new UnityEngine.Events.UnityEvent();
            Do("key Escape");
            Assert.Equal("forge", Ui.Peek().PairKey);
            Assert.True(forge.PairCanvas.gameObject.activeSelf && info.IsClosed());

            // `ChangeUI` clears the stack before pushing, which leaves one active window and
            // closes `forge`; in `told` this shows as null followed by "config".
            Ui.ChangeUI("config");
            Do("wait 0.1");
            Assert.Equal(("config", 1), (Ui.Peek().PairKey, Ui.GetActiveUICount()));
            Assert.True(forge.IsClosed());
            Ui.AddUI("levelup");
            Do("wait 0.1");
            // Closing everything pops `levelup`, then `config`, which adds "config" and then null
            // to `told`, and brings back the main UI and the menu bar.
            Ui.CloseAllUI(false);
            Assert.Equal(0, Ui.GetActiveUICount());
            Assert.True(Ui.MainGameUI.activeSelf && Ui.MenuBar.activeSelf);
            Assert.Equal(new[] { "forge", "player_info", "forge", null, "config", "levelup", "config", null }, told);
        }

        [Fact]
        public void HideAllActiveUIKeepsTheExceptionAndRestoreShowsTheStackAgain()
        {
            ToTown();
            Ui.AddUI("forge");
            Ui.AddUI("modal");
            Do("wait 0.1");
            var forge = Ui.FindUI("forge");
            Assert.True(forge.PairCanvas.gameObject.activeSelf);
            // The window passed as the exception stays visible, while every other stacked canvas,
            // the main UI and the menu bar are hidden.
            Ui.HideAllActiveUI(Ui.FindUI("modal"));
            Assert.False(forge.PairCanvas.gameObject.activeSelf || Ui.MainGameUI.activeSelf || Ui.MenuBar.activeSelf);
            Assert.True(Ui.FindUI("modal").PairCanvas.gameObject.activeSelf);
            Ui.RestoreHidedUI();
            Assert.True(forge.PairCanvas.gameObject.activeSelf && Ui.MainGameUI.activeSelf && Ui.MenuBar.activeSelf);
        }

        [Fact]
        public void WindowSlidesInWithItsSoundAndClosesWithItsOwnUnlessItCannotGoBack()
        {
            ToTown();
            var pair = Ui.FindUI("player_info");
            var tween = pair.GetComponent<UI_WindowTweener>();
            var sfx = AudioManager.Instance.SFX_Source;
            Ui.AddUI(pair);
            // At 0.15 s the dim image is still clear and the open sound has not started; by 0.35 s
            // the sound plays, and by 0.85 s the dim alpha has reached 0.5 and the dialog sits at
            // its resting position.
            Do("wait 0.15");
            Assert.Equal(0f, tween.DimImage.color.a);
            Assert.False(sfx[(int)SFX.UI_OPEN].isPlaying);
            Do("wait 0.2");
            Assert.True(sfx[(int)SFX.UI_OPEN].isPlaying);
            Do("wait 0.5");
            Assert.Equal(0.5f, tween.DimImage.color.a, 2);
            Assert.Equal(Vector3.zero, tween.DialogObject.transform.localPosition);

            // While the window cannot go back, `Close` keeps it on the stack and plays no close
            // sound.
            pair.IsCannotBack = true;
            tween.Close();
            Assert.Equal(pair, Ui.Peek());
            Assert.False(sfx[(int)SFX.UI_CLOSE].isPlaying);
            pair.IsCannotBack = false;
            tween.Close();
            Assert.Null(Ui.Peek());
            Assert.True(sfx[(int)SFX.UI_CLOSE].isPlaying);
            tween.DimImage = null;   // a window without a dim image slides in from its canvas's edge
            Ui.AddUI(pair);
            Do("wait 0.3");
            // Without a dim image, the dialog is still off its resting position 0.3 s after
            // opening and has settled by 0.9 s.
            Assert.NotEqual(Vector3.zero, tween.DialogObject.transform.localPosition);
            Do("wait 0.6");
            Assert.Equal(Vector3.zero, tween.DialogObject.transform.localPosition);
        }

        [Fact]
        public void BackInTheTownAsksToQuitAndYesRunsTheCallbackAfterTheDialogCloses()
        {
            ToTown();
            // In the town with no window open, the back key opens the modal quit dialog with both
            // buttons shown.
            Do("key Escape");
            Assert.Equal("modal", Ui.Peek().PairKey);
            var dialog = UI_ModalDialog.Instance;
            Assert.Equal(("게임종료", "게임을 종료하시겠습니까?"), (dialog.TitleText.text, dialog.ContentText.text));
            Assert.Equal(("네", "아니오"), (dialog.OKText.text, dialog.NoText.text));
            Assert.True(dialog.OKButton.gameObject.activeSelf && dialog.CancelButton.gameObject.activeSelf);
            Do("click UI/modal/Canvas/Window/OKButton");
            // Clicking OK disables Cancel at once, but the quit callback runs only after the
            // dialog has closed, 0.3 s later.
            Assert.False(dialog.CancelButton.interactable);
            Assert.False(Application.QuitRequested);
            Do("wait 0.3");
            Assert.Null(Ui.Peek());
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void CloseOnlyDialogShowsOneCentredButtonThatRunsTheNegativeCallback()
        {
            ToTown();
            var dialog = UI_ModalDialog.Instance;
            bool yes = false, no = false;
            // Cancel is moved off-centre first, so the next assertion proves that `CLOSE_ONLY`
            // resets x to 0 and keeps y at -40.
            dialog.CancelButton.transform.localPosition = new Vector3(120, -40, 0);
            dialog.SetupDialog("무기 레벨업", "골드가 부족합니다.", UI_ModalDialog.ModalDialogType.CLOSE_ONLY, no: "닫기")
                .OnPositiveClick(() => yes = true).OnNegativeClick(() => no = true).ShowDialog();
            Do("wait 0.1");
            Assert.False(dialog.OKButton.gameObject.activeSelf);
            Assert.Equal(new Vector3(0, -40, 0), dialog.CancelButton.transform.localPosition);
            Assert.Equal("닫기", dialog.NoText.text);
            Do("click UI/modal/Canvas/Window/CancelButton");
            Do("wait 0.3");
            // The single button runs only the negative callback, even though a positive one was
            // also registered.
            Assert.True(no && !yes);
            Assert.Null(Ui.Peek());
        }

        [Fact]
        public void ToastPopsRisesAndFadesAndNotEnoughNamesTheCost()
        {
            ToTown();
            var toasts = ToastPopupManager.Instance;
            toasts.NotEnoughToasts(AssetType.GOLD);
            var first = toasts.Popups[0];
            float y = first.transform.localPosition.y;
            Do("wait 0.3");
            // After 0.3 s the toast has popped to full scale with an opaque background; after five
            // more seconds its text has faded to alpha 0 and it has risen 10 units from its start
            // y.
            Assert.Equal("금화가부족합니다.", first.content.text);
            Assert.Equal((Vector3.one, 1f), (first.transform.localScale, first.background.color.a));
            Do("wait 5");
            Assert.Equal(0f, first.content.color.a);
            Assert.Equal(y + 10f, first.transform.localPosition.y, 2);

            toasts.NotEnoughToasts(CostType.MANA);
            toasts.Show("3");
            toasts.Show("4");
            // The mana toast lands in the second slot, and the faded first popup is reused for the
            // message "4".
            Assert.Equal(("마나가부족합니다.", "4"), (toasts.Popups[1].content.text, first.content.text));
        }

        [Fact]
        public void ItemSelectorListsOwnedItemsOfTheFilterAndAClickSelectsOne()
        {
            ToTown();
            var inv = Singleton<ItemInventory>.Instance;
            inv.AddItem("IT_B001");
            inv.AddItem("IT_B001");
            inv.AddItem("IT_F001");
            string chosen = null;
            var selector = UI_ItemSelector.Instance;
            selector.Initialize().AddItemFilter(ItemType.TREASURE_BOX).AddItemSelectedCallback(id => chosen = id).Show();
            Do("wait 0.1");
            var list = selector.ItemList;
            // Of the three items added, only the two `IT_B001` copies pass the treasure-box
            // filter, so they appear as one row showing "x2".
            Assert.Equal(1, list.GetActiveItemCount());
            Assert.False(list.NoListItemText.gameObject.activeSelf);
            var item = list.FindListItem("IT_B001");
            Assert.Equal("x2", item.ItemCountText.text);
            Click(item);
            Assert.Equal("IT_B001", chosen);
            Assert.True(item.Selected);
            // Selecting the row takes one from the shown count, so "x2" becomes "x1".
            Assert.Equal("x1", item.ItemCountText.text);

            var down = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(item.gameObject, down, ExecuteEvents.pointerDownHandler);
            // Holding the pointer down for 0.7 s opens a mini popup under the row, carrying the
            // row's title at full scale.
            Do("wait 0.7");
            var popup = item.MiniPopupDisplayParent.GetComponentInChildren<UI_MiniPopup>();
            Assert.Equal(item.GetTitleText(), popup.TitleText.text);
            Assert.Equal(Vector3.one, popup.Popup.transform.localScale);

            selector.Initialize().AddItemFilter(ItemType.WEAPON);
            Assert.Equal(0, list.GetActiveItemCount());
            Assert.True(list.NoListItemText.gameObject.activeSelf);
            // Re-initializing with a filter that matches nothing shows the empty text and returns
            // the row to the object pool's container.
            Assert.Equal(ObjectPool.current.GetContainer().transform, item.transform.parent);
            selector.Close();
        }

        [Fact]
        public void QuestGuideShowsTheChosenTabAndATabClickSwitchesIt()
        {
            ToTown();
            var panel = UI_QuestGuidePanel.Instance;
            var tabs = panel.tabPanel.GetComponentsInChildren<TabObject>(true);
            panel.Show();
            Do("wait 0.1");
            // `Show()` with no argument opens the first tab.
            Assert.True(tabs[0].tabContent.activeSelf && !tabs[1].tabContent.activeSelf);
            Click(tabs[1].tabButton);
            Assert.True(tabs[1].tabContent.activeSelf && !tabs[0].tabContent.activeSelf);
            // The inactive tab's button is grey and the active one is white.
            Assert.Equal((Color.gray, Color.white), (tabs[0].tabButton.image.color, tabs[1].tabButton.image.color));
            Ui.CloseUI();
            // Reopening with index 0 resets the panel to the first tab after the second tab was
            // left selected.
            panel.Show(0);
            Do("wait 0.1");
            Assert.True(tabs[0].tabContent.activeSelf && !tabs[1].tabContent.activeSelf);
            Assert.Equal(0, panel.tabPanel.currentTabIndex);
        }

        [Fact]
        public void PlayerBarShowsLevelAndExpAndAssetCountersFollowTheWallet()
        {
            ToTown();
            var bar = ShowMain();
            Assert.Equal("1", bar.LevelText.text);
            var gold = Get<TextMeshProUGUI>("UI/main/Canvas/Window/Assets/GOLD/Amount");
            Assert.Equal("0", gold.text);
            DataController.Instance.assets.Add(AssetType.GOLD, 250);
            // The counter text changes with no wait after `Add`, so wallet changes reach the label
            // during the same call.
            Assert.Equal("250", gold.text);
            Assert.Equal("0", Get<TextMeshProUGUI>("UI/main/Canvas/Window/Assets/GEM/Amount").text);
        }

        [Fact]
        public void GageBarFillsOverTimeWritesItsTextAndTellsFullAndEmpty()
        {
            ToTown();
            var gage = ShowMain().ExpGage;
            int full = 0, empty = 0;
            gage.OnFull += () => full++;
            gage.OnEmpty += () => empty++;
            gage.gageBarType = UI_GageBar.GageBarType.CURRENT_AND_MAX;
            gage.SetData(30, 120);
            // The text updates at once, while the fill animates: after 0.3 s it shows 30/120 =
            // 0.25.
            Assert.Equal("30 / 120", gage.AmountTMText.text);
            Do("wait 0.3");
            Assert.Equal(0.25f, gage.Bar.fillAmount, 3);
            gage.Fill(90);
            // Filling 90 brings 30 to 120, which reports full exactly once; consuming 200 clamps
            // at 0 and reports empty once.
            Assert.Equal((1, true), (full, gage.IsFull()));
            gage.Consume(200);
            Assert.Equal("0 / 120", gage.AmountTMText.text);
            Assert.Equal(1, empty);

            gage.gageBarType = UI_GageBar.GageBarType.PROGRESS_PERCENT;
            // In percent mode the passed text is ignored, and 60/120 is written as "50.0%".
            gage.SetData(60, 120, "ignored");
            Do("wait 0.3");
            Assert.Equal("50.0%", gage.AmountTMText.text);
            gage.gageBarType = UI_GageBar.GageBarType.CUSTOM;
            gage.SetData(1, 3, "1 of 3");
            Assert.Equal("1 of 3", gage.AmountTMText.text);
        }
    

        [Fact]
        public void SortieCharacterListSelectsOneAndNextAndPrevWrapPastLockedCharacters()
        {
            ToTown();
            Ui.AddUI("battle_prepare");
            Do("wait 0.1");
            const string list = "UI/battle_prepare/Canvas/Window/CharacterSelect/";
            var radio = Get<RadioGroupController>(list);
            var items = radio.items;
            Assert.True(items[0].IsSelected && items[0].ImageSelectedMarker.enabled && !items[1].IsSelected);
            // Only the first character is unlocked at this point, so Next is disabled and stepping
            // forward and then back stays on item 0.
            Assert.False(Get<Button>(list + "Next").interactable);
            radio.SelectNext();
            radio.SelectPrev();
            Assert.True(items[0].IsSelected && !items[1].IsSelected);

            CharacterUpgradeDM.Instance.UnlockCharacter("Astaroth");
            // The window is closed and reopened after the unlock, before checking that Next is
            // enabled.
            Ui.CloseUI();
            Ui.AddUI("battle_prepare");
            Do("wait 0.1");
            Assert.True(Get<Button>(list + "Next").interactable);
            Do("click " + list + "Next");
            Assert.True(items[1].IsSelected && !items[0].IsSelected && !items[0].ImageSelectedMarker.enabled);
            Do("click " + list + "Next");
            Assert.True(items[0].IsSelected);
            // With two unlocked characters, Next moves 0 to 1, then wraps back to 0, and Prev
            // wraps from 0 to 1, making Astaroth the current play character.
            Do("click " + list + "Prev");
            Assert.Equal("Astaroth", PlayerDataManager.Instance.GetCurrentPlayCharacterId());
            Assert.Same(items[1], radio.Find("Astaroth"));
        }

        [Fact]
        public void WeaponIconShowsItsItemAndAClickOpensTheOwnersEquipmentDialog()
        {
            ToTown();
            ShowMain();
            Do("click UI/main/Canvas/Window/MenuBar/Character");
            Do("wait 1");
            var icon = Get<BaseItemViewUI>("UI/character/Canvas/Window/WeaponItem");
            int closed = 0;
            // Counts calls of the icon's close callback, which is expected to run once when the
            // equipment dialog it opened is closed.
            icon.OnCanCamClosed = () => closed++;
            Assert.Equal(SpriteData.Instance.GetData("Weapon_W001"), icon.ItemImage.sprite);
            Do("click UI/character/Canvas/Window/WeaponItem");
            Assert.Equal("equipment", Ui.Peek().PairKey);
            // The equipment dialog's weapon list is expected to show the character currently being
            // played.
            Assert.Equal(PlayerDataManager.Instance.GetCurrentPlayCharacterId(), UI_EquipmentDialog.Instance.WeaponList.currentCharacterId);
            Ui.CloseUI();
            Assert.Equal(1, closed);
        }

        [Fact]
        public void TargetEnemysPortraitBarAndTheEnemiesDotNumberAP()
        {
            Commands.Start();
            Do("wait 0.2");
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetObject("STG_0102").ToStageItemData();
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            LoadingSceneManager.LoadScene("GameScene");
            // Polls every half second, up to 30 times (15 s), until the play manager exists and
            // reaches the puzzle state.
            for (int i = 0; i < 30 && (PlayManager.Instance == null || PlayManager.Instance.currentState != GameState.PUZZLE); i++) Do("wait 0.5");
            var enemy = BattleManager.Instance.enemies[0];
            var bar = GameUIManager.Instance.EnemyStatusBar;
            Assert.Equal(enemy.ability.GetCharacterName(), bar.NameText.text);
            Assert.Equal("PortraitBG_Normal", bar.PortraitBG.sprite.name);
            var ap = enemy.statusBar.apNumber;
            // The AP sprite is named after the number it shows, for example `DotNumber_2` for 2.
            Assert.Equal("DotNumber_" + ap.Number, ap.NumberImage.sprite.name);
            int told = -1;
            ap.OnNumberUpdated += n => told = n;
            ap.SetData(2, 3);
            Assert.Equal((2, "DotNumber_2"), (told, ap.NumberImage.sprite.name));
            // Setting `Number` directly changes the value but leaves the sprite as set by
            // `SetData`.
            ap.Number = 11;
            Assert.Equal((11, "DotNumber_2"), (ap.Number, ap.NumberImage.sprite.name));
        }
    }
}

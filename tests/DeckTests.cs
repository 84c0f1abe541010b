/*
 * Opens the sortie window in town and checks SelectedBlockListManager: the monster deck, the row
 * of race and block skill icons built from that deck, and the monster setting list grouped by
 * faction. Icons turns each icon into "id:description", and Desc builds the expected description
 * from the translation table. Expected values therefore follow the text and factor data instead of
 * fixed strings. Deck changes are made through BlockMonsterListDM or by clicks, and the icons are
 * read after a short wait.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class DeckTests : GameTest
    {
        /// <summary>
        /// Opens battle_prepare over the loaded town and returns the first SelectedBlockListManager
        /// found after a one-second wait.
        /// </summary>
        static SelectedBlockListManager OpenSortie()
        {
            LoadTown();
            UIController.Instance.AddUI("battle_prepare");
            Do("wait 1");
            return Object.FindObjectOfType<SelectedBlockListManager>();
        }

        /// <summary>
        /// Each icon becomes "DataID:description", in the icons' current order.
        /// </summary>
        static string[] Icons(SelectedBlockListManager deck) => deck.BlockSkillList.Select(i => i.data.DataID + ":" + i.GetDescriptionText()).ToArray();

        /// <summary>
        /// The expected text is SKILL_DESC_ followed by the id, with the value as its only
        /// parameter; Desc(1001, 15) gives the description of skill 1001 at 15.
        /// </summary>
        static string Desc(int id, int value) => TranslateTextDataManager.Instance.GetText("SKILL_DESC_" + id, value.ToString());

        [Fact]
        public void DeckShowsItsMonstersWithTheirRaceAndBlockSkillIcons()
        {
            var deck = OpenSortie();
            Assert.Equal(new[] { "101", "102", "103", "104", "105", "106", "107" }, deck.PlayerMonsterDeck.Select(s => s.GetMonsterData().DataID));
            Assert.Equal("LV 1", deck.PlayerMonsterDeck[0].BMLevelText.text);
            // race 2002 is shared by four deck monsters; block skills sum their factors over the deck
            Assert.Equal(new[] { "2002:" + Desc(2002, BlockSkillFactorTable.Instance.GetFactorData(2002, 1)), "1001:" + Desc(1001, 15), "1002:" + Desc(1002, 20), "1003:" + Desc(1003, 6) }, Icons(deck));
            // Four icons mean four children under the buff list root.
            Assert.Equal(4, deck.BuffListRoot.childCount);
            // a touch on an icon shows its name and description in the mini popup
            var icon = deck.BlockSkillList[1];
            // A pointer-down on the second icon, followed by a wait, shows the mini popup.
            ExecuteEvents.Execute(icon.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            Do("wait 0.7");
            // The popup is looked up under the icon's DisplayParent.
            var popup = icon.DisplayParent.GetComponentInChildren<UI_MiniPopup>();
            Assert.Equal((icon.data.SkillName, Desc(1001, 15)), (popup.TitleText.text, popup.ContentText.text));
        }

        [Fact]
        public void DeckChangesSwapTheIcons()
        {
            var deck = OpenSortie();
            // Monster 111 goes into grade 1's slot, index 0, replacing 101.
            BlockMonsterListDM.Instance.UpdatePlayerDeck(BlockMonsterListDM.Instance.GetMonsterSD(111), 1);
            Do("wait 0.5");
            Assert.Equal("111", deck.PlayerMonsterDeck[0].GetMonsterData().DataID);
            // three monsters of race 2002 are left: its icon goes; 111 brings block skill 1004
            Assert.Equal(new[] { "1001:" + Desc(1001, 10), "1002:" + Desc(1002, 20), "1003:" + Desc(1003, 6), "1004:" + Desc(1004, BlockSkillFactorTable.Instance.GetFactorData(1004, 1)) }, Icons(deck));

            // back through the monster setting list: a monster's submenu adds it to its grade's slot
            Do("click UI/battle_prepare/Canvas/Window/MonsterSettingButton");
            // The first item of the first group is 101, in the order the faction list test checks.
            var item = deck.listView.groups[0].layoutGroup.GetComponentsInChildren<BlockUIItem>()[0];
            EventSystem.Click(item.gameObject);
            Do("wait 0.4");
            Do("click UI/MonsterSubmenu/AddButton");
            Do("wait 0.5");
            // Adding through the submenu puts 101 back in its grade's slot, index 0.
            Assert.Equal("101", deck.PlayerMonsterDeck[0].GetMonsterData().DataID);
            // Skill 1001 is back at 15, and the race 2002 icon now comes after the block skill
            // icons.
            Assert.Equal(new[] { "1001:" + Desc(1001, 15), "1002:" + Desc(1002, 20), "1003:" + Desc(1003, 6), "2002:" + Desc(2002, BlockSkillFactorTable.Instance.GetFactorData(2002, 1)) }, Icons(deck));
            Assert.Equal(4, deck.BuffListRoot.childCount);
        }

        [Fact]
        public void TheBossStagesFirstClearGivesOgrePiecesAndTheSettingListPutsTheOgreInTheDeck()
        {
            // Skips the town and story map: the stage is set directly and GameScene is loaded.
            Commands.Start();
            Do("wait 1");
            GameParameter.Instance.selectedMode = GameMode.STORY_MODE;
            GameParameter.Instance.stageItemData = StageDataManager.Instance.GetObject("STG_0103").ToStageItemData();
            LoadingSceneManager.LoadScene("GameScene");
            DataTests.WinStageAndGoToTown();
            // The boss stage's first clear leaves two pieces of 902.
            Assert.Equal(2, BlockMonsterListDM.Instance.GetMonsterSD(902).count);
            UIController.Instance.AddUI("battle_prepare");
            Do("wait 1");
            var deck = Object.FindObjectOfType<SelectedBlockListManager>();
            Do("click UI/battle_prepare/Canvas/Window/MonsterSettingButton");
            Do("wait 0.5");
            // Single also makes sure 902 is listed exactly once.
            var ogre = deck.listView.groups[0].layoutGroup.GetComponentsInChildren<BlockUIItem>().Single(i => i.GetMonsterData().DataID == "902");
            Click(ogre, 0.4f);
            Do("click UI/MonsterSubmenu/AddButton");
            Do("wait 0.5");
            Assert.Equal("902", deck.PlayerMonsterDeck[2].GetMonsterData().DataID);
            // The deck is read back from the save under DeckSaveKey, so the change has been stored
            // and not only shown.
            Assert.Equal(902, ES3.Load<System.Collections.Generic.List<int>>(BlockMonsterListDM.DeckSaveKey)[2]);
        }

        [Fact]
        public void MonsterSettingListGroupsTheObtainableMonstersByFaction()
        {
            var deck = OpenSortie();
            var panel = UI_BattlePrepare.Instance.MonsterSettingPanel;
            // The setting panel starts hidden, and the same button toggles it open and shut.
            Assert.False(panel.activeSelf);
            Do("click UI/battle_prepare/Canvas/Window/MonsterSettingButton");
            Do("wait 0.5");
            var group = Assert.Single(deck.listView.groups);
            // One group: its id is the faction name, its label is translated, and it holds the 8
            // obtainable monsters.
            Assert.Equal(("DEMONS", TranslateTextDataManager.Instance.GetNonParamText("TXT_FACTION_NAME_DEMONS"), 8), (group.GroupID, group.GroupName, group.ItemCount()));
            Assert.Equal(new[] { "101", "102", "103", "104", "105", "106", "107", "902" }, group.layoutGroup.GetComponentsInChildren<BlockUIItem>().Select(i => i.GetMonsterData().DataID));
            // The group is the first child of the list root.
            Assert.Equal(group.transform, deck.listView.ListRoot.GetChild(0));
            Do("click UI/battle_prepare/Canvas/Window/MonsterSettingButton");
            Assert.False(panel.activeSelf);
        }
    }
}

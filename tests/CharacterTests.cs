using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CharacterTests : GameTest
    {
        const string Win = "UI/character/Canvas/Window/";

        static void Open(string key)
        {
            Commands.Start();
            Do("load Dungeon");
            Do("wait 2");
            if (key == null) return;
            UIController.Instance.AddUI(key);
            Do("wait 1");
        }

        static void Wallet(int playerLevel, int gold, int crystal)
        {
            PlayerDataManager.Instance.playerData.Level = playerLevel;
            DataController.Instance.assets[AssetType.GOLD] = gold;
            DataController.Instance.assets[AssetType.SOUL_CRYSTAL] = crystal;
        }

        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        static void Click(Component c)
        {
            UnityEngine.EventSystems.EventSystem.Click(c.gameObject);
            Do("wait 0.1");
        }

        static T[] Items<T>(string path) where T : Component => GameObject.Find(path).GetComponentsInChildren<T>();

        [Fact]
        public void CharacterWindowShowsThePlayableCharacterAndLocksTheOthers()
        {
            Open("character");
            var items = Items<UI_CharacterSelectItem>(Win + "CharacterSelect/Content");
            Assert.Equal(new[] { "Beelzevela", "Astaroth" }, items.Select(i => i.CharacterId));
            Assert.True(items[0].IsSelected && !items[0].itemLocker.gameObject.activeSelf);
            Assert.True(items[1].itemLocker.gameObject.activeSelf && items[1].CharacterIconImage.color == Color.black);
            var illust = Object.FindObjectOfType<UI_CharacterSelectIllust>();
            Assert.Equal("1", illust.LevelText.text);
            Assert.Equal("Beelzevela", illust.CharacterImage.sprite.name);
            Do("click " + Win + "CharacterSelect/Content/" + items[1].name);
            Assert.False(items[1].IsSelected);
            Assert.Equal("LV 1", Text(Win + "Inspector/Skill1/SkillLevelText"));
            Assert.Equal("15", Object.FindObjectOfType<UI_CharacterInspector>().StatusAtkText.text);
        }
    
        [Fact]
        public void TrainingLevelsTheCharacterUpForGoldAndSoulCrystalAndSavesIt()
        {
            Open("character");
            Wallet(2, 150, 5);
            Do("click " + Win + "Inspector/LevelUpButton");
            Do("wait 1");
            Assert.Equal("character_training", UIController.Instance.Peek().PairKey);
            Do("click UI/character_training/Canvas/Window/LevelUpButton");
            Do("wait 5");
            Assert.Equal(50, DataController.Instance.assets[AssetType.GOLD]);
            Assert.Equal(0, DataController.Instance.assets[AssetType.SOUL_CRYSTAL]);
            Assert.Equal(2, ES3.Load<System.Collections.Generic.Dictionary<string, SD_CharacterUpgradeInfo>>(CharacterUpgradeDM.SaveKey)["Beelzevela"].level);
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
            Assert.Equal(1, CharacterUpgradeDM.Instance.GetCharacterUpgradeData("Beelzevela").level);
            Assert.Equal(gold, DataController.Instance.assets[AssetType.GOLD]);
        }
    
        [Fact]
        public void StageListOpensTheSortieForAnUnlockedStageAndTheSortieSavesTheCharacter()
        {
            Open(null);
            CharacterUpgradeDM.Instance.UnlockCharacter("Astaroth");
            Object.FindObjectOfType<UI_StageSelectPanel>(true).SetEpisode(1, new EpisodeSubAreaData { EpisodeSubId = 1, AreaNameTextId = "" });
            UIController.Instance.AddUI("stage_select");
            Do("wait 1");
            var stages = Items<UI_StageSelectItem>("UI/stage_select/Canvas/Window/StageList/Content");
            Assert.Equal(new[] { "ST_1_1", "ST_1_2" }, stages.Select(i => i.ItemId));
            Assert.True(stages[1].LockObject.activeSelf && !stages[0].LockObject.activeSelf);
            Click(stages[1]);
            Assert.Equal("stage_select", UIController.Instance.Peek().PairKey);
            Click(stages[0]);
            Do("wait 1");
            Assert.Equal("battle_prepare", UIController.Instance.Peek().PairKey);
            Assert.Equal(GameMode.STORY_MODE, GameParameter.Instance.selectedMode);
            Assert.Equal("ST_1_1", GameParameter.Instance.stageItemData.StageID);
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
            Assert.Equal(3 - stockAfter, ItemInventory.Instance.FindItemData("IT_X001")?.Count ?? 0);
        }
    }
}

/*
 * Developer cheat actions for testing, meant to be wired to buttons: each public method edits live
 * game state through the shared singletons and databases and returns nothing. AddAssets and
 * RemoveAllAssets change the same eight currency entries. BuildAllStructure, UnsealAll and
 * UnlockAllCharacter walk every record in their database. CreateItem validates an ID before adding
 * it to the inventory. DeletePlayDataAndReset erases several saved keys, rebuilds the character
 * roster at a fixed level and reloads the Dungeon scene.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using BackEnd;

public class TestFunctions : MonoBehaviour
{
    //아이템
    public InputField ItemIdIF;
    /// <summary>
    /// Text typed here is parsed as an int by the parameterless CreateItem; letters or an empty
    /// field make that method stop early.
    /// </summary>
    public InputField ItemCountIF;

    /// <summary>
    /// SetTutorialProgress reads this with int.Parse, so the field must hold an integer or that
    /// call throws.
    /// </summary>
    public InputField IFGameProgressId;

    public void AddAssets()
    {
        // Each currency rises by 10000, and the kitchen tool count by 10. Existing amounts are
        // kept, so pressing the button twice gives 20000.
        Singleton<DataController>.Instance.assets[AssetType.GOLD] += 10000;
        Singleton<DataController>.Instance.assets[AssetType.GEM] += 10000;
        Singleton<DataController>.Instance.assets[AssetType.IRONORE] += 10000;
        Singleton<DataController>.Instance.assets[AssetType.LUMBER] += 10000;
        Singleton<DataController>.Instance.assets[AssetType.SKULL_COIN] += 10000;
        Singleton<DataController>.Instance.assets[AssetType.SOUL_CRYSTAL] += 10000;
        Singleton<DataController>.Instance.assets[AssetType.SOUL_FRAGMENTS] += 10000;
        Singleton<DataController>.Instance.assets[AssetType.KITCHEN_TOOL] += 10;
    }

    public void BuildAllStructure()
    {
        for (int i = 0; i < GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures.Length; i++)
        {
            // The state and level are written before SetState, so SetState applies the maxed
            // values. SaveState then persists them. If these lines ran in the other order, the old
            // values would be applied and saved.
            GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures[i].stateData.currentState = StructureState.UPGRADE_MAX;
            // The level is set to the structure's StructureCount, which is used here as its top
            // level.
            GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures[i].stateData.Level = GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures[i].StructureCount;
            GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures[i].SetState();
            GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures[i].SaveState();
        }
    }

    public void UnsealAll()
    {

        for (int i = 0; i < GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures.Length; i++)
        {
            // Every structure in the array is unsealed, whatever its current state.
            GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures[i].Unseal(null, true);
        }
    }

    public void EpisodeClear(int episode_id)
    {
        // The first stage number is derived from the episode. For episode 2, idx is 201, and the
        // loop clears STG_0201 through STG_0230 (30 stages).
        int idx = 100 * episode_id + 1;

        //스테이지.. 이걸로 클리어
        for (int i = 0; i < 30; i++)
        {
            // Each stage is recorded as cleared with the value 1 as the second argument.
            GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.ClearStage("STG_0" + (idx + i).ToString(), 1);
        }

        // After the stages are cleared, PlayerLevelUp is called once. Its returned level is not
        // used.
        int level = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.PlayerLevelUp();
    }

    public void UnlockAllCharacter()
    {
        //캐릭터 해금
        foreach (KeyValuePair<string, CharacterRawData> kvp in GameDatabase<CharacterRawData, PlayerCharacterRawDM>.Instance.GetDataBase())
        {
            // Every key in the character raw database is unlocked, including characters that are
            // already unlocked.
            GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.UnlockCharacter(kvp.Key);
        }
    }


    public void CreateItem()
    {
        // If either field is empty, the method returns quietly with no toast.
        if (ItemIdIF.text == string.Empty || ItemCountIF.text == string.Empty)
            return;

        string id = ItemIdIF.text;

        int count = 0;
        
        // When the count is not an integer, the user sees a toast and nothing is added.
        if (!int.TryParse(ItemCountIF.text, out count))
        {
            Singleton<ToastPopupManager>.Instance.Show("아이템 생성 갯수를 제대로 입력하세요.");
            return;
        }

        // The ID is checked against the item database first, so unknown IDs never reach the
        // inventory.
        var itemRawData = GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(id);

        if (itemRawData != null)
        {
            Singleton<ItemInventory>.Instance.AddItem(id, count);
            // The toast shows the item's translated name and the count that was added.
            Singleton<ToastPopupManager>.Instance.Show("아이템 [" + GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(itemRawData.NameTextId) + "]을 " + count + "개 생성하였습니다.");
        }
        else
        {
            Singleton<ToastPopupManager>.Instance.Show("존재하지 않는 아이템 ID입니다.");
        }
        
    }

    /// <summary>
    /// Gives the same count of each of four fixed item IDs through the overload below. Each call
    /// shows its own toast.
    /// </summary>
    public void CreateIngredients(int count)
    {
        //재료 4종
        CreateItem("IT_3000", count);
        CreateItem("IT_3001", count);
        CreateItem("IT_3002", count);
        CreateItem("IT_3003", count);
    }

    /// <summary>
    /// Works like the parameterless CreateItem, but takes the ID and count directly, without
    /// reading or parsing the input fields.
    /// </summary>
    public void CreateItem(string item_id, int itemCount)
    {
        var itemRawData = GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(item_id);

        if (itemRawData != null)
        {
            Singleton<ItemInventory>.Instance.AddItem(item_id, itemCount);
            Singleton<ToastPopupManager>.Instance.Show("아이템 [" + GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(itemRawData.NameTextId) + "]을 " + itemCount + "개 생성하였습니다.");
        }
        else
        {
            Singleton<ToastPopupManager>.Instance.Show("존재하지 않는 아이템 ID입니다.");
        }

    }



    /// <summary>
    /// 테스트 블록 조각 증가
    /// </summary>
    /// <param name="amount"></param>
    public void GetAllMonsterBlock(int amount)
    {
        // Only monsters flagged IsObtainable get pieces. DataID goes through int.Parse, so a
        // non-numeric ID throws.
        foreach (KeyValuePair<string, BlockMonsterData> kvp in GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetDataBase())
        {
            if (kvp.Value.IsObtainable)
                Singleton<BlockMonsterListDM>.Instance.AddMonsterBlockPiece(int.Parse(kvp.Value.DataID),amount);
        }
    }

    /// <summary>
    /// 다른 재화 초기화(골드 등등)
    /// </summary>
    public void RemoveAllAssets()
    {
        // Sets to zero the same eight currency entries that AddAssets raises.
        Singleton<DataController>.Instance.assets[AssetType.GOLD] = 0;
        Singleton<DataController>.Instance.assets[AssetType.GEM] = 0;
        Singleton<DataController>.Instance.assets[AssetType.IRONORE] = 0;
        Singleton<DataController>.Instance.assets[AssetType.LUMBER] = 0;
        Singleton<DataController>.Instance.assets[AssetType.SKULL_COIN] = 0;
        Singleton<DataController>.Instance.assets[AssetType.SOUL_CRYSTAL] = 0;
        Singleton<DataController>.Instance.assets[AssetType.SOUL_FRAGMENTS] = 0;
        Singleton<DataController>.Instance.assets[AssetType.KITCHEN_TOOL] = 0;
    }

    public void DeletePlayDataAndReset()
    {
        // Each structure's saved data is deleted under its StructureId key. The inventory,
        // character and scenario-block keys are deleted after that.
        for (int i = 0; i < GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures.Length; i++)
        {
            //3.4. Structure
            ES3.DeleteKey(GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.Structures[i].StructureId);
        }
        //3.6. Inventory
        ES3.DeleteKey(ItemInventory.InventoryKey);
        //3.7. Character
        ES3.DeleteKey(CharacterUpgradeDM.SaveKey);

        //시나리오 블록은 완전히 리셋시킨다.
        ES3.DeleteKey("HXD_SCENARIO_BLOCKS");

       
        // Every subscriber of OnLevelUp is dropped before the loop below unlocks characters and
        // sets their levels.
        GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.OnLevelUp = null;
        foreach (KeyValuePair<string, CharacterRawData> kvp in GameDatabase<CharacterRawData, PlayerCharacterRawDM>.Instance.GetDataBase())
        {
            if(kvp.Value.DataID != "Fafmir")
            {
                // Every character except the one whose DataID is "Fafmir" is unlocked and then set
                // to level 6. That one is skipped and left as it was.
                GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.UnlockCharacter(kvp.Key);
                Debug.Log("캐릭터 획득 : " + kvp.Key);
                GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.SetCharacterLevel(kvp.Key, 6);
                Debug.Log("캐릭터 레벨업 세팅 : " + kvp.Key);
            }
        }

        //마지막으로 로딩 처리
        LoadingSceneManager.LoadScene("Dungeon");
    }

    public void ConsumArcana(int amount)
    {
        Singleton<ArcanaEnergyManager>.Instance.Consume(amount);
    }
    public void FulfillArcana()
    {
        // The amount passed is MaxEnergy minus the current energy, capped at MaxEnergy. For
        // example, with a max of 100 and 30 held, 70 is passed.
        Singleton<DataController>.Instance.assets.Add(AssetType.ARCANA_ENERGY, Mathf.Min(Singleton<ArcanaEnergyManager>.Instance.MaxEnergy,Singleton<ArcanaEnergyManager>.Instance.MaxEnergy - Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY]));
    }

    public void CharacterLevelInit(string id)
    {
        // Sets the level straight to 1. It does not step down one level at a time.
        GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.SetCharacterLevel(id,1);
        Singleton<ToastPopupManager>.Instance.Show(id + " 레벨 1로 초기화 됨");

    }
    public void CharacterLevelUp(string id)
    {
        // The level rises by one only when CanCharacterLevelUp allows it. Otherwise a toast says
        // no further level-up is possible.
        if (GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.CanCharacterLevelUp(id))
        {
            GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.CharacterLevelUp(id, 1);
            // The toast reads the level back from the upgrade data, so it shows the value after
            // the increase.
            Singleton<ToastPopupManager>.Instance.Show(id + "레벨 " + GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetCharacterUpgradeData(id).level);
        }
        else
        {
            Singleton<ToastPopupManager>.Instance.Show("더 이상 레벨업 할 수 없음!");
        }
        
    }

    public void SetTutorialProgress()
    {
        // The progress is applied at once. The dialog that follows only offers to reload the
        // Dungeon scene so the change shows.
        GameDatabase<GameProgressData, GameProgressManager>.Instance.SetTutorialProgress(int.Parse(IFGameProgressId.text));
        Singleton<UI_ModalDialog>.Instance.SetupDialog("게임 진행도 설정","진행도가 재설정 되었습니다. 씬을 다시 불러올까요?", UI_ModalDialog.ModalDialogType.YES_NO)
            .OnPositiveClick(() => {
                LoadingSceneManager.LoadScene("Dungeon");
            }).ShowDialog();
    }
}

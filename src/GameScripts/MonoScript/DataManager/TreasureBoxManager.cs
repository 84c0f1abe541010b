/*
 * Keeps the list of treasure boxes that are unlocking or waiting to be opened, and persists it
 * with ES3 under one key. The list is loaded in Awake. Instantiate, Remove and TreasureBoxOpen
 * each save it again once they have changed it. Instantiate builds a TreasureBoxData for a box
 * item, and may first use up that item from the inventory. TreasureBoxOpen pays out gold, soul
 * crystals, monster block pieces and the listed items, then removes the box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureBoxManager : Singleton<TreasureBoxManager>
{
    /// <summary>
    /// Every save and load of the box list uses this ES3 key.
    /// </summary>
    public const string CurrentBoxListKey = "HXD_BOXLIST_KEY";

    public List<TreasureBoxData> CurrentBoxList = new List<TreasureBoxData>();

    private void Awake()
    {
        // Loads the saved boxes when the singleton wakes. If no save exists, the empty list from
        // the field initializer stays.
        LoadBoxList();
    }

    /// <summary>
    /// Adds one box item to the inventory and shows the pickup panel. No TreasureBoxData is made
    /// here; that happens in Instantiate. An unknown ID does nothing.
    /// </summary>
    public void Create(string box_item_id)
    {
        var raw_data = GameDatabase<TreasureBoxRawData, TreasureBoxDatabase>.Instance.GetObject(box_item_id);
      
        if (raw_data != null)
        {
            Singleton<ItemInventory>.Instance.AddItem(box_item_id, 1);
            Singleton<UI_GetItemEventPanel>.Instance.SetItemData(new InventoryItemData(box_item_id, 1))
                           .Show(null);
        }
    }

    public TreasureBoxData Instantiate(string item_id,int uid, bool force)
    {
        // A box that already has this UID is replaced: the old one is removed, which also saves,
        // and the new one takes its place.
        if(Find(uid) != null)
        {
            Remove(uid);
        }

        // When force is true, the inventory check is skipped and no box item is used up.
        if (!force)
        {
            if (Singleton<ItemInventory>.Instance.FindItemData(item_id) == null)
            {
                Debug.LogWarning("인벤토리에 존재하지 않는 보물상자를 생성하려고 하였습니다." + item_id + " :: 먼저 아이템을 인벤토리에 획득한 후 사용하세요");
               
            }
            else
            {
                Singleton<ItemInventory>.Instance.ReduceItem(item_id, 1);
            }
        }

       

        TreasureBoxData _boxData = new TreasureBoxData();
        _boxData.UID = uid;
        // The box stores the player's current stage-clear count. Later it picks which monster
        // blocks a DEPENDS_ON_PROGRESS box can give.
        _boxData.Initialize(GameDatabase<TreasureBoxRawData, TreasureBoxDatabase>.Instance.GetObject(item_id), GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetStageClearCount());
        CurrentBoxList.Add(_boxData);
        
        

        // The list is saved right after the add, so a restart keeps the new box.
        SaveBoxList();

        return _boxData;
    }
    public void Remove(int UID)
    {
        var _box = Find(UID);
        

        if (_box != null)
        {
            CurrentBoxList.Remove(_box);
        }

        // The list is saved even when no box has that UID.
        SaveBoxList();
    }

    public TreasureBoxData Find(int UID)
    {
        // Returns the first box with the matching UID, or null if there is none.
        return CurrentBoxList.Find(x => x.UID == UID);
    }

    public void LoadBoxList()
    {
        if (ES3.KeyExists(CurrentBoxListKey))
        {

            // The stored list replaces the one in memory.
            CurrentBoxList = ES3.Load<List<TreasureBoxData>>(CurrentBoxListKey);

            Debug.Log("작업중인 슬롯 정보 로드 됨 : " + CurrentBoxList.Count + "개의 정보");
        }
    }

    public void SaveBoxList()
    {
        ES3.Save<List<TreasureBoxData>>(CurrentBoxListKey, CurrentBoxList);

        Debug.Log("작업중인 슬롯 정보 저장 됨 : " + CurrentBoxList.Count + "개의 정보");

    }

    /// <summary>
    /// 상자 열기
    /// </summary>
    /// <param name="uid">uid = index when instantiated</param>
    /// <returns>획득한 아이템 리스트</returns>
    public List<InventoryItemData> TreasureBoxOpen(int uid)
    {
        //해당 보물상자 데이터를 획득
        TreasureBoxData boxToOpen = Find(uid);

        // An unknown UID logs an error and returns null. In that case no rewards are given and
        // nothing is removed.
        if(boxToOpen == null)
        {
            Debug.LogError("해당 UID의 작업 정보가 없습니다 : " + uid);
            return null;
        }

        List<InventoryItemData> accquiredItemList = new List<InventoryItemData>();

        // Gold and soul crystals use the definition's Min values as exact amounts. No random roll
        // is made for them.
        int acquiredGold = boxToOpen.GetTreasureData().GoldMin;
        Singleton<DataController>.Instance.assets[AssetType.GOLD] += acquiredGold;
        Debug.Log("상자 열기 - 골드 획득 : " + acquiredGold);

        InventoryItemData goldData = new InventoryItemData();
        // Asset item ID 0 marks gold in the returned list, and ID 2 below marks soul crystals. The
        // currencies themselves go straight into the assets.
        goldData.ItemId = Prefixes.AssetItemIds[0];
        goldData.Count = acquiredGold;
        accquiredItemList.Add(goldData);



        int acquiredSoulCrystal = boxToOpen.GetTreasureData().SoulCrystalMin;
        Singleton<DataController>.Instance.assets[AssetType.SOUL_CRYSTAL] += acquiredSoulCrystal;
        Debug.Log("상자 열기 - 영혼석 획득 : " + acquiredSoulCrystal);

        InventoryItemData soulCrystalData = new InventoryItemData();
        soulCrystalData.ItemId = Prefixes.AssetItemIds[2];
        soulCrystalData.Count = acquiredSoulCrystal;
        accquiredItemList.Add(soulCrystalData);

        switch (boxToOpen.GetTreasureData().BlockType)
        {
            case TreasureBoxRawData.AccquitionBlockType.NONE:
                break;

            case TreasureBoxRawData.AccquitionBlockType.ALL_BLOCKS:
                List<string> idList = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetAllMonsterIDList(true);

                // BlockKind sets how many draws are made. Each draw picks one monster ID and a
                // piece count, so the same monster can come up more than once.
                for (int i = 0; i < boxToOpen.GetTreasureData().BlockKind; i++)
                {
                    InventoryItemData block = new InventoryItemData();

                    block.ItemId = Prefixes.MonsterBlockItemId;
                    // The int overload of Unity's Random.Range excludes its upper bound, so counts
                    // run from BlockPieceCountMin to BlockPieceCountMax minus one.
                    block.Count = UnityEngine.Random.Range(boxToOpen.GetTreasureData().BlockPieceCountMin, boxToOpen.GetTreasureData().BlockPieceCountMax);
                    block.ExData = idList[UnityEngine.Random.Range(0, idList.Count)];
                    // ExData holds the monster ID as a string and is parsed to int for
                    // AddMonsterBlockPiece, so the IDs must be numeric.
                    Singleton<BlockMonsterListDM>.Instance.AddMonsterBlockPiece(int.Parse(block.ExData), block.Count);
                    Debug.Log("블록 획득 ID = " + block.ExData + " / " + block.Count);
                    accquiredItemList.Add(block);


                }
                break;

            case TreasureBoxRawData.AccquitionBlockType.DEPENDS_ON_PROGRESS:

                // The monster pool comes from the stage-clear count saved when the box was made,
                // not from current progress.
                List<string> idList_given_progress = GetMonsterIdListByStageClearProgress(boxToOpen.StageProgressData);

                for (int i = 0; i < boxToOpen.GetTreasureData().BlockKind; i++)
                {
                    InventoryItemData block_dependsonprogress = new InventoryItemData();

                    block_dependsonprogress.ItemId = Prefixes.MonsterBlockItemId;
                    block_dependsonprogress.Count = UnityEngine.Random.Range(boxToOpen.GetTreasureData().BlockPieceCountMin, boxToOpen.GetTreasureData().BlockPieceCountMax);
                    block_dependsonprogress.ExData = idList_given_progress[UnityEngine.Random.Range(0, idList_given_progress.Count)];
                    Singleton<BlockMonsterListDM>.Instance.AddMonsterBlockPiece(int.Parse(block_dependsonprogress.ExData), block_dependsonprogress.Count);
                    Debug.Log("블록 획득 ID = " + block_dependsonprogress.ExData + " / " + block_dependsonprogress.Count);
                    accquiredItemList.Add(block_dependsonprogress);
                }
                break;

            case TreasureBoxRawData.AccquitionBlockType.SPECIFIC_BLOCKS:
                for (int i = 0; i < boxToOpen.GetTreasureData().BlockKind; i++)
                {
                    InventoryItemData block_specific = new InventoryItemData();

                    block_specific.ItemId = Prefixes.MonsterBlockItemId;
                    block_specific.Count = UnityEngine.Random.Range(boxToOpen.GetTreasureData().BlockPieceCountMin, boxToOpen.GetTreasureData().BlockPieceCountMax);
                    // Draws come only from the box's own SpecificBlockIdList.
                    block_specific.ExData = boxToOpen.GetTreasureData().SpecificBlockIdList[UnityEngine.Random.Range(0, boxToOpen.GetTreasureData().SpecificBlockIdList.Count)];
                    Singleton<BlockMonsterListDM>.Instance.AddMonsterBlockPiece(int.Parse(block_specific.ExData), block_specific.Count);
                    Debug.Log("블록 획득 ID = " + block_specific.ExData + " / " + block_specific.Count);
                    accquiredItemList.Add(block_specific);
                }
                break;
        }

       //나머지 아이템 인벤토리에 추가
        for(int i=0;i<boxToOpen.GetTreasureData().ItemList.Count;i++)
        {
            // Every fixed item in the definition is added to the inventory and to the returned
            // list.
            Singleton<ItemInventory>.Instance.AddItem(boxToOpen.GetTreasureData().ItemList[i]);
            accquiredItemList.Add(boxToOpen.GetTreasureData().ItemList[i]);
        }

        // The opened box is removed and the list saved, so the same UID cannot be opened twice.
        Remove(uid);

        return accquiredItemList;
    }

    /// <summary>
    /// 사냥 횟수에 따른 몬스터 등급 별
    /// </summary>
    /// <param name="progress"></param>
    /// <returns></returns>
    private List<string> GetMonsterIdListByStageClearProgress(int progress)
    {
        // The progress is divided by 30 using integer division. For example, 75 clears gives level
        // 2, and the monsters of factions 0, 1 and 2 all go into the pool.
        int level = Mathf.RoundToInt(progress / 30);

        List<string> idList = new List<string>();

        //해당 레벨까지의 몬스터들 아이템 풀에 추가
        //예) 현재 레벨 2(스테이지 60) --> 0, 1, 2 단계의 몬스터 블록 아이템 획득 가능하도록 한다
        for(int i=0;i<=level;i++)
        {
            // Each level number is cast straight to a Factions value.
            idList.AddRange(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetMonsterListByFaction((Factions)i));
        }

        return idList;
    }
}

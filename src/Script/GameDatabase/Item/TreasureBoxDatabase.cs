/*
 * Treasure box records read from JSON: grade, unlock time, minimum gold and soul crystals, how
 * blocks are obtained, and a list of items with counts. The JSON keeps item ids and their counts
 * as two parallel arrays that MakeDataObject pairs by index. ToBaseItem looks up the entry with
 * the same id in ItemDatabase.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;
using System;


[Serializable]
public class TreasureBoxRawData : DatabaseObject
{
    // 원본 Json은 Number형 데이터지만, 범위 지정을 위해 Min,Max변수로 지정
    public int                      Grade;               // 숫자 1, 2, 3
    public int                      UnlockTimeMin;       // 시간(분)으로 계산
    public int                      GoldMin;
    public int                      SoulCrystalMin;

    /// <summary>
    /// Picks which blocks a box gives; the JSON BLOCK_TYPE string must spell one of these names
    /// exactly, case included.
    /// </summary>
    public enum AccquitionBlockType
    {
        NONE,
        ALL_BLOCKS,             // 모든 블럭
        DEPENDS_ON_PROGRESS,    // 인게임 진행 상황에 따라
        SPECIFIC_BLOCKS,        // 특정 블럭들
    }
    public AccquitionBlockType      BlockType;
    /// <summary>
    /// Both lists start empty so MakeDataObject can add to them directly.
    /// </summary>
    public List<string>             SpecificBlockIdList = new List<string>();
    public int                      BlockKind;          // 획득하는 블록 종류 숫자
    public int                      BlockPieceCountMin;
    public int                      BlockPieceCountMax;
    public List<InventoryItemData>  ItemList    = new List<InventoryItemData>();


    public TreasureBoxRawData(string id) { DataID = id;	}

    public BaseItemData ToBaseItem() { return ItemDatabase.Instance.GetObject(DataID); }
}
public class TreasureBoxDatabase : GameDatabase<TreasureBoxRawData, TreasureBoxDatabase> 
{
	protected override TreasureBoxRawData MakeDataObject(JSONObject jsonObj) 
	{
		TreasureBoxRawData newData = new TreasureBoxRawData(jsonObj.GetString("BOX_ID"));
        newData.Grade               = (int)jsonObj.GetNumber("GRADE");
        newData.UnlockTimeMin       = (int)jsonObj.GetNumber("UNLOCK_TIME_MIN");
        newData.GoldMin             = (int)jsonObj.GetNumber("GOLD_MIN");
        newData.SoulCrystalMin      = (int)jsonObj.GetNumber("SOUL_CRYSTAL_MIN");

        // Enum.Parse throws if BLOCK_TYPE names no member, and nothing in this method catches it.
        newData.BlockType           =
            (TreasureBoxRawData.AccquitionBlockType)Enum.Parse(typeof(TreasureBoxRawData.AccquitionBlockType),
                                                               jsonObj.GetString("BLOCK_TYPE"));

        JSONArray specificBlockIdList = jsonObj.GetArray("SPECIFIC_BLOCK_ID_LIST");
        foreach(var blockId in specificBlockIdList)
        {
            // Block ids arrive as numbers and are stored as text, so 50570 becomes "50570".
            newData.SpecificBlockIdList.Add(blockId.Number.ToString());
        }
        
        newData.BlockKind           = (int)jsonObj.GetNumber("BLOCK_KIND");
        newData.BlockPieceCountMin  = (int)jsonObj.GetNumber("BLOCK_PIECE_COUNT_MIN");
        newData.BlockPieceCountMax  = (int)jsonObj.GetNumber("BLOCK_PIECE_COUNT_MAX");

        // Item list
        JSONArray itemIdList    = jsonObj.GetArray("ITEM_ID_LIST");
        JSONArray itemCountList = jsonObj.GetArray("ITEM_COUNT_LIST");
        // The two arrays are paired by index, so their lengths must match. On a mismatch an error
        // is logged and the box keeps an empty ItemList rather than a partial one.
        if(itemIdList.Length != itemCountList.Length)
        {
            Debug.LogError(newData.DataID + "의 아이템 ID 설정과 갯수 설정이 맞지 않습니다!");
        }
        else
        {
            for(int i = 0; i < itemIdList.Length; ++i)
            {
                InventoryItemData itemData  = new InventoryItemData();
                // Accepts an item id written either as a JSON number or as a string, so both
                // 120002 and "120002" give the id "120002".
                itemData.ItemId             = itemIdList[i].Type == JSONValueType.Number ? itemIdList[i].Number.ToString() : itemIdList[i].Str;
                // Counts pair with ids by position; in the first sample below, index 0 pairs id
                // 120002 with count 5 and index 6 pairs 150044 with 2.
                itemData.Count              = (int)itemCountList[i].Number;
                newData.ItemList.Add(itemData);
            }
        }

		// Everything after this return is sample JSON inside comments: one box with items and no
		// blocks, and one with specific blocks and no items.
		return newData;

        #region 예시
        /*블럭 한 개  데이터
        {
          "BOX_ID" : "600",
          "DESCRIPTION_TEXT_ID" : "ITEM_DESC_600",
          "BLOCK_TYPE" : "NONE",
          "SPECIFIC_BLOCK_ID_LIST" : [],
          "BLOCK_KIND" : 0,
          "BLOCK_PIECE_COUNT_MIN" : 0,
          "BLOCK_PIECE_COUNT_MAX" : 0,
          "ITEM_ID_LIST" : [120002, 130002, 140002, 140012, 140022, 140032, 150044],
          "ITEM_COUNT_LIST" : [5, 5, 3, 3, 3, 3, 2]
        }
         */
         
        /*블럭 여러 개 데이터
        "BOX_ID" : "640",
        "DESCRIPTION_TEXT_ID" : "ITEM_DESC_640",
        "BLOCK_TYPE" : "SPECIFIC_BLOCKS",
        "SPECIFIC_BLOCK_ID_LIST" : [50570, 50640, 51780, 51781],
        "BLOCK_KIND" : 4,
        "BLOCK_PIECE_COUNT_MIN" : 3,
        "BLOCK_PIECE_COUNT_MAX" : 5,
        "ITEM_ID_LIST" : [],
        "ITEM_COUNT_LIST" : []
         */

        #endregion
    }
        
}

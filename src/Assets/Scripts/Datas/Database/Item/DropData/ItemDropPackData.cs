/*
 * One drop pack: an id plus the item stacks it gives, appended row by row by the drop pack table
 * loader.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Boomlagoon.JSON;


// 패키지되어 드롭되는 아이템 데이터
public class ItemDropPackData : DatabaseObject
{
    public List<InventoryItemData> ItemList = new List<InventoryItemData>();

    public ItemDropPackData(string id)
    {
        DataID = id;
    }
}

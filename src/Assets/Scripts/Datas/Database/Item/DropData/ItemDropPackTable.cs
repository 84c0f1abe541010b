/*
 * Loads the drop pack table, in which each JSON row is one item of a pack. Consecutive rows that
 * share a DROP_PACK_ID are folded into one ItemDropPackData keyed by that id. The rows are walked
 * once: the current pack is flushed into the database whenever the id changes, and once more after
 * the last row, and then the database is marked as initialised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Boomlagoon.JSON;
using System;


public class ItemDropPackTable : GameDatabase<ItemDropPackData, ItemDropPackTable>
{
    /// <summary>
    /// Rows must be grouped by pack id. Rows A, A, B, A give pack A with two items and pack B with
    /// one; the second A group is then rejected as a duplicate key and dropped.
    /// </summary>
    public override void ConstructItemDatabase()
    {
        LoadJsonData(filePath);

        // When jsonData is null the method returns before isDataInited is set.
        if(jsonData == null)
        {
            return;
        }

        IEnumerator ie = jsonData.GetEnumerator();

        string preId = string.Empty;
        ItemDropPackData convertedData = null;

        while (ie.MoveNext())
        {
            KeyValuePair<string, JSONValue> cur = (KeyValuePair<string, JSONValue>)(ie.Current);

            JSONObject convertedJson = cur.Value.Obj;

            string currentDropPackId = convertedJson.GetString("DROP_PACK_ID").ToString();
            // A new group starts when the id differs from the previous row's or when no pack
            // exists yet; the finished pack is stored before a fresh one is made.
            if (preId.Equals(string.Empty) || preId != currentDropPackId || convertedData == null)
            {
                if (convertedData != null)
                {
                    if (database.ContainsKey(convertedData.DataID))
                    {
                        Debug.LogError(this.gameObject.name + "(" + typeof(ItemDropPackData).ToString() + ") 중복키 발견 : " + convertedData.DataID);
                    }
                    else
                    {
                        Debug.Log("ItemDropPackData Table 추가 : " + preId + " / " + convertedData.ItemList.Count);
                        // preId still holds the finished pack's id at this point, so it matches
                        // convertedData.DataID.
                        database.Add(preId, convertedData);
                    }
                        
                }
                else
                {
                    Debug.LogWarning(this.gameObject.name + "(" + typeof(ItemDropPackData).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
                }
                convertedData = new ItemDropPackData(convertedJson.GetString("DROP_PACK_ID").ToString());
            }

            // Each row becomes one stack, with ExData set to an empty string rather than null.
            InventoryItemData itemData = new InventoryItemData()
            {
                ItemId = convertedJson.GetString("ITEM_ID"),
                Count = (int)convertedJson.GetNumber("AMOUNT"),
				ExData = string.Empty
            };

            convertedData.ItemList.Add(itemData);

            preId = currentDropPackId;
        }

        // Inside the loop a pack is stored only when the next id appears, so the last group is
        // stored here.
        if (convertedData != null)
        {
            if (database.ContainsKey(convertedData.DataID))
            {
                Debug.LogError(this.gameObject.name + "(" + typeof(ItemDropPackTable).ToString() + ") 중복키 발견 : " + convertedData.DataID);
            }
            else
            {
                Debug.Log("ItemDropPackData Table 추가 : " + preId + " / " + convertedData.ItemList.Count);
                database.Add(preId, convertedData);
            }

        }
        else
        {
            Debug.LogWarning(this.gameObject.name + "(" + typeof(ItemDropPackTable).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
        }

        isDataInited = true;

        Debug.Log(this.gameObject.name + "(" + typeof(ItemDropPackTable).ToString() + ")" + "데이터베이스 초기화 완료. " + database.Count + "개 데이터");
    }

    /// <summary>
    /// Rows are built inline in ConstructItemDatabase, so this override makes nothing.
    /// </summary>
    protected override ItemDropPackData MakeDataObject(JSONObject jsonObj)
    {
        return null;

    }
}

/*
 * A stack of one item in the player's inventory: an item id, a count and an optional extra data
 * string. It can look up its item definition and parse "id:count" text into a stack.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItemData
{
    public string ItemId;

    public string ExData;


    public int Count;


    public InventoryItemData()
    {

    }

    /// <summary>
    /// Only this constructor checks the id. It logs an error for a blank or whitespace-only id but
    /// still builds the object.
    /// </summary>
    public InventoryItemData(string id, int count)
    {
        this.ItemId = id;
        this.Count = count;

        if(id.Trim() == string.Empty)
        {
            Debug.LogError("아이템의 ID 정보가 없습니다.");
        }
    }

	public InventoryItemData(string id, int count, string ex_data)
	{
		this.ItemId = id;
		this.ExData = ex_data;
		this.Count = count;

	}

	/// <summary>
	/// Resolves ItemId through ItemDatabase, yielding null with an error log when that database has
	/// no instance.
	/// </summary>
	public BaseItemData ToBaseItemData()
    {
        if(ItemDatabase.Instance == null)
        {
            Debug.LogError("ItemDatabase가 존재하지 않습니다.");
            return null;
        }

        return (ItemDatabase.Instance.GetObject(ItemId));
    }

    // pItem:1 등의 텍스트를 받아서 InventoryItemData 객체로 반환.
    public static InventoryItemData ParseItemAndAmountText(string dataString)
    {
        InventoryItemData data = null;

        string textData = dataString;
        string convertedItemId = string.Empty;
        int convertedAmount = 0;


        // For example, "pItem:3" splits into "pItem" and "3", giving id pItem and count 3. "a:b:c"
        // has three parts and "pItem:x" fails TryParse, so both return null.
        string[] textSplited = textData.Split(':');

        if (textSplited.Length != 2)
        {
            Debug.LogError("아이템 텍스트 구조 오류 = " + textData);
            return data;
        }

        if (!int.TryParse(textSplited[1], out convertedAmount))
        {
            Debug.LogError("아이템 갯수 텍스트 오류 = " + textData);
            return data;
        }

        convertedItemId = textSplited[0];

        data = new InventoryItemData(convertedItemId, convertedAmount);

        return data;
    }
}

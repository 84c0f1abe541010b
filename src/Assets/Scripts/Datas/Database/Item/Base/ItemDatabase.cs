/*
 * Turns each JSON row of the item table into a BaseItemData by mapping the upper-case column names
 * onto fields.
 */
using LitJson;
using UnityEngine;
using Boomlagoon.JSON;
using System;

public class ItemDatabase : GameDatabase<BaseItemData, ItemDatabase>
{
    /// <summary>
    /// The int casts truncate numeric columns, so a PRICE of 12.9 becomes 12. ItemType is set last
    /// so that its failure can be handled on its own.
    /// </summary>
    protected override BaseItemData MakeDataObject(JSONObject jsonObj)
    {
        BaseItemData obj = new BaseItemData(jsonObj.GetString("ITEM_ID"))
        {
            NameTextId = jsonObj.GetString("ITEM_NAME_TEXT_ID"),
            DescTextId = jsonObj.GetString("DESCRIPTION_TEXT_ID"),
            ItemImageName = jsonObj.GetString("ITEM_IMAGE_NAME"),
            PaymentAssetType = (AssetType)Enum.Parse(typeof(AssetType), jsonObj.GetString("PAYMENT_ASSET_TYPE")),
            Price = (int)(jsonObj.GetNumber("PRICE")),
            SkillId = (int)(jsonObj.GetNumber("SKILL_ID")),
            DropChance = (float)(jsonObj.GetNumber("DROP_CHANCE")),

        };

        // Enum.Parse throws when ITEM_TYPE names no ItemType member; the row then yields null
        // rather than an object with a default type.
        try
        {
            obj.ItemType = (ItemType)Enum.Parse(typeof(ItemType), jsonObj.GetString("ITEM_TYPE"));
        }
        catch
        {
            return null;
        }

        return obj;
    }

}

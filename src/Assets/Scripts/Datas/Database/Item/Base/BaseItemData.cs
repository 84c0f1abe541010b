/*
 * Holds one item definition row as loaded by the item database. It can make a field-by-field copy
 * of itself and can look up its display name through the translation manager, falling back to the
 * raw id.
 */
using LitJson;
using UnityEngine;
using Boomlagoon.JSON;

[System.Serializable]
public class BaseItemData : DatabaseObject, System.ICloneable
{
    public string NameTextId;
    public string DescTextId;
    public string ItemImageName;
    public ItemType ItemType;
    public AssetType PaymentAssetType;
    public int Price;
    public int SkillId;
    public float DropChance;
    public bool IsAutoUse;
	public string exData;


    public BaseItemData(string id)
    {
        DataID = id;
    }

    /// <summary>
    /// Builds a new instance carrying DataID and every field declared here. All of them are value
    /// types or strings, so the copy can be edited without touching the database entry.
    /// </summary>
    public object Clone()
    {
        return new BaseItemData(this.DataID)
        {
            NameTextId = this.NameTextId,
            DescTextId = this.DescTextId,
            ItemImageName = this.ItemImageName,
            ItemType = this.ItemType,
            PaymentAssetType = this.PaymentAssetType,
            Price = this.Price,
            SkillId = this.SkillId,
            DropChance = this.DropChance,
            IsAutoUse = this.IsAutoUse,
            exData = this.exData
        };
    }

    /// <summary>
    /// Returns the translated text for NameTextId. If ItemDatabase has no instance, or the
    /// translation call throws, it returns DataID instead of raising an exception; in the throwing
    /// case a warning is logged first.
    /// </summary>
    public string GetTranslatedItemName()
    {
        if (ItemDatabase.Instance != null)
        {
            try
            {
                return TranslateTextDataManager.Instance.GetNonParamText(NameTextId);
            }catch
            {
                Debug.LogWarning("번역된 아이템 명칭 가져오기 실패");
                return this.DataID;
            }
            

        }

        return this.DataID;

    }


}

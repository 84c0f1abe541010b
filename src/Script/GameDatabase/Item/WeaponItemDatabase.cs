/*
 * Weapon records read from JSON with level, attack, durability, type, repair cost, forge level and
 * a display flag. The name and description come, translated, from the ItemDatabase entry that
 * shares the same id.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class WeaponData : DatabaseObject
{
    public int      ItemLevel;
    public int      AttackPoint;
    public int      Durability;
    public WeaponType type;
    public int      RepairCost;
    public int      ForgeLevel;

    public bool IsDisplayable;

    public WeaponData(string id) { DataID = id; }

    /// <summary>
    /// Needs both an ItemDatabase entry with this DataID and a TranslateTextDataManager instance.
    /// </summary>
    public string GetName()
    {
        return TranslateTextDataManager.Instance.GetNonParamText(ToBaseItemData().NameTextId);
    }

    public string GetDescription()
    {
        return TranslateTextDataManager.Instance.GetNonParamText(ToBaseItemData().DescTextId);
    }

    public BaseItemData ToBaseItemData()
    {
        return ItemDatabase.Instance.GetObject(DataID);
    }

    /// <summary>
    /// The text key is the enum member name with a fixed prefix, so a member X looks up "UI_TXT_X".
    /// </summary>
    public string GetWeaponTypeText()
    {
        return TranslateTextDataManager.Instance.GetNonParamText
            ("UI_TXT_" + type.ToString());
    }
}

public class WeaponItemDatabase : GameDatabase<WeaponData, WeaponItemDatabase>
{
    protected override WeaponData MakeDataObject(JSONObject jsonObj)
    {
        // TYPE must match a WeaponType name exactly, or Enum.Parse throws and no record is built
        // for the row.
        WeaponData new_itemData = new WeaponData(jsonObj.GetString("ITEM_ID"))
        {
            ItemLevel = (int)jsonObj.GetNumber("ITEM_LEVEL"),
            AttackPoint = (int)jsonObj.GetNumber("ATK"),
            Durability = (int)jsonObj.GetNumber("DURABILITY"),
            type = (WeaponType)System.Enum.Parse(typeof(WeaponType), jsonObj.GetString("TYPE")),
            RepairCost = (int)jsonObj.GetNumber("REPAIR_COST"),
            ForgeLevel = (int)jsonObj.GetNumber("FORGE_LEVEL"),
            IsDisplayable = jsonObj.GetBoolean("IS_DISPLAYABLE"),
        };

        return new_itemData;
    }
}

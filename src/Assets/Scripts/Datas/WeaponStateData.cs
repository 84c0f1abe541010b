/*
 * Tracks the durability of one owned weapon, seeded from its WeaponData definition.
 */
using UnityEngine;

[System.Serializable]
public class WeaponStateData
{
    public string ItemId;
    public int MaxDurability;
    public int CurrentDurability;

    public WeaponStateData()
    {

    }

    /// <summary>
    /// If the weapon id is unknown, every field keeps its default: a null id and zero durability.
    /// </summary>
    public void Initialize(string item_id)
    {
        WeaponData data = WeaponItemDatabase.Instance.GetObject(item_id);

        if(data != null)
        {
            ItemId = item_id;
            MaxDurability = data.Durability;
            CurrentDurability = data.Durability;
        }
    }

    public WeaponData ToWeaponData()
    {
        return WeaponItemDatabase.Instance.GetObject(ItemId);
    }
}

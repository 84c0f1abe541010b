/*
 * Stores one WeaponStateData per weapon id, loaded from ES3 on Awake and saved after each change.
 * A record is created once per id when a weapon item is added. Durability is checked before it is
 * spent, and repair restores it in full. The repair price scales with the points lost.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponStateManager : Singleton<WeaponStateManager>
{
    public static string WeaponStateDataKey = "HXD2_WEAPONSTATE";

    private Dictionary<string, WeaponStateData> weaponStateDataList = new Dictionary<string, WeaponStateData>();

    void Awake()
    {
        Load();
    }


    void Save()
    {
        ES3.Save<Dictionary<string, WeaponStateData>>(WeaponStateDataKey, weaponStateDataList);
    }

    void Load()
    {
        if (ES3.KeyExists(WeaponStateDataKey))
        {
            weaponStateDataList = ES3.Load<Dictionary<string, WeaponStateData>>(WeaponStateDataKey);
        }
    }

    public WeaponStateData Find(string weapon_id)
    {
        if (weaponStateDataList.ContainsKey(weapon_id))
        {
            return weaponStateDataList[weapon_id];
        }

        return null;
    }

    /// <summary>
    /// A second call for an existing id does nothing, so picking up the same weapon again keeps its
    /// worn durability.
    /// </summary>
    public void CreateWeaponStateData(string weapon_id)
    {
        if(Find(weapon_id) == null)
        {
            WeaponStateData newData = new WeaponStateData();
            newData.Initialize(weapon_id);
            weaponStateDataList.Add(weapon_id, newData);
            Save();
        }
    }

    /// <summary>
    /// Allows spending down to exactly zero: with 5 left, a cost of 5 passes and a cost of 6 fails.
    /// An unknown id returns false.
    /// </summary>
    public bool CheckReduceDurability(string weapon_id, int cost)
    {
        WeaponStateData w_data = Find(weapon_id);

        if (w_data != null)
        {
            Debug.Log("Before Weapon ID = " + weapon_id + " Durability = " + Find(weapon_id).CurrentDurability);

            if (w_data.CurrentDurability - cost >= 0)
            {
                return true;
            }
            else
            {
                // 내구도가 부족함
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks first so durability never drops below zero. On failure nothing changes and nothing is
    /// saved.
    /// </summary>
    public void ReduceDurability(string weapon_id, int cost)
    {
        WeaponStateData w_data = Find(weapon_id);

        if (CheckReduceDurability(weapon_id, cost))
        {
            Debug.Log("Before Weapon ID = " + weapon_id + " Durability = " + Find(weapon_id).CurrentDurability);
            w_data.CurrentDurability -= cost;
            Save();
            Debug.Log("After Weapon ID = " + weapon_id + " Durability = " + Find(weapon_id).CurrentDurability);
        }
        else
        {
            Debug.Log("내구도가 부족하여 감소시키지 못함");
        }
    }

    /// <summary>
    /// Find returns null for ids with no record, so this method and the two below need
    /// CreateWeaponStateData to have run for the id first.
    /// </summary>
    public void Repair(string weapon_id)
    {
        WeaponStateData w_data = Find(weapon_id);

        w_data.CurrentDurability = w_data.MaxDurability;

        Save();
    }

    public int GetRepairCost(string weapon_id)
    {
        int repair_cost = 0;
        WeaponStateData w_data = Find(weapon_id);
        // Points missing times price per point: max 100, current 70 and RepairCost 3 give 30 * 3 =
        // 90.
        repair_cost = (w_data.MaxDurability - w_data.CurrentDurability) *  w_data.ToWeaponData().RepairCost;
        return repair_cost;
    }

    // 해당 무기 내구도가 1이라도 있으면 true
    public bool CheckDurability(string weapon_id)
    {
        if(Find(weapon_id).CurrentDurability > 0)
        {
            return true;
        }else
        {
            return false;
        }
    }

}

/*
 * Shows a grid of usable item slots for the in-game screen, filled from the ItemInventory
 * singleton. Start creates InventorySpaceCount empty pooled slots and then refreshes, and every
 * later enable refreshes again. A refresh empties all slots and writes each inventory entry whose
 * type passes itemTypeFilter into the first empty slot. When no slot is free, the grid grows by
 * one pooled slot. Using an item in a slot triggers another full refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// 인게임 창에서 사용하는 아이템 리스트를 보여주는 창.
/// 창 자체가 설정되어 있다는 가정하에 사용.
/// </summary>
public class UI_InGameItemInventory : MonoBehaviour
{
    public Transform MiscItemListParent;
    /// <summary>
    /// Set by InitializeInventorySpace; until then OnEnable and RefreshInvetoryUI do nothing.
    /// </summary>
    protected bool Initialized;

    [EnumToggleButtons]
    public ItemTypeFilter itemTypeFilter;

    public List<UI_UsableItem> InventoryItemList = new List<UI_UsableItem>();

    public int InventorySpaceCount = 30;

    protected virtual void OnEnable()
    {
        // On the first enable, OnEnable runs before Start, so the flag is still false here and
        // Start does the first fill.
        if (Initialized)
        {
            RefreshInvetoryUI();
        }
    }

    protected virtual void Start()
    {
        InitializeInventorySpace();
        RefreshInvetoryUI();
    }

    public void InitializeInventorySpace()
    {
        for (int i = 0; i < InventorySpaceCount; i++)
        {
            UI_UsableItem item = ObjectPool.current.GetObject("UsableInventoryItem").GetComponent<UI_UsableItem>();

            item.gameObject.SetActive(true);
            item.transform.SetParent(MiscItemListParent, false);
            item.transform.localScale = Vector3.one;
            item.SetEmpty();
            InventoryItemList.Add(item);
        }

        Initialized = true;
    }

    public void RefreshInvetoryUI()
    {
        if (!Initialized) return;

        // Slots are only emptied, never removed, so a grid that has grown keeps its larger size.
        ClearItemList();
        Dictionary<string, InventoryItemData> inventory = Singleton<ItemInventory>.Instance.GetInventory();

        // The filter is a bit mask with one bit per ItemType value: an item whose type value is 3
        // is shown only when bit 1 << 3 = 8 is set in itemTypeFilter.
        foreach (KeyValuePair<string, InventoryItemData> item_data in inventory)
        {
            //보이는 타입으로 설정한 타입만 보이게.
            if (((int)itemTypeFilter & 1 << (int)item_data.Value.ToBaseItemData().ItemType) > 0)
            {
                AddItemData(item_data.Key, item_data.Value.Count);
            }
        }
    }

    public void AddItemData(string item_id, int count)
    {
        UI_UsableItem item = GetEmptyItem();
        if (item == null)
        {
            // Expanding appends one empty slot, which the second search then returns.
            ExpandItemSpace();
            item = GetEmptyItem();
        }
        item.SetItemData(item_id, count, string.Empty, true);
        // Using a filled slot rebuilds the whole grid from the inventory.
        item.OnItemUse += OnItemUse;
    }

    void OnItemUse(UI_UsableItem item)
    {
        RefreshInvetoryUI();
    }

    UI_UsableItem GetEmptyItem()
    {
        for (int i = 0; i < InventoryItemList.Count; i++)
        {
            // Returns the first empty slot in list order, or null when every slot is filled.
            if (InventoryItemList[i].IsEmpty())
            {
                return InventoryItemList[i];
            }
        }
        return null;
    }

    public void ClearItemList()
    {
        foreach (UI_UsableItem item in InventoryItemList)
            item.SetEmpty();
    }

    void ExpandItemSpace(string item_id = "", int count = 0)
    {
        UI_UsableItem item = ObjectPool.current.GetObject("UsableInventoryItem").GetComponent<UI_UsableItem>();
        item.gameObject.SetActive(true);
        item.transform.SetParent(MiscItemListParent, false);
        item.transform.localScale = Vector3.one;

        if (item_id == string.Empty) item.SetEmpty();
        else
        {
            item.SetItemData(item_id, count, string.Empty, true);
        }

        InventoryItemList.Add(item);
    }
    
}

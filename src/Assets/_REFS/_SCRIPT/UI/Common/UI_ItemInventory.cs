/*
 * Inventory grid of UI_ItemInfoItem slots filled from the ItemInventory singleton, with each
 * slot's detail view shown under DialogParent. Start creates InventorySpaceCount empty pooled
 * slots and refreshes, and each later enable refreshes again. A refresh empties all slots and
 * places every inventory entry whose type passes itemTypeFilter into the first free slot. When no
 * slot is free, it appends a new pooled slot that already holds that entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class UI_ItemInventory : MonoBehaviour
{
    public Transform DialogParent;

    public Transform MiscItemListParent;
    /// <summary>
    /// Blocks refreshes until the initial slots exist.
    /// </summary>
    protected bool Initialized;

    [EnumToggleButtons]
    public ItemTypeFilter itemTypeFilter;

    public List<UI_ItemInfoItem> InventoryItemList = new List<UI_ItemInfoItem>();

    public int InventorySpaceCount = 30;

    protected virtual void OnEnable()
    {
        // The first enable comes before Start while this is still false, so Start does the first
        // fill.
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
            UI_ItemInfoItem item = ObjectPool.current.GetObject("ItemInfoItem").GetComponent<UI_ItemInfoItem>();

            item.gameObject.SetActive(true);
            item.transform.SetParent(MiscItemListParent, false);
            item.transform.localScale = Vector3.one;
            item.SetEmpty();
            item.DisplayParent = DialogParent.transform;
            InventoryItemList.Add(item);
        }

        Initialized = true;
    }

    public void RefreshInvetoryUI()
    {
        if (!Initialized) return;

        // Slots are emptied rather than removed, so a grid that has grown keeps its size.
        ClearItemList();
        Dictionary<string, InventoryItemData> inventory = Singleton<ItemInventory>.Instance.GetInventory();

        // Bit n of itemTypeFilter shows items whose ItemType value is n; for type value 2 the test
        // is filter & 4.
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
        UI_ItemInfoItem item = GetEmptyItem();
        if (item == null)
        {
            // The new slot is created already holding the item, so nothing is left to fill
            // afterwards.
            ExpandItemSpace(item_id, count);
            return;
        }
        item.SetItemData(item_id, count, string.Empty, true);
    }

    /// <summary>
    /// Returns the first empty slot in list order, or null when all are filled.
    /// </summary>
    UI_ItemInfoItem GetEmptyItem()
    {
        for (int i = 0; i < InventoryItemList.Count; i++)
        {
            if (InventoryItemList[i].IsEmpty())
            {
                return InventoryItemList[i];
            }
        }
        return null;
    }

    public void ClearItemList()
    {
        foreach (UI_ItemInfoItem item in InventoryItemList)
            item.SetEmpty();
    }

    void ExpandItemSpace(string item_id = "", int count = 0)
    {
        UI_ItemInfoItem item = ObjectPool.current.GetObject("ItemInfoItem").GetComponent<UI_ItemInfoItem>();
        item.gameObject.SetActive(true);
        item.transform.SetParent(MiscItemListParent, false);
        item.transform.localScale = Vector3.one;

        // An empty id gives a blank slot; any other id fills the slot with the given count.
        if (item_id == string.Empty) item.SetEmpty();
        else
        {
            item.SetItemData(item_id, count, string.Empty, true);
        }
        // Expanded slots get the same display parent as the initial ones.
        item.DisplayParent = DialogParent.transform;
        InventoryItemList.Add(item);
    }

}

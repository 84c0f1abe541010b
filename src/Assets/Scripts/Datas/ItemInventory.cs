/*
 * Keeps the player's item stacks in a dictionary keyed by item id, loaded from ES3 on Awake and
 * saved after each change. AddItem first routes the item by its ItemType before stacking the count
 * and notifying listeners. Asset items go into the asset totals instead of the inventory, weapons
 * get a durability record, and block items add monster pieces. ReduceItem and DeleteItem shrink or
 * remove stacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemInventory : Singleton<ItemInventory>
{

    public static string InventoryKey = "HXD2_INVENTORY";

    /// <summary>
    /// Keys are item ids. AddItem grows an existing entry instead of adding a new one, so an id has
    /// at most one stack.
    /// </summary>
    private Dictionary<string, InventoryItemData> inventory = new Dictionary<string, InventoryItemData>();

	public System.Action<InventoryItemData> OnItemAdded;

	void Awake()
	{
		Load();
	}

	protected override void Start()
	{
		base.Start();
	}

    /// <summary>
    /// Returns the live dictionary, not a copy. Edits made by callers change the inventory but are
    /// persisted only on the next Save.
    /// </summary>
    public Dictionary<string, InventoryItemData> GetInventory()
    {
        return inventory;
    }

    public void Save()
    {
        ES3.Save<Dictionary<string, InventoryItemData>>(InventoryKey, inventory);
        Debug.Log("인벤토리 데이터 저장 완료");
    }

    /// <summary>
    /// With no saved key, the dictionary is left as it is.
    /// </summary>
    public void Load()
    {
        if (ES3.KeyExists(InventoryKey) == true)
        {
            inventory = ES3.Load<Dictionary<string, InventoryItemData>>(InventoryKey);
            Debug.Log("인벤토리 데이터 로드 완료. " + inventory.Count + "개 데이터.");
        }
        else
        {
            Debug.Log("인벤토리 데이터가 없습니다.");
        }
    }

    public InventoryItemData FindItemData(string key)
    {
        if (inventory.ContainsKey(key))
        {
            return inventory[key];
        }
        else
        {
            return null;
        }
    }

    // 특정 아이템 가지고 있으며, 그 아이템 갯수가 amount 이상일 때 true 반환
    public bool IsItemEnough(string item_id, int amount)
    {
        InventoryItemData item = FindItemData(item_id);

        if(item == null)
        {
            return false;
        }
        else
        {
            if (item.Count >= amount)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Only ItemId and Count are passed on; the given stack's ExData is dropped.
    /// </summary>
    public void AddItem(InventoryItemData item)
    {
        AddItem(item.ItemId, item.Count);
    }


    public void AddItemRange(InventoryItemData[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            AddItem(items[i]);
        }
    }


    public void AddItem(string id, int count = 1)
    {
        InventoryItemData item = FindItemData(id);

        BaseItemData data = ItemDatabase.Instance.GetObject(id);

        // Asset items never reach the inventory dictionary. Their count is added to the matching
        // asset total, skipped when PaymentAssetType is MAX, and the method returns without firing
        // OnItemAdded or saving.
        if (data != null && data.ItemType == ItemType.ASSETS)
        {
            if (data.PaymentAssetType != AssetType.MAX)
            {
                DataController.Instance.assets.Add(data.PaymentAssetType, count);
            }

            return;
        }
        else if (data != null && data.ItemType == ItemType.WEAPON)
        {
            // Creates a durability record only the first time this weapon id is added; the item is
            // still stacked below.
            WeaponStateManager.Instance.CreateWeaponStateData(id);
        }else if(data != null && data.ItemType == ItemType.BLOCK)
        {
            if(data.DataID != Prefixes.MonsterBlockItemId)
            {
                // The monster id is whatever remains after removing "IT_M", so "IT_M105" gives
                // 105. int.Parse throws if the remainder is not a number.
                string replacedId = data.DataID.Replace("IT_M", string.Empty);
                Debug.Log("MonsterID = " + replacedId);
                BlockMonsterListDM.Instance.AddMonsterBlockPiece(int.Parse(replacedId), count);
            }
        }
        else if (data == null)
        {
            Debug.LogError("[아이템추가 실패] 아이템 정보가 없습니다.");
            return;
        }

        // An existing stack grows in place; otherwise a new entry is keyed by id.
        if (item != null)
        {
            item.Count += count;
        }
        else
        {
            item = new InventoryItemData();
            item.ItemId = id;
            item.Count = count;
            inventory.Add(id, item);
        }

        if(OnItemAdded != null)
        {
            // The listener receives the stored stack with its new total, not the count just added.
            OnItemAdded(FindItemData(item.ItemId));
        }

        Save();
    }

    // 특정 아이템 갯수 감소
    public void ReduceItem(string id, int reduce_count = 1)
    {
        InventoryItemData item = FindItemData(id);

        if (item != null)
        {
            // Counts never go negative: reducing 3 by 5 deletes the stack, while reducing 3 by 2
            // leaves 1.
            if (item.Count - reduce_count <= 0)
            {
                item.Count = 0;
                DeleteItem(id);
            }
            else
            {
                item.Count -= reduce_count;
            }
        }
        else
        {
            Debug.LogWarning("ItemID = " + id+ "는 인벤토리에 존재하지 않는 아이템입니다.");
        }

        // Saves even when the id was missing. When the stack was deleted, DeleteItem has already
        // saved once.
        Save();
    }

    // 해당 아이템 삭제
    public void DeleteItem(string id)
    {
        InventoryItemData item = FindItemData(id);

        if (item != null)
        {
            inventory.Remove(id);
        }
        else
        {
            Debug.LogWarning("ItemID = " + id + "는 인벤토리에 존재하지 않는 아이템입니다.");
        }

        Save();
    }
}

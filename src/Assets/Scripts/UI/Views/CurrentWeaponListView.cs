/*
 * Lists the weapons in the player's inventory, optionally narrowed to one WeaponType, with NONE
 * meaning all types. BuildList walks the inventory, keeps WEAPON items that pass the filter and
 * adds each one through AddItem(string), the only AddItem overload with a body. Both filter
 * setters rebuild the list at once.
 */
using UnityEngine;

public class CurrentWeaponListView : BaseListView<WeaponStateListItem>
{
    public WeaponType CurrentWeaponFilter = WeaponType.NONE;
    public string currentCharacterId;

    public bool UseFixableFilter;
    public WeaponItemClickEventTypes ItemClickEventType;

    public override void AddItem(WeaponStateListItem item)
    {
    }

    public override void AddItem(WeaponStateListItem item, int count)
    {
    }

    public override void AddItem(string item_id)
    {
        WeaponStateListItem newItem = MakeItem(item_id);
        // With this on, weapons at full durability stay in ItemList but are hidden, so only
        // damaged ones show; for example, 40 / 40 is hidden and 25 / 40 is shown. Hidden rows do
        // not count toward the empty-list text.
        if (UseFixableFilter)
        {
            if (newItem.GetWepaonState().CurrentDurability == newItem.GetWepaonState().MaxDurability)
            {
                Debug.Log($"{ newItem.GetWeaponData().GetName()} = { newItem.GetWepaonState().CurrentDurability} / { newItem.GetWepaonState().MaxDurability}");
                newItem.gameObject.SetActive(false);
            }
        }

        newItem.OnClick += OnItemClick;
        ItemList.Add(newItem);
    }

    public override void AddItem(string item_id, int count)
    {
    }

    public override void Clear()
    {
        base.Clear();
    }

    public void ClearFilter()
    {
        CurrentWeaponFilter = WeaponType.NONE;
        Refresh();
    }

    public override void BuildList()
    {
        foreach (var p in ItemInventory.Instance.GetInventory())
        {
            if (p.Value.ToBaseItemData().ItemType == ItemType.WEAPON)
            {
                if (CurrentWeaponFilter != WeaponType.NONE)
                {
                    // The type comes from the weapon database entry for the inventory item's
                    // ItemId.
                    if (GameDatabase<WeaponData, WeaponItemDatabase>.Instance.GetObject(p.Value.ItemId).type == CurrentWeaponFilter)
                    {
                        AddItem(p.Key);
                    }
                }
                else
                {
                    AddItem(p.Key);
                }
            }
        }
        SetCharacterEquipment();
    }

    public void SetCharacterEquipment()
    {
    }

    public void SetFilterByWeaponType(WeaponType type)
    {
        CurrentWeaponFilter = type;
        Refresh();
    }

    void OnItemClick(WeaponStateListItem item)
    {
    }
}

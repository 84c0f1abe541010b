/*
 * Lists inventory items whose type passes a filter as selectable entries. BuildList walks
 * ItemInventory, skips items whose type is not in TypeFilterList and adds each remaining id with
 * its count through AddItem(string, int). That method builds the entry with MakeItem and wires its
 * click to OnItemClick. With an empty filter list nothing passes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_SelectableItemList : BaseListView<SelectableListItem>
{
    public System.Action<string, bool> OnItemClick;
    public List<ItemType> TypeFilterList = new List<ItemType>();

    protected override void Start()
    {
        base.Start();
    }

    public override void AddItem(SelectableListItem item)
    {
    }

    public override void AddItem(SelectableListItem item, int count)
    {
    }

    public override void AddItem(string item_id)
    {
    }

    public override void AddItem(string item_id, int count)
    {
        SelectableListItem item = MakeItem(item_id, count);
        // This combines OnItemClick's value at this moment, so a handler assigned to the list
        // later does not reach items already built.
        item.OnItemClick += OnItemClick;
        ItemList.Add(item);
    }

    public override void BuildList()
    {
        foreach (var kv in Singleton<ItemInventory>.Instance.GetInventory())
        {
            if (!CheckFilter(kv.Value.ToBaseItemData().ItemType))
                continue;

            AddItem(kv.Key, kv.Value.Count);
        }
    }

    public bool CheckFilter(ItemType type)
    {
        for (int i = 0; i < TypeFilterList.Count; i++)
        {
            if (TypeFilterList[i] == type)
                return true;
        }

        return false;
    }

    public void ClearFilter()
    {
        TypeFilterList.Clear();
    }

    public void AddFilter(ItemType type)
    {
        // Duplicates are ignored, so each type appears at most once.
        if (TypeFilterList.Contains(type))
            return;

        TypeFilterList.Add(type);
    }

    public void RemoveFilter(ItemType type)
    {
        TypeFilterList.Remove(type);
    }
}

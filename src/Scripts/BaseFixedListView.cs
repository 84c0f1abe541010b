/*
 * Collects the T1 component of each child of Content once in Start. It then refreshes every item's
 * UI each time the object is re-enabled, and Initialized skips the first OnEnable, which Unity
 * calls before Start. FindListItem returns null when no item id matches.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public abstract class BaseFixedListView<T1> : MonoBehaviour where T1 : ListItemObject
{
    public Transform Content;
    protected List<T1> ItemList = new List<T1>();
    protected bool Initialized = false;

    protected virtual void Start () 
    {
        for (int i = 0; i < Content.childCount; i++)
        {
            ItemList.Add(Content.GetChild(i).GetComponent<T1>());
        }

        Initialized = true;
	}

    protected virtual void OnEnable()
    {
        if (Initialized == true)
        {
            Refresh();
        }
    }

    public void Refresh()
    {
        foreach (T1 item in ItemList)
        {
            item.UpdateUI();
        }
    }

    public T1 FindListItem(string item_id)
    {
        return ItemList.Find(x => x.ItemId == item_id);
    }

}

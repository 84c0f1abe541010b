/*
 * Singleton item picker built on UI_SelectableItemList. Callers chain Initialize to drop earlier
 * filters, AddItemFilter for each allowed ItemType, AddItemSelectedCallback and Show. A click in
 * the list reaches the callback with only the item id; the selected flag is dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using System;

[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_ItemSelector : Singleton<UI_ItemSelector>
{
    UI_CanvasCameraPair pair;
    public UI_SelectableItemList ItemList;

    public Action<string> OnItemSelectedCallback;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        // Set once here, so every click in the list goes through OnItemSelect.
        ItemList.OnItemClick = OnItemSelect;
    }

    public UI_ItemSelector Initialize()
    {
        ItemList.ClearFilter();
        return this;
    }

    public UI_ItemSelector AddItemFilter(ItemType filter)
    {
        // Filters add up until Initialize clears them, and each addition refreshes the list.
        ItemList.AddFilter(filter);
        ItemList.Refresh();

        return this;
    }

    public UI_ItemSelector Show()
    {
        Singleton<UIController>.Instance.AddUI(pair);
        ItemList.Refresh();

        return this;
    }

    void OnItemSelect(string item_id, bool selected)
    {
        if (OnItemSelectedCallback != null)
            OnItemSelectedCallback(item_id);

    }

    public UI_ItemSelector AddItemSelectedCallback(Action<string> OnSelected)
    {
        // Replaces the previous callback rather than adding another.
        OnItemSelectedCallback = OnSelected;
        return this;
    }

    public void Close()
    {
        Singleton<UIController>.Instance.CloseUI();
    }

    public void UpdateUI()
    {
        ItemList.Refresh();
    }
}

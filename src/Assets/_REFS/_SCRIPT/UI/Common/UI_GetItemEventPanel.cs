/*
 * Builds and shows a popup listing items the player has just received. Callers fill the list with
 * SetItemData or AddItemData, which return the panel so calls can be chained. They then call Show
 * to register the panel with UIController and play its open animation. Each entry is a pooled
 * UI_ItemInfoItem under ListParent, tracked in itemList until ClearItemList hands it back to
 * ObjectPool.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using System;

public class UI_GetItemEventPanel : Singleton<UI_GetItemEventPanel>
{
    public UI_CanvasCameraPair pair;
    public Image DimPanel;
    public Image DialogPanel;

    public Transform ListParent;
    public List<UI_ItemInfoItem> itemList = new List<UI_ItemInfoItem>();

    System.Action OnCloseCallback;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
    }

    /// <summary>
    /// Replaces the current list: earlier entries go back to the pool first, then one entry is
    /// added per array element, in array order.
    /// </summary>
    public UI_GetItemEventPanel SetItemData(InventoryItemData[] items)
    {
        ClearItemList();

        for (int i = 0; i < items.Length; i++)
        {
            AddItemData(items[i].ItemId, items[i].Count);
        }

        return this;
    }
    public UI_GetItemEventPanel SetItemData(InventoryItemData item)
    {
        ClearItemList();
        AddItemData(item.ItemId, item.Count);
        return this;
    }

    public void ClearItemList()
    {
        foreach (UI_ItemInfoItem infoitem in itemList)
        {
            ObjectPool.current.PoolObject(infoitem.gameObject);
        }
        itemList.Clear();
    }

    public UI_GetItemEventPanel AddItemData(InventoryItemData item)
    {
        return AddItemData(item.ItemId, item.Count);
    }

    public UI_GetItemEventPanel AddItemData(string item_id,int count)
    {
        // Only a count of exactly zero is logged and skipped, and the panel is still returned so a
        // call chain can continue.
        if (count == 0)
        {
            Debug.LogError("추가하려는 아이템 개수가 0입니다. 0보다 큰 값이 필요합니다.");
            return this;
        }
        UI_ItemInfoItem item = ObjectPool.current.GetObject("ItemInfoItem").GetComponent<UI_ItemInfoItem>();

        item.gameObject.SetActive(true);
        item.transform.SetParent(ListParent, false);
        item.transform.localScale = Vector3.one;
        item.SetItemData(item_id, count, string.Empty, true);
        // Each entry shows its detail view inside the dialog panel.
        item.DisplayParent = DialogPanel.transform;
        itemList.Add(item);

        return this;
    }

    public void Show(System.Action closeCallback = null)
    {
        Singleton<UIController>.Instance.AddUI(GetComponent<UI_CanvasCameraPair>());

        // Zero-duration tweens snap the dim alpha and the dialog scale to 0, so every Show starts
        // from the same state.
        DimPanel.DOFade(0f, 0f);
        DialogPanel.transform.DOScale(0f, 0f);

        DimPanel.DOFade(0.75f, 0.2f);
        // The 0.3 s delay starts the pop-in after the 0.2 s dim fade has ended, so the dialog
        // grows between 0.3 s and 0.4 s.
        DialogPanel.transform.DOScale(1f, 0.1f).SetDelay(0.3f);

        // A null argument leaves any close callback set earlier on the pair in place.
        if (closeCallback != null)
            pair.OnCloseEvent = closeCallback;
    }
}

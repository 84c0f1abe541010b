/*
 * Sells one item from a stock that persists between sessions. Each row keeps an SD_StockData
 * record (item, remaining stock, payment asset and price), saved with ES3 under "DragonsLair_"
 * plus the row's ItemId. SetData either restores that record or seeds it from the item's base
 * data, and UpdateUI draws it. A purchase hands a priced copy of the item to the payment dialog.
 * The dialog's success callback lowers the stock by the units actually paid for, then saves and
 * redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Serializable so ES3 can store and load the whole record; itemData must be set before UpdateUI,
/// which reads it.
/// </summary>
[System.Serializable]
public class SD_StockData
{
    public InventoryItemData itemData;
    public int StockCount; // 재고
    public AssetType paymentType; // 지불형태
    public int Price; // 가격
}
public class UI_DragonsLairProductItem : ListItemObject
{
    [Header("UI Elements")]
    public Image ItemImage;
    public TextMeshProUGUI StockCountText;
    public TextMeshProUGUI ItemNameText;
    public AssetTypeImage CostTypeImage;
    public TextMeshProUGUI CostText;
    public Button PurchaseButton;
    public TextMeshProUGUI PurchaseButtonText;

    [Header("판매정보")]
    public SD_StockData StockData;
    public string PurchaseTextID = "UI_TEXT_PURCHASE";
    public string NoStockTextID = "UI_TEXT_NO_STOCK";

    public void SaveStockData()
    {
        ES3.Save("DragonsLair_" + ItemId, StockData);
    }

    /// <summary>
    /// With no saved key, the current StockData is kept as it is and still drawn.
    /// </summary>
    public void LoadStockData()
    {
        if (ES3.KeyExists("DragonsLair_" + ItemId))
            StockData = ES3.Load<SD_StockData>("DragonsLair_" + ItemId);
        UpdateUI();
    }

    public void ChangeStockData(InventoryItemData itemData)
    {
        BaseItemData item = itemData.ToBaseItemData();
        StockData = new SD_StockData { itemData = itemData, StockCount = itemData.Count, paymentType = item.PaymentAssetType, Price = item.Price };
        SaveStockData();
        UpdateUI();
    }

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    /// <summary>
    /// The count only seeds a new record: once a key exists for the id, the saved StockCount wins
    /// and count is only copied into Count.
    /// </summary>
    public override void SetData(string id, int count)
    {
        ItemId = id;
        Count = count;
        if (ES3.KeyExists("DragonsLair_" + id))
            LoadStockData();
        else
            ChangeStockData(new InventoryItemData(id, count));
    }

    public override void UpdateUI()
    {
        BaseItemData item = StockData.itemData.ToBaseItemData();
        ItemImage.sprite = Singleton<SpriteData>.Instance.GetData(item.ItemImageName);
        ItemNameText.text = item.GetTranslatedItemName();
        StockCountText.text = StockData.StockCount.ToString();
        CostTypeImage.ChangeType(StockData.paymentType);
        CostText.text = StockData.Price.ToString();
        PurchaseButton.interactable = StockData.StockCount > 0;
        PurchaseButtonText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(StockData.StockCount > 0 ? PurchaseTextID : NoStockTextID);
    }

    public void OnPurchaseButtonClick()
    {
        if (StockData.StockCount <= 0)
            return;

        // 판매정보의 지불형태와 가격으로 구매
        BaseItemData item = (BaseItemData)StockData.itemData.ToBaseItemData().Clone();
        item.ItemImageName = StockData.itemData.ToBaseItemData().ItemImageName;
        item.PaymentAssetType = StockData.paymentType;
        item.Price = StockData.Price;
        // Read before the dialog opens, so the success callback can measure how much of this asset
        // the payment used.
        int assetBefore = Singleton<DataController>.Instance.assets[StockData.paymentType];

        UI_ItemPaymentInfoDialog.Instance.SetStockCount(StockData.StockCount).SetItemData(item).OnPaymentSuccess(() =>
        {
            // 지불한 금액만큼 재고 감소
            StockData.StockCount -= (assetBefore - Singleton<DataController>.Instance.assets[StockData.paymentType]) / StockData.Price;
            SaveStockData();
            UpdateUI();
        }).Show();
    }
}

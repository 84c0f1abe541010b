using UnityEngine;
using UnityEngine.UI;
using TMPro;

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
    }

    public void LoadStockData()
    {
    }

    public void ChangeStockData(InventoryItemData itemData)
    {
    }

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    public override void SetData(string id, int count)
    {
    }

    public override void UpdateUI()
    {
    }

    public void OnPurchaseButtonClick()
    {
        
    }
}

/*
 * Purchase dialog for a single item. It shows the item's name, description, image, payment asset
 * and optional stock, and lets the player choose a quantity. On purchase it pays with
 * DataController assets and adds the items to ItemInventory. Callers chain SetStockCount,
 * SetItemData and OnPaymentSuccess, then call Show. SetItemData resets the quantity to 1 and
 * redraws through UpdateUI, which reads StockCount, so the stock must be set before it for the
 * stock panel to appear. Closing through the UI_CanvasCameraPair resets the stock to unlimited. A
 * successful purchase closes this dialog, opens UI_GetItemEventPanel with the bought items and
 * runs the success callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

public class UI_ItemPaymentInfoDialog : Singleton<UI_ItemPaymentInfoDialog>
{
    private UI_CanvasCameraPair pair;
    public Image DimPanel;
    public Image DialogPanel;

    public Image ItemImage;
    public Image PriceAssetTypeImage;
    public GameObject StockCountPanel;
    public GameObject AmountControlPanel;
    public GameObject WeaponDataPanel;

    public TextMeshProUGUI ItemNameText;
    public TextMeshProUGUI ItemDescriptionText;
    public TextMeshProUGUI StockCountText;
    public TextMeshProUGUI UnitAmountText;
    public TextMeshProUGUI TotalPrice;

    private BaseItemData ItemData;
    private int currentPrice;
    private int currentUnitAmount = 1;
    /// <summary>
    /// -1 means no stock limit; any value of 0 or more caps the quantity.
    /// </summary>
    private int StockCount = -1;
    /// <summary>
    /// Quantity cap used only when there is no stock limit.
    /// </summary>
    private const int MaxUnitAmount = 20;
    private System.Action OnPaymentSuccessCallback = null;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        pair.OnCloseEvent += OnCloseDialog;
    }

    void OnCloseDialog()
    {
        // Keeps one item's stock limit from carrying over to the next item shown.
        StockCount = -1;
    }

    public UI_ItemPaymentInfoDialog SetItemData(BaseItemData _itemData)
    {
        ItemData = _itemData;
        currentUnitAmount = 1;
        // Price of one unit; the total is recomputed as quantity times this price whenever the
        // quantity changes.
        currentPrice = _itemData.Price;
        UpdateUI();

        return this;
    }

    public UI_ItemPaymentInfoDialog OnPaymentSuccess(System.Action callback)
    {
        OnPaymentSuccessCallback = callback;
        return this;
    }

    public UI_ItemPaymentInfoDialog SetStockCount(int stockCount)
    {
        StockCount = stockCount;
        return this;
    }

    public UI_ItemPaymentInfoDialog SetItemData(WeaponData _itemData,System.Action _OnPaymentSuccess)
    {
        SetItemData(_itemData.ToBaseItemData());
        // Replaces any callback set earlier through OnPaymentSuccess.
        OnPaymentSuccessCallback = _OnPaymentSuccess;
        return this;
    }

    public void Show()
    {
        Singleton<UIController>.Instance.AddUI(GetComponent<UI_CanvasCameraPair>());

        // The dim is snapped to alpha 0 and fades to 0.8 over 0.2 s; the dialog starts scaling as
        // the fade ends and reaches full size at 0.3 s.
        DimPanel.DOFade(0f, 0f);
        DialogPanel.transform.DOScale(0f, 0f);

        DimPanel.DOFade(0.8f, 0.2f);
        DialogPanel.transform.DOScale(1f, 0.1f).SetDelay(0.2f);
    }

    public void IncreaseAmountToMax()
    {
        // Calls IncreaseAmount until it reports no change, with at most 21 minus the current
        // amount calls. Starting at 1 with no stock, 19 calls raise the quantity to 20 and the
        // 20th returns false.
        for (int i = currentUnitAmount; i <= MaxUnitAmount; i++)
        {
            if (!IncreaseAmount())
                break;
        }
    }

    public bool IncreaseAmount()
    {
        bool increased = false;
        // With a stock of 3, the quantity goes 1, 2, 3; a further call keeps 3 and returns false.
        if (StockCount >= 0)
        {
            if (currentUnitAmount < StockCount)
            {
                currentUnitAmount++;
                currentPrice = currentUnitAmount * ItemData.Price;
                increased = true;
            }
            else
            {
                // At or above the stock, the quantity is set to the stock itself, so a stock of 0
                // turns both quantity and total into 0.
                currentUnitAmount = StockCount;
                currentPrice = currentUnitAmount * ItemData.Price;
            }
        }
        else
        {
            if (currentUnitAmount < MaxUnitAmount)
            {
                currentUnitAmount++;
                currentPrice = currentUnitAmount * ItemData.Price;
                increased = true;
            }
        }

        UnitAmountText.text = currentUnitAmount.ToString();
        TotalPrice.text = currentPrice.ToString();

        return increased;
    }
    public void DecreaseAmount()
    {
        // The quantity never drops below 1; at 1 the labels are redrawn unchanged.
        if (currentUnitAmount > 1)
        {
            currentUnitAmount--;
            currentPrice = currentUnitAmount * ItemData.Price;
        }

        UnitAmountText.text = currentUnitAmount.ToString();
        TotalPrice.text = currentPrice.ToString();
    }
    public void OnPurchaseButtonClick()
    {
        // The cost is the current total, e.g. 3 units at 50 each need 150 of the item's payment
        // asset.
        if (Singleton<DataController>.Instance.assets.IsEnough(ItemData.PaymentAssetType, currentPrice))
        {
            // Payment, the inventory addition and the reward popup happen only after the asset
            // check passes; otherwise a warning is logged and the dialog stays open.
            Singleton<DataController>.Instance.assets.Consume(ItemData.PaymentAssetType, currentPrice);
            Singleton<ItemInventory>.Instance.AddItem(ItemData.DataID, currentUnitAmount);
            
            Singleton<UI_GetItemEventPanel>.Instance.SetItemData(new InventoryItemData(ItemData.DataID,currentUnitAmount));
            // This dialog is closed before Show registers the reward panel with UIController.
            Singleton<UIController>.Instance.CloseUI();
            Singleton<UI_GetItemEventPanel>.Instance.Show();
            if (OnPaymentSuccessCallback != null)
                OnPaymentSuccessCallback();
                
        }
        else
        {
            Debug.LogWarning("자원이 부족합니다.");
        }
    }

    public void UpdateUI()
    {
        ItemNameText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(ItemData.NameTextId);
        ItemDescriptionText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(ItemData.DescTextId);
        UnitAmountText.text = currentUnitAmount.ToString();
        TotalPrice.text = currentPrice.ToString();
        ItemImage.sprite = Singleton<SpriteData>.Instance.GetData(ItemData.ItemImageName);
        PriceAssetTypeImage.sprite = Singleton<SpriteData>.Instance.GetAssetSpriteByType(ItemData.PaymentAssetType);

        // A negative stock hides the stock panel.
        if (StockCount < 0) StockCountPanel.gameObject.SetActive(false);
        else
        {
            StockCountPanel.gameObject.SetActive(true);
            StockCountText.text = StockCount.ToString();
        }

        //아이템의 타입에 따라 수량패널을 둘 중 하나만 사용하도록 UI 구성이 나뉨.
        switch(ItemData.ItemType)
        {
            // Every listed type except WEAPON shows the quantity controls; a type not listed here
            // leaves both panels as they were.
            case ItemType.FOODS:
            case ItemType.MISC:
                {
                    AmountControlPanel.SetActive(true);
                    WeaponDataPanel.SetActive(false);
                }
                break;

            case ItemType.SCROLLS:
                {
                    AmountControlPanel.SetActive(true);
                    WeaponDataPanel.SetActive(false);
                }
                break;

            case ItemType.TREASURE_BOX:
                {
                    AmountControlPanel.SetActive(true);
                    WeaponDataPanel.SetActive(false);
                }
                break;

            case ItemType.ASSETS:
                {
                    AmountControlPanel.SetActive(true);
                    WeaponDataPanel.SetActive(false);
                }
                break;

            case ItemType.WEAPON:
                {
                    AmountControlPanel.SetActive(false);
                    WeaponDataPanel.SetActive(true);
                }
                break;
        }
    }
}

/*
 * Shows one cooking recipe with its food, ingredient and kitchen-tool requirements, and starts
 * cooking on request. SetData fetches the RecipeData and UpdateUI draws it. The title and icons
 * are filled only once, while the owned/required counts, the button look and the lock panel are
 * refreshed on every UpdateUI. The cooking button checks both requirements before spending
 * anything, then takes the tools and ingredients and hands off to the cafeteria manager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_RecipeListItem : ListItemObject
{
    [Header("UI Components")]
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI RequireKitchenToolCountText;
    public TextMeshProUGUI RequireIngrediantAmountText;

    public UI_ItemInfoItem FoodItemInfo;
    public UI_ItemInfoItem KitchenToolInfo;
    public UI_ItemInfoItem IngrediantInfo;

    public GameObject LockPanel;
    
    public Button CookingStartButton;

    [Header("Data")]
    public RecipeData ItemData;

    bool UI_Inited = false;

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    public override void SetData(string id, int count)
    {
        ItemData = GameDatabase<RecipeData, RecipeDatabase>.Instance.GetObject(id);
        UpdateUI();
    }

    public override void UpdateUI()
    {
        // UI_Inited is set once and not cleared in this class, so a later SetData with another
        // recipe keeps the first title and icons. A food id missing from the item database returns
        // before the counts are drawn, and the next call tries again.
        if (!UI_Inited)
        {
            BaseItemData foodBaseItemData = GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(ItemData.ItemId);
            if (foodBaseItemData == null)
            {
                Debug.LogError("아이템 데이터베이스에 없는 ItemID입니다.");
                return;
            }

            TitleText.text = GameDatabase<TextData,TranslateTextDataManager>.Instance.GetNonParamText(foodBaseItemData.NameTextId);

            FoodItemInfo.SetItemData(ItemData.ItemId, 0);
            IngrediantInfo.SetItemData(ItemData.IngrediantId, 0);

            UI_Inited = true;
        }

        // Shown as owned / required; for example, 3 tools against 5 needed reads 3 / 5.
        RequireKitchenToolCountText.text = DataController.Instance.assets[AssetType.KITCHEN_TOOL] + " / " + ItemData.RequiredKitchenToolsAmount;

        var item = ItemInventory.Instance.FindItemData(ItemData.IngrediantId);
        if (item != null)
            RequireIngrediantAmountText.text = item.Count + " / " + ItemData.RequiredIngrediantAmount;
        else
            RequireIngrediantAmountText.text = "0 / " + ItemData.RequiredIngrediantAmount;

        // The button is only recolored and relabeled, not disabled; OnStartCookingButtonClick
        // repeats these checks.
        if (!DataController.Instance.assets.IsEnough(AssetType.KITCHEN_TOOL, ItemData.RequiredKitchenToolsAmount)
            || item == null || item.Count< ItemData.RequiredIngrediantAmount)
        {
            CookingStartButton.image.color = Color.gray;
            CookingStartButton.GetComponentInChildren<TextMeshProUGUI>().text = "재료 부족";
        }
        else
        {
            CookingStartButton.image.color = Color.white;
            CookingStartButton.GetComponentInChildren<TextMeshProUGUI>().text = "만들기";
        }


        LockPanel.SetActive(!ItemData.IsAvailable());
    }

    /// <summary>
    /// All three info items open their mini popups under this parent.
    /// </summary>
    public void SetPopupParent(Transform parent)
    {
        FoodItemInfo.DisplayParent = parent;
        KitchenToolInfo.DisplayParent = parent;
        IngrediantInfo.DisplayParent = parent;
    }

    public void OnStartCookingButtonClick()
    {
        // 식기 구비량 체크
        if (!DataController.Instance.assets.IsEnough(AssetType.KITCHEN_TOOL, ItemData.RequiredKitchenToolsAmount))
        {
            ToastPopupManager.Instance.NotEnoughToasts(AssetType.KITCHEN_TOOL);
            return;
        }

        // 재료 체크
        var item = ItemInventory.Instance.FindItemData(ItemData.IngrediantId);
        if (item == null || item.Count < ItemData.RequiredIngrediantAmount)
        {
            ToastPopupManager.Instance.Show(IngrediantInfo.GetTitleText() +"가 부족합니다.");
            return;
        }

        // Both checks have passed before this point, so nothing is spent when either one fails.
        DataController.Instance.assets.Consume(AssetType.KITCHEN_TOOL, ItemData.RequiredKitchenToolsAmount);
        ItemInventory.Instance.ReduceItem(item.ItemId, ItemData.RequiredIngrediantAmount);
        UI_CafeteriaManager.Instance.StartCooking(IngrediantInfo.ItemImage.sprite, ItemId);
    }
}

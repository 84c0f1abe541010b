using UnityEngine;

/// <summary>
/// Refreshes one UI item's count after a purchase and opens the payment dialog for ItemId.
/// </summary>
public class PurchasableItem : MonoBehaviour {
    /// <summary>
    /// 구매할 아이템 ID
    /// </summary>
    public string ItemId;
    
    /// <summary>
    /// 구매 후 UIItemInfoItem 의 갯수 텍스트 갱신
    /// </summary>
    public UI_ItemInfoItem UpdateTargetUIItem;

    /// <summary>
    /// 구매 성공 시 
    /// </summary>
    private void OnSuccess() {
        // The count is refreshed only when a target is assigned.
        if (UpdateTargetUIItem != null) {
            var item = Singleton<ItemInventory>.Instance.FindItemData(ItemId);
            if (item == null) {
                // An item missing from the inventory is shown with a count of 0, not left at its
                // old value.
                UpdateTargetUIItem.SetItemData(ItemId, 0, string.Empty, true);
            } else {
                UpdateTargetUIItem.SetItemData(item);
            }
        } 
    }
    
    /// <summary>
    /// 구매하기
    /// </summary>
    public void ShowPurchaseDialog() {
        var item = ItemDatabase.Instance.GetObject(ItemId);
        if (item != null) {
            // OnSuccess runs only when the dialog reports a successful payment.
            UI_ItemPaymentInfoDialog.Instance.SetItemData(item)
                .OnPaymentSuccess(OnSuccess)
                .Show();
        } else {
            // Without a database entry no dialog opens; the miss is only logged.
            Debug.Log("아이템 정보가 없습니다.");
        }
    }
}

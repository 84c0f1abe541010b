/*
 * Disables its button on click and reports a click event named after rewardAdType. OnADResult
 * re-enables the button. A Finished ad adds every configured asset reward and lists it in the item
 * panel; a skipped or failed ad shows a dialog instead.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AssetRewardItem
{
    /// <summary>
    /// One asset type and the amount granted after a finished ad.
    /// </summary>
    public AssetType RewardAssetType;
    public int RewardAmount;
}

[RequireComponent(typeof(Button))]
public class RewardAdButton : MonoBehaviour
{
    Button thisButton;

    public RewardAdType rewardAdType;
    public AssetRewardItem[] AssetRewardItems;

    private void Awake()
    {
        thisButton = GetComponent<Button>();
        thisButton.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        AnalyticsManager.Instance.ReportAppEvent("Product_" + rewardAdType.ToString() + "_Click");
        thisButton.interactable = false;
    }

    public void OnADResult(ShowResult result)
    {
        thisButton.interactable = true;

        if (result == ShowResult.Finished)
        {
            UI_GetItemEventPanel.Instance.ClearItemList();
            for(int i = 0; i < AssetRewardItems.Length; i++)
            {
                DataController.Instance.assets.Add(AssetRewardItems[i].RewardAssetType, AssetRewardItems[i].RewardAmount);
                // The asset type's integer value indexes Prefixes.AssetItemIds, so that array must
                // follow the enum order.
                UI_GetItemEventPanel.Instance.AddItemData(Prefixes.AssetItemIds[(int)AssetRewardItems[i].RewardAssetType], AssetRewardItems[i].RewardAmount);
            }
            
            UI_GetItemEventPanel.Instance.Show();
        }
        else if (result == ShowResult.Skipped)
        {
            // No reward is given for a skipped ad.
            UI_ModalDialog.Instance.SetupDialog("광고 보상", "광고를 스킵하여 보상이 지급되지 않습니다.", UI_ModalDialog.ModalDialogType.CLOSE_ONLY).ShowDialog();
        }
        else
        {
            UI_ModalDialog.Instance.SetupDialog("광고 보상", "광고 시청 요청 중 오류가 발생하였습니다..", UI_ModalDialog.ModalDialogType.CLOSE_ONLY).ShowDialog();
        }

        
    }
}

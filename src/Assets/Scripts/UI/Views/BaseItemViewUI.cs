/*
 * Shows an item icon for a character's equipment slot. When clicked, it loads that owner's
 * equipment dialog and pushes a canvas/camera pair onto the UIController; when that pair closes,
 * the OnCanCamClosed callback runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class BaseItemViewUI : MonoBehaviour, IPointerClickHandler
{
	public string ItemId;
	public string OwnerCharacterId; // 캐릭터 인벤토리에서만 사용.
	public Image ItemImage;
	BaseItemData itemData;

	public UI_CanvasCameraPair ShowingCanCamPairOnClick;
	public bool ClickEnabled = true;

	public System.Action OnCanCamClosed; // UIController로 넣지 않은 경우를 대비한 콜백

	void Start()
	{
		if (ShowingCanCamPairOnClick != null)
			ShowingCanCamPairOnClick.OnCloseEvent += OnUIPairClosed;
	}

	void OnUIPairClosed()
	{
		if (OnCanCamClosed != null)
			OnCanCamClosed();
	}

	/// <summary>
	/// Does not redraw, so call UpdateUI afterwards. An empty id leaves no item, and UpdateUI then
	/// clears the sprite.
	/// </summary>
	public void SetData(string item_id, string owner)
	{
		ItemId = item_id;
		OwnerCharacterId = owner;
		if (item_id != string.Empty)
			itemData = GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(ItemId);
		else
			itemData = null;
	}

	public void UpdateUI()
	{
		if (itemData == null)
			ItemImage.sprite = null;
		else
			ItemImage.sprite = SpriteData.Instance.GetData(itemData.ItemImageName);
	}

	public void Clear()
	{
		ItemId = string.Empty;
		OwnerCharacterId = string.Empty;
		itemData = null;
		// Unlike an empty SetData, this shows the no-image sprite instead of no sprite at all.
		ItemImage.sprite = SpriteData.Instance.GetNoImage();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(ClickEnabled)
		{
			// ----- 캐릭터 장비창 보여줌 
			UI_EquipmentDialog.Instance.SetData(OwnerCharacterId);

			if (ShowingCanCamPairOnClick != null)
				UIController.Instance.AddUI(ShowingCanCamPairOnClick);
		}
	}


}

/*
 * Shows the icon of one item looked up by id in the item database; SetData stores the id and
 * redraws at once, and an id with no item clears the sprite. OnUIPairClosed forwards to the
 * optional OnCanCamClosed callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_EquipItem : MonoBehaviour, IPointerClickHandler
{
	public string ItemId;
	public Image ItemImage;
	BaseItemData itemData;
    public UI_ItemInventory inventoryUI;

	public System.Action OnCanCamClosed; // UIController로 넣지 않은 경우를 대비한 콜백

	void Start()
	{
	}

	void OnUIPairClosed()
	{
		if (OnCanCamClosed != null)
			OnCanCamClosed();
	}

	public void SetData(string item_id)
	{
		ItemId = item_id;
		itemData = GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(ItemId);
		UpdateUI();
	}

	void UpdateUI()
	{
		if (itemData == null)
			ItemImage.sprite = null;
		else
			ItemImage.sprite = SpriteData.Instance.GetData(itemData.ItemImageName);
	}

    public void OnPointerClick(PointerEventData eventData)
    {
    }
}

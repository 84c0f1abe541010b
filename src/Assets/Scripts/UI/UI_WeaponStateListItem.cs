/*
 * A list row for one weapon. SetData looks up the static WeaponData and the runtime
 * WeaponStateData by id, clears any equip marking, and renders the row. SetEquip records the
 * character and shows the equipped panel. Clicks on an equipped row are ignored, and any other
 * click raises OnClick with this row.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


public class WeaponStateListItem : ListItemObject
{
    WeaponData ItemData;
    WeaponStateData WeaponState;
    public Image ItemImage;
    public TextMeshProUGUI ItemNameText;
    public TextMeshProUGUI ItemDescriptionText;
    public TextMeshProUGUI WeaponAtkText;
    public TextMeshProUGUI DurabilityText;
    public TextMeshProUGUI WeaponTypeText;
    public GameObject EquippedPanel;
    public string currentCharacterId = string.Empty;

    public bool IsEquippedItem = false;

    public System.Action<WeaponStateListItem> OnClick;

    public override void SetData(string id, int count)
    {
        ItemId = id;
        Count = count;

        currentCharacterId = string.Empty;

        ItemData = GameDatabase<WeaponData, WeaponItemDatabase>.Instance.GetObject(id);
        WeaponState = WeaponStateManager.Instance.Find(id);

        // UpdateUI draws nothing until Initialized is set, so SetData must run first.
        Initialized = true;
        IsEnable = true;
        // Every SetData resets the equip marking, so SetEquip has to be called again afterwards
        // for an equipped weapon.
        IsEquippedItem = false;
        UpdateUI();
    }

    public override void UpdateUI()
    {
        if (Initialized)
        {
            ItemNameText.text = ItemData.GetName();
            ItemDescriptionText.text = ItemData.GetDescription();
            WeaponAtkText.text = ItemData.AttackPoint.ToString();

            // Shows durability as current over max, for example "40 / 100".
            DurabilityText.text = WeaponState.CurrentDurability + " / " + WeaponState.MaxDurability;
            WeaponTypeText.text = ItemData.GetWeaponTypeText();

            ItemImage.sprite = Singleton<SpriteData>.Instance.GetData(ItemData.ToBaseItemData().ItemImageName);

            EquippedPanel.SetActive(IsEquippedItem);
        }
    }

    public WeaponData GetWeaponData()
    {
        return ItemData;
    }

    public WeaponStateData GetWepaonState()
    {
        return WeaponState;
    }

    public void SetEquip(string character_id)
    {
        currentCharacterId = character_id;
        IsEquippedItem = true;
        UpdateUI();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // An equipped row swallows the click, so OnClick never fires for it.
        if (IsEquippedItem) return;

        if (OnClick != null)
        {
            OnClick(this);
        }
    }
}

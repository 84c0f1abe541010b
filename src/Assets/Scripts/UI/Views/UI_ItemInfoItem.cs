/*
 * Shows one item's icon, name and count, and opens a mini popup with its title and description.
 * For the monster block item id, exData holds a BlockMonsterData id that supplies the name,
 * portrait and popup texts instead of the item data. Awake records the inspector value of
 * UseMiniPoup, so SetItemData can restore it after SetEmpty has turned it off. A non-blank
 * CustomSettingItemId makes Start fill the slot from the inventory.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UI_ItemInfoItem : BasePopupableListItem
{
    public Image ItemImage;
    public TextMeshProUGUI ItemCountText;
    public TextMeshProUGUI ItemNameText;

    [SerializeField]
    private BaseItemData item;

    public bool UseNameText = false;
    public bool UseCustomName = false;

    bool InitPopupableState;

    public string CustomSettingItemId = string.Empty;

    public string exData = string.Empty;

    private void Awake()
    {
        InitPopupableState = UseMiniPoup;
    }

    protected override void Start()
    {
        base.Start();

        // base.Start has already registered the pointer triggers; an id not found in the inventory
        // is still shown, with a count of 0.
        if (CustomSettingItemId.Trim() != string.Empty)
        {
            InventoryItemData data = ItemInventory.Instance.FindItemData(CustomSettingItemId);
            
            if (data == null)
            {
                SetItemData(CustomSettingItemId, 0,string.Empty, true);
                Debug.Log("아이템 정보가 없습니다.");
            }
            else
            {
                SetItemData(data);
            }
        }
        
    }

    public override void OnPointerDown(BaseEventData eventData)
    {
        // An empty slot ignores presses, which also keeps the title and description getters from
        // reading a null item.
        if (item == null)
            return;
        
        base.OnPointerDown(eventData);
    }

    public void SetItemData(InventoryItemData data)
    {
        SetItemData(data.ItemId, data.Count, data.ExData);
    }

    public void SetCustomName(string text)
    {
        if (ItemNameText != null)
        {
            if(UseCustomName)
                ItemNameText.text = text;
        }
    }

    /// <summary>
    /// After the first setup, each re-enable drops the custom name, so the next SetItemData can
    /// write the item's own name.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        if (Initialized)
        {
            UseCustomName = false;
        }
    }

    public void SetItemData(string id, int count, string _exData = "", bool ShowCountText = true)
    {
        // Restores the popup setting that SetEmpty may have switched off.
        UseMiniPoup = InitPopupableState;

        item = GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(id);
        exData = _exData;

        // Enabled before the lookup, so an unknown id leaves the image on with its previous
        // sprite, while item becomes null and IsEmpty returns true.
        ItemImage.enabled = true;

        if (item == null)
        {
            Debug.Log("아이템 정보가 없습니다.");
            return;
        }

        if (item.DataID != Prefixes.MonsterBlockItemId)
        {
            if (ItemNameText != null)
            {
                // The name shows only with UseNameText on and UseCustomName off; otherwise it is
                // cleared, so SetCustomName must come after this call.
                if (!UseCustomName && UseNameText)
                {
                    ItemNameText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(item.NameTextId);
                }
                else
                {
                    ItemNameText.text = string.Empty;
                }
            }

            if (ItemCountText != null)
            {
                if(ShowCountText)
                {
                    ItemCountText.text = count.ToString();
                }
                else
                {
                    ItemCountText.text = string.Empty;
                }
            }

            ItemImage.sprite = SpriteData.Instance.GetData(item.ItemImageName);
        }
        else // 몬스터 블록
        {
            // Without exData the monster cannot be looked up; the method stops after the image is
            // enabled, leaving the previous name, count and sprite.
            if(exData.Trim() == string.Empty)
            {
                Debug.LogError("몬스터 블록 정보가 누락되었습니다.");
                return;
            }

            BlockMonsterData blockMonster = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(exData);
            if (ItemNameText != null)
            {
                if (!UseCustomName && UseNameText)
                {
                    ItemNameText.text = blockMonster.GetTranslatedNameText();
                }
                else
                {
                    ItemNameText.text = string.Empty;
                }
            }

            if (ItemCountText != null)
            {
                if(ShowCountText)
                {
                    // Monster blocks prefix the count, so 3 shows as x3, while other items show
                    // just 3.
                    ItemCountText.text = "x"+count;
                }
                else
                {
                    ItemCountText.text = string.Empty;
                }
            }

            ItemImage.sprite = SpriteData.Instance.GetData(blockMonster.portraitImageName);
        }
    }

    public void SetItemCountText(string text)
    {
        if (ItemCountText != null)
        {
            ItemCountText.text = text;
        }
    }

    /// <summary>
    /// Leaves the slot blank with the popup off; IsEmpty then returns true until SetItemData finds
    /// an item.
    /// </summary>
    public void SetEmpty()
    {
        UseMiniPoup = false;
        UseCustomName = false;
        ItemImage.sprite = null;
        ItemImage.enabled = false;
        this.ItemCountText.text = string.Empty;
        if (ItemNameText != null)
        {
            ItemNameText.text = string.Empty;
        }
        item = null;
    }

    public bool IsEmpty()
    {
        return item == null;
    }

    #region OnClick Minipopup
    /// <summary>
    /// Needs item to be set; for a monster block, the title comes from the BlockMonsterData named
    /// by exData.
    /// </summary>
    public override string GetTitleText()
    {
        if(item.DataID != Prefixes.MonsterBlockItemId)
        {
            return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(item.NameTextId);
        }
        else
        {
            BlockMonsterData blockMonster = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(exData);

            return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(blockMonster.nameTextID);
        }
    }

    public override string GetDescriptionText()
    {
        if (item.DataID != Prefixes.MonsterBlockItemId)
        {
            return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(item.DescTextId);
        }
        else
        {
            BlockMonsterData blockMonster = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(exData);

            return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(blockMonster.explainTextID);
        }
    }
    #endregion OnClick Minipopup

    public BaseItemData GetItemData()
    {
        return item;
    }
}

/*
 * A list row that toggles selection on click and shows a mini popup when held down. A click flips
 * the selected state only when UseSelect and Selectable are on and Count is above zero, then
 * reports the id and state through OnItemClick. Pointer down schedules ShowPopup half a second
 * later and pointer up cancels it, so only a hold of at least 0.5 s opens the popup. Selected rows
 * show one less than Count and the selected background.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TMPro;
using System;

public class SelectableListItem : ListItemObject, IMiniPopupVisibleItem
{

    [Header("Item State Sprite")]
    public Sprite ItemBG_Normal;
    public Sprite ItemBG_Selected;

    [SerializeField]
    bool selected = false;
    public bool Selected { get { return selected; } }

    [Header("Item UI Elements")]
    public Image ItemBG;
    public Image ItemImage;
    public TextMeshProUGUI ItemNameText;
    public TextMeshProUGUI ItemCountText;
    public TextMeshProUGUI ItemSelectedUIText;

    public Action<string, bool> OnItemClick;

    BaseItemData item;

    bool selectable = true;
    public bool Selectable
    {
        get { return selectable; }
        set
        {
            selectable = value;
            if (value)
                ItemBG.color = Color.white;
            else
                ItemBG.color = Color.gray;
        }
    }

    public bool UseSelect = true;

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (UseSelect)
        {
            if (Selectable)
            {
                if (Count > 0)
                {
                    selected = !selected;
                    UpdateUI();
                }
                else
                {
                    ToastPopupManager.Instance.Show("아이템이 부족합니다.");
                }

                // Fires even when Count is zero and nothing toggled, passing the unchanged state.
                if (OnItemClick != null)
                    OnItemClick(ItemId, selected);
            }
            else
            {
                ToastPopupManager.Instance.Show("선택 할 수 없습니다.");
            }
        }
        else
        {
            // With selection off, the click reports the current state without changing it.
            if (OnItemClick != null)
                OnItemClick(ItemId, selected);
        }
    }

    public Transform MiniPopupDisplayParent;

    UI_MiniPopup minipopup;

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        if (MiniPopupDisplayParent != null)
        {
            // Called by name through Invoke, so renaming ShowPopup breaks this without a compile
            // error.
            Invoke("ShowPopup", 0.5f);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // CancelInvoke without arguments cancels every pending Invoke on this component, including
        // the scheduled ShowPopup.
        CancelInvoke();
    }

    void ClosePopup()
    {
        if(minipopup != null)
        {
            minipopup.Close();
        }
    }

    /// <summary>
    /// An id missing from the item database leaves the row uninitialized, so UpdateUI and ShowPopup
    /// do nothing; otherwise selection resets and the row is made selectable again.
    /// </summary>
    public override void SetData(string id, int count)
    {
        ItemId = id;
        Count = count;

        item = GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(id);

        if (item == null)
        {
            Debug.Log("아이템이 인벤토리에 없습니다.");
            Initialized = false;
            return;
        }

        selected = false;
        Initialized = true;
        Selectable = true;
        UpdateUI();
    }

    public override void UpdateUI()
    {
        if (!Initialized)
            return;

        if (ItemNameText != null)
            ItemNameText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(item.NameTextId);

        if (UseSelect)
        {
            // The selected unit is shown as taken: a Count of 3 shows x2 when selected and x3 when
            // not.
            ItemCountText.text = "x" + (selected ? Count - 1 : Count);
            ItemImage.sprite = SpriteData.Instance.GetData(item.ItemImageName);
            ItemBG.sprite = selected ? ItemBG_Selected : ItemBG_Normal;
            ItemSelectedUIText.gameObject.SetActive(selected);
        }
        else
        {
            ItemCountText.text = "x" + Count;
            ItemImage.sprite = SpriteData.Instance.GetData(item.ItemImageName);
        }
    }

    /// <summary>
    /// Unlike a click, this skips the Selectable and Count checks.
    /// </summary>
    public void Select()
    {
        if (UseSelect)
            selected = true;
        UpdateUI();
    }

    #region IMiniPopupVisibleItem Interface implementation
    public string GetTitleText()
    {
        return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(item.NameTextId);
    }

    public string GetDescriptionText()
    {
        return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(item.DescTextId);
    }
    #endregion

    /// <summary>
    /// Follows the same pattern as BasePopupableListItem.ShowPopup: the old popup's OnClosed is
    /// replaced, so closing it pools only that popup and not the new one.
    /// </summary>
    public void ShowPopup()
    {
        if (Initialized == false)
            return;

        if (minipopup != null)
        {
            UI_MiniPopup previous = minipopup;
            previous.OnClosed = () => ObjectPool.current.PoolObject(previous.gameObject);
            previous.Close();
        }

        minipopup = ObjectPool.current.GetObject("MiniPopup").GetComponent<UI_MiniPopup>();
        if (minipopup == null)
            return;

        minipopup.gameObject.SetActive(true);
        minipopup.OnClosed = OnMinipopupClosed;
        minipopup.transform.SetParent(MiniPopupDisplayParent, false);
        minipopup.transform.localScale = Vector3.one;
        minipopup.transform.localPosition = Vector3.zero;
        minipopup.Show(GetTitleText(), GetDescriptionText());
    }

    void OnMinipopupClosed()
    {
        minipopup.OnClosed -= OnMinipopupClosed;
        ObjectPool.current.PoolObject(minipopup.gameObject);
        minipopup = null;
    }

    /// <summary>
    /// A popup still open when the row was disabled is closed immediately on re-enable.
    /// </summary>
    void OnEnable()
    {
        if (Initialized == true && minipopup != null)
        {
            minipopup.CloseImmediately();
        }
    }
}

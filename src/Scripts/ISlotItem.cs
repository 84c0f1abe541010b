using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 아이템 아이콘으로 표현되는 UI 아이템을 나타낸다
/// </summary>
[RequireComponent(typeof(Image))]
public abstract class ISlotItem : MonoBehaviour
{
    /// <summary>
    /// 슬롯의 활성화 상태
    /// </summary>
    public bool IsSelected;

    /// <summary>
    /// 슬롯의 그룹 ID
    /// </summary>
    public int SlotGroupID;

    /// <summary>
    /// 아이템의 이름
    /// </summary>
    public string slotItemName = string.Empty;

    /// <summary>
    /// 슬롯 아이템의 툴팁
    /// </summary>
    [TextArea]
    public string tooltip = string.Empty;

    /// <summary>
    /// 슬롯 아이템의 인덱스(정렬)
    /// </summary>
    public int index;

    /// <summary>
    /// 슬롯 아이템 UI의 배경 마커
    /// </summary>
    public Image SlotItemImage;

    /// <summary>
    /// 슬롯 아이템 선택시 표시되는 Marker
    /// </summary>
    public Image ImageSelectedMarker;

    /// <summary>
    /// 슬롯 아이템이 선택되었을 때 콜백
    /// </summary>
    public Action<ISlotItem> OnItemSelected;

    /// <summary>
    /// 슬롯 아이템이 처리 가능 상태가 바뀜을 알림
    /// </summary>
    public Action<bool> OnItemClickable;

    /// <summary>
    /// 슬롯이 클릭 가능한 상태인지 여부
    /// </summary>
    public bool IsClickable = true;

    public string GetName
    {
        get
        {
            return slotItemName;
        }
    }

    public string GetTooltip
    {
        get
        {
            return tooltip;
        }
    }

    /// <summary>
    /// Only the name and tooltip are stored; the index argument is not used here.
    /// </summary>
    public virtual void SetData(string _name, string _tooltip, int index)
    {
        this.slotItemName = _name;
        this.tooltip = _tooltip;
    }

    /// <summary>
    /// UI 데이터 기반으로 UI 정보를 갱신한다
    /// </summary>
    public abstract void UpdateUI();

    /// <summary>
    /// The marker follows IsSelected both ways, but the callback fires only on selection.
    /// </summary>
    protected virtual void OnSelected()
    {
        if (ImageSelectedMarker != null)
        {
            this.ImageSelectedMarker.enabled = this.IsSelected;
        }

        if (OnItemSelected != null && IsSelected == true)
        {
            OnItemSelected(this);
        }
    }

    public virtual void SelectItem(bool _selected)
    {
        this.IsSelected = _selected;
        OnSelected();
    }

    public void Select()
    {
        // Select honours IsClickable, but Deselect always clears the selection.
        if (IsClickable)
        {
            this.SelectItem(true);
        }
    }

    public void Deselect()
    {
        this.SelectItem(false);
    }

    public virtual void OnClick()
    {
        if (!IsClickable)
            return;
    }
}

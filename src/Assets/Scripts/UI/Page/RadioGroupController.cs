/*
 * Keeps a list of slot items so that only one is selected at a time. Items added through AddItem
 * get their list position as index and report selection back to OnItemSelected. That handler
 * deselects every other item, records selectionIndex and raises OnSelected. SelectNext and
 * SelectPrev step from selectionIndex with wraparound, skipping items that are not clickable, and
 * Clear empties the list and destroys the objects under Content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RadioGroupController : MonoBehaviour
{

    public Transform Content;

    private ISlotItem currentSelectedItem;
    public Action<ISlotItem> OnSelected;

    public List<ISlotItem> items = new List<ISlotItem>();

    //초기 선택값
    public int InitSelectionIndex;
    
    //선택중인값
    private int selectionIndex = 0;
    
    //UI 활성화시 콜백되어질 값
    private void Start() 
    {
        // This only seeds the index that SelectNext and SelectPrev start from; no item is selected
        // here.
        selectionIndex = InitSelectionIndex;
    }

    //UI 갱신 시 콜백되어질 값
    public void UpdateAll()
    {
        foreach (var item in items)
        {
            item.UpdateUI();
        }
    }

    //리스트 및 오브젝트 비우기
    public void Clear()
    {
        items.Clear();

        // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay valid
        // while the loop runs.
        int NumChild = Content.childCount;
        
        for (int i = 0; i < NumChild; ++i)
        {
            Destroy(Content.GetChild(i).gameObject);
        }
    }
    // 스크립트로 구현한 Item을 추가할 때 사용됩니다.
    public void AddItem(ISlotItem item)
    {
        item.OnItemSelected += OnItemSelected;
        // Index equals the list position at insertion, e.g. the third added item gets 2.
        item.index = items.Count;
        items.Add(item);
    }

    //첫번째 슬롯을 선택함.
    public void SelectFirst() 
    {
        // Selects item 0 without checking IsClickable; an empty list does nothing.
        if (items.Count >= 1)
        {
            items[0].Select();
        }
    }

    //해당 슬롯 직접 선택함.
    public void Select(ISlotItem target)
    {
        target.Select();
    }

    //어떤 아이템이든 selectItem 함수를 통해 선택되어질 시 호출되어집니다.
    void OnItemSelected(ISlotItem item)
    {
        // Deselect notifications are ignored; only a selection changes the group state.
        if (item.IsSelected)
        {
            currentSelectedItem = item;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != currentSelectedItem)
                {
                    items[i].SelectItem(false);
                }
                else
                {
                    selectionIndex = i;
                }
            }

            if (OnSelected != null)
            {
                OnSelected(currentSelectedItem);
            }
        }
        else
        {
            //그룹의 선택되어진 아이템이라면 해제하지 않음.
            //해당 기능은 어떤 아이템을 선택하였을 때에는 비활성화로 돌릴 필요가 없기 때문임.
        }

        
	    
    }

    //다음 슬롯을 선택함. 끝에 도달하면 처음으로 돌아감.
    public void SelectNext()  {
        int targetIndex = 0;
        // i runs from 1 to Count-1, so the current item is never picked again, and nothing changes
        // if no other item is clickable. Example: 4 items, selectionIndex 3, i=1 gives 3+1-4=0.
        for (int i = 1; i < items.Count; i++)
        {
            if ((selectionIndex + i) >= items.Count)
            {
                targetIndex = selectionIndex + i - items.Count;
            }
            else
            {
                targetIndex = selectionIndex + i;
            }

            ISlotItem ret = items[targetIndex];

            if (ret.IsClickable)
            {
                ret.Select();
                break;
            }
        }
    }

    //이전 슬롯을 선택함. 처음 슬롯에서는 마지막 슬롯과 순환됨.
    public void SelectPrev()
    {
        int targetIndex = 0;
        
        for (int i = 1; i < items.Count; i++)
        {
            // Wraps below zero: 4 items, selectionIndex 0, i=1 gives 4+0-1=3, the last item.
            if ((selectionIndex - i) < 0)
            {
                targetIndex = items.Count + selectionIndex - i;
            }
            else
            {
                targetIndex = selectionIndex - i;
            }

            ISlotItem ret = items[targetIndex];

            if (ret.IsClickable)
            {
                ret.Select();
                break;
            }
        }
    }

    public ISlotItem Find(string id)
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Only UI_CharacterSelectItem entries are searched; if no CharacterId matches, null is
            // returned.
            var item = items[i] as UI_CharacterSelectItem;
            if (item != null)
            {
                if (item.CharacterId == id)
                {
                    return item;
                }
            }
        }

        return null;
    }

    public int GetAvailableItemCount()
    {
        int ret = 0;

        for (int i = 1; i < items.Count; i++)
        {            
            ISlotItem sItem = items[i];

            if (sItem.IsClickable)
            {
                ++ret;
            }
        }
        return ret;
    }
}

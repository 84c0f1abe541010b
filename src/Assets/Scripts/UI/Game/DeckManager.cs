/*
 * Builds the list of obtainable block monsters with one BlockUIItem per monster. Items can be
 * grouped into one container per faction and filtered by grade and by whether the player has
 * acquired the monster. LoadList runs once from Start and needs the monster list singleton to have
 * loaded its data; after that, re-enabling the view only refreshes the existing items. Selection
 * is coordinated with SelectedBlockListManager, so focusing an item here clears the deck's focus,
 * and OnBlockSelected reports the chosen monster's data ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using TMPro;
using System;
using Sirenix.OdinInspector;
using DG.Tweening;

public class BlockMonsterListView : MonoBehaviour
{
    public UI_GroupItemContainer groupContainerPrefab;

    public BlockUIItem itemPrefab;
    public SelectedBlockListManager deckManager;
    public Transform ListRoot;

    /// <summary>
    /// Every container that LoadList creates is appended here, and Refresh walks these containers
    /// to reach the grouped items.
    /// </summary>
    public List<UI_GroupItemContainer> groups = new List<UI_GroupItemContainer>();

    /// <summary>
    /// Holds the grades to show; an empty list shows every grade.
    /// </summary>
    public List<int> BlockLevelFilterList = new List<int>();

    public ISlotItem FocusedItem;

    public bool UseGroup = true;

    /// <summary>
    /// Set at the end of LoadList so that OnEnable, which Unity calls before Start, does not
    /// refresh items that do not exist yet.
    /// </summary>
    bool IsInited;

    public bool UseForBlockChoose;
    bool IsAccquiredOnly;

    public Action<string> OnBlockSelected;

    void Start()
    {
        LoadList();
    }
    public void OnEnable()
    {
        if(IsInited)
        {
            Refresh();
        }
    }

    public void Refresh()
    {
        if (UseGroup)
        {
            for (int i = 0; i < groups.Count; ++i)
            {
                for (int j = 0; j < groups[i].layoutGroup.transform.childCount; ++j)
                {
                    groups[i].layoutGroup.transform.GetChild(j).GetComponent<BlockUIItem>().Refresh();                    
                }
            }
        }
        else
        {
            // Ungrouped items are parented to this object rather than ListRoot, so they are found
            // among this object's own children.
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).GetComponent<BlockUIItem>().Refresh();
            }
        }
    }

    /// <summary>
    /// Replaces any previous filter with a single grade and returns the view for chaining. Only
    /// LoadList reads the filter, so it must be set before LoadList runs or be followed by another
    /// LoadList call.
    /// </summary>
    public BlockMonsterListView SetFilter(int level, bool accquiredOnly)
    {
        BlockLevelFilterList.Clear();
        BlockLevelFilterList.Add(level);

        IsAccquiredOnly = accquiredOnly;
        Debug.Log("Set filter level " + level);

        return this;
    }

    public void LoadList()
    {

        // Without loaded data the list is left untouched and IsInited stays false.
        if (Singleton<BlockMonsterListDM>.Instance == null || !Singleton<BlockMonsterListDM>.Instance.DataLoaded)
        {
            Debug.LogWarning("BlockMonsterListView :: 몬스터 정보가 로드되지 않았습니다.");
            return;
        }

        for (int i = 0; i < ListRoot.childCount; ++i)
        {
            Destroy(ListRoot.GetChild(i).gameObject);
        }

        UI_GroupItemContainer currentContainer = null;

        foreach (KeyValuePair<string, BlockMonsterData> pair in GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetDataBase())
        {
            BlockMonsterData data = pair.Value;

            if (!data.IsObtainable)
            {
                continue;
            }

            // Data IDs are numeric strings, and the parsed number is the key for the player's
            // info.
            SD_MonsterInfo sd = Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(int.Parse(data.DataID));

            if (UseGroup)
            {

                // A new container opens whenever the faction differs from the previous monster's,
                // so groups follow the database's enumeration order; factions A, A, B, A yield
                // three containers.
                if (currentContainer == null)
                {
                    currentContainer = Instantiate(groupContainerPrefab);
                    currentContainer.GroupID = data.faction.ToString();
                    currentContainer.GroupName = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("TXT_FACTION_NAME_" + data.faction.ToString());
                    currentContainer.transform.SetParent(ListRoot, false);
                    groups.Add(currentContainer);
                }

                else if (currentContainer.GroupID != data.faction.ToString())
                {
                    currentContainer = Instantiate(groupContainerPrefab);
                    currentContainer.GroupID = data.faction.ToString();
                    currentContainer.GroupName = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("TXT_FACTION_NAME_" + data.faction.ToString());
                    currentContainer.transform.SetParent(ListRoot, false);
                    groups.Add(currentContainer);
                }
            }

            // A monster is shown when its grade is in the filter or no filter is set; with
            // IsAccquiredOnly it must also have enabled info.
            if (BlockLevelFilterList.Contains(data.grade) || BlockLevelFilterList.Count == 0)
            {
                if (IsAccquiredOnly)
                {
                    if (sd.IsEnable())
                    {
                        BlockUIItem blockListItem = Instantiate(itemPrefab);

                        blockListItem.Setup(data, sd);
                        // When choosing a block, popups are turned off and the choice is reported
                        // only through OnBlockSelected.
                        blockListItem.UsePopupMenu = !UseForBlockChoose;
                        blockListItem.itemState = BlockUIItem.ItemState.NONE;
                        blockListItem.Deselect();

                        blockListItem.OnItemSelected += OnItemSelected;

                        if (UseGroup)
                        {
                            currentContainer.AddItem(blockListItem.gameObject);
                        }
                        else
                        {
                            blockListItem.transform.SetParent(transform, false);
                        }
                    }
                }

                else
                {
                    BlockUIItem blockListItem = Instantiate(itemPrefab);

                    blockListItem.Setup(data, sd);
                    blockListItem.UsePopupMenu = !UseForBlockChoose;
                    blockListItem.itemState = BlockUIItem.ItemState.NONE;
                    blockListItem.Deselect();

                    blockListItem.OnItemSelected += OnItemSelected;

                    if (UseGroup)
                    {
                        currentContainer.AddItem(blockListItem.gameObject);
                    }
                    else
                    {
                        blockListItem.transform.SetParent(transform, false);
                    }
                }
            }
        }

        IsInited = true;
    }

    protected void OnItemSelected(ISlotItem item)
    {
        if (deckManager != null)
        {
            // Clearing the deck's focus first keeps the deck and this list from both showing a
            // focused item.
            deckManager.DeselectFocusedItem();
        }

        // Selecting the item that is already focused changes nothing; otherwise the previous focus
        // is deselected first.
        if (FocusedItem != null && FocusedItem != item)
        {
            FocusedItem.Deselect();
            FocusedItem = item;
            FocusedItem.Select();
        }

        else if (FocusedItem == null)
        {
            FocusedItem = item;
            FocusedItem.Select();
        }

        if (OnBlockSelected != null)
        {
            // The cast relies on the selected item being a BlockUIItem, which holds for every item
            // LoadList creates.
            OnBlockSelected((item as BlockUIItem).GetMonsterData().DataID);
        }
    }

    /// <summary>
    /// SelectedBlockListManager calls this when one of its slots is chosen.
    /// </summary>
    public void DeselectFocusedItem()
    {
        if (FocusedItem != null)
        {
            FocusedItem.Deselect();
            FocusedItem = null;
        }
    }
}

/*
 * Keeps one child object per Mode under this object, keyed by the child's name, and shows at most
 * one of them. SetInterfaceState swaps the shown child, resets its IBlockActionInterface and wires
 * the caller's callback to OnRunEnd. NotifyBlockSelected forwards block picks to the shown child.
 * CancelLast resumes puzzle play and tears the shown interface down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockInterfaceManager : Singleton<BlockInterfaceManager>
{
    private Dictionary<Mode, GameObject> interfaceList;
    /// <summary>
    /// The interface currently shown, or null when none is.
    /// </summary>
    private GameObject currentActiveUI;

    public void Awake()
    {
        UpdateInterfaceList();
    }

    public void CancelLast()
    {
        // In PUZZLE state the AI resumes thinking; in any other state the game is switched back to
        // PUZZLE.
        if (Singleton<PlayManager>.Instance.currentState == GameState.PUZZLE)
            Singleton<AICore>.Instance.StartThinking();
        else
            Singleton<PlayManager>.Instance.GameStateChange(GameState.PUZZLE);

        IBlockActionInterface ui = currentActiveUI.GetComponent<IBlockActionInterface>();
        if (ui != null)
        {
            Unsubscribe(ui);
        }
        SetInterfaceState(false, Mode.NONE);
    }

    public void UpdateInterfaceList()
    {
        interfaceList = new Dictionary<Mode, GameObject>();
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            // Each child's name must match a Mode member, e.g. BLOCK_SELECT; Enum.Parse throws on
            // any other name and Add throws on a repeated one.
            Mode type = (Mode)Enum.Parse(typeof(Mode), child.name);
            interfaceList.Add(type, child.gameObject);
            child.gameObject.SetActive(false); // 전부 비활성화
        }
    }

    public void SetInterfaceState(bool isActive, Mode interfaceMode, int callCount = 1, Action<bool, List<HexagonBlock>> subscreibMethod = null)
    {
        // Turning off just hides the shown child without calling Unsubscribe, unlike CancelLast.
        if (isActive == false && currentActiveUI != null)
        {
            currentActiveUI.SetActive(false); // 인터페이스 비활성화
            currentActiveUI = null;
        }
        else
        {
            if (currentActiveUI != null)
            {
                IBlockActionInterface ui = currentActiveUI.GetComponent<IBlockActionInterface>();
                if (ui != null)
                {
                    Unsubscribe(ui);
                }
                currentActiveUI.SetActive(false); // 인터페이스 비활성화
                currentActiveUI = null;
            }

            if (interfaceMode == Mode.NONE)
            {
                return;
            }

            // Throws KeyNotFoundException if no child was registered for the mode.
            currentActiveUI = interfaceList[interfaceMode]; // 변경될 인터페이스
            currentActiveUI.SetActive(true); // 인터페이스 활성화
            IBlockActionInterface ui2 = currentActiveUI.GetComponent<IBlockActionInterface>();
            if (ui2 != null)
            {
                // Clears leftovers from any earlier use before Initialize and the new callback, so
                // a reused child never calls back an old caller.
                Unsubscribe(ui2);
                ui2.Initialize(callCount);
                ui2.OnRunEnd = subscreibMethod;
            }
        }
    }

    public void Unsubscribe(IBlockActionInterface action)
    {
        // Cancels, drops the callback and empties the selection; both swap paths and CancelLast go
        // through here.
        action.Cancel();
        action.OnRunEnd = null;
        action.SelectedBlocks.Clear();
    }

    public void NotifyBlockSelected(HexagonBlock block)
    {
        if (currentActiveUI != null)
        {
            IBlockActionInterface ui = currentActiveUI.GetComponent<IBlockActionInterface>();
            if (ui != null)
            {
                ui.NotifySelected(block);
            }
        }
    }

    public enum Mode
    {
        /// <summary>
        /// NONE is -1, so the real modes start at 0.
        /// </summary>
        NONE = -1, BLOCK_UPGRADE, BLOCK_BREAK, BLOCK_SELECT
    }
}

/*
 * Runs the treasure room screen. On Awake it gathers the work slots under SlotRoot and numbers
 * them by child order. It then restores each slot's state saved with Easy Save, promotes locked
 * slots that the player's level allows, and gives each slot its purchased flag. Whenever a slot
 * reports a state change, the room checks locked slots against the level again, copies all slot
 * states into the saved list and writes it back. Box openings from any slot are passed on through
 * OnBoxOpened, and rewards are shown by the box-open panel.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Saved record for one slot. Records are matched to slots by WorkSlotIndex, not by their position
/// in the list.
/// </summary>
[System.Serializable]
public class SD_WorkSlotState
{
    public int WorkSlotIndex;
    public WorkSlotState slotState;
    public bool IsPurchased;
}


[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_TreasureRoom : Singleton<UI_TreasureRoom>
{
    public UI_CanvasCameraPair pair;

    public UI_BoxOpenEventPanel boxOpenUI;

    public Transform SlotRoot;
    //보물 상자 작업대 슬롯들 모음
    private UI_TreasureBoxSlot[] WorkSlots;

    /// <summary>
    /// Saved as one list under WorkSlotKey. It starts empty and is replaced on load.
    /// </summary>
    private List<SD_WorkSlotState> workSlotState = new List<SD_WorkSlotState>();
    private const string WorkSlotKey = "HXD_WORK_SLOT";

    //초기화 되었는가?
    private bool Initialized;

    //보물 연출이 끝나면 동작 할 행동
    public System.Action OnBoxOpened;

    //연출 할 타입
    public Ease easeType = Ease.InOutSine;

    private void Awake()
    {
        // Slot indices follow the GetComponentsInChildren order, so reordering slots under
        // SlotRoot changes which saved record each slot receives.
        WorkSlots = SlotRoot.GetComponentsInChildren<UI_TreasureBoxSlot>();
        pair = GetComponent<UI_CanvasCameraPair>();

        for(int i=0; i<WorkSlots.Length; i++)
        {
            WorkSlots[i].InitializeSlot(i);
            WorkSlots[i].OnBoxOpen += OnBoxOpen;
        }

        // Order matters: loading needs the indices set above, and InitializeSlots needs the loaded
        // states and the records that GetSlotSD returns.
        LoadWorkSlotState();
        InitializeSlots();
    }

    protected override void Start()
    {
        base.Start();
    }

    //보물상자가 열리면 이벤트를 발생시켜준다.
    private void OnBoxOpen(int slot_index)
    {
        if (OnBoxOpened != null)
            OnBoxOpened();
    }

    #region 슬롯 데이터 로딩/세이브
    //프로퍼티로 만들지 않고 메서드로 만들어줌. get/set형태가 아닌 작업슬롯 수가 늘어날때 유용할듯함.
    public void LoadWorkSlotState()
    {
        //이전 슬롯 데이터가 있는지 확인 후
        if (ES3.KeyExists(WorkSlotKey))
        {
            Debug.Log("슬롯 상태 정보 로딩 중");
            //있다면 받아온다.
            workSlotState = ES3.Load<List<SD_WorkSlotState>>(WorkSlotKey);

            // A count mismatch only logs. A slot without a matching record keeps its inspector
            // state.
            if(workSlotState.Count != WorkSlots.Length)
            {
                Debug.LogError("저장된 작업슬롯과 UI에 존재하는 슬롯의 수가 다릅니다!");
            }

            //받아온 데이터를 세팅.
            for (int i=0; i<WorkSlots.Length; i++)
            {
                for(int j=0; j<workSlotState.Count; j++)
                {
                    if(WorkSlots[i].GetSlotIndex() == workSlotState[j].WorkSlotIndex)
                    {
                        WorkSlots[i].slotState = workSlotState[j].slotState;
                        Debug.Log(WorkSlots[i].GetSlotIndex() + "번 슬롯 상태 = " + WorkSlots[i].slotState);
                        break;
                    }
                }                
            }
        }
        else//없다면 초기화시킨다.
        {
            Debug.Log("저장 된 슬롯 상태 정보가 없어서 초기화 합니다.");
            for (int i=0; i< WorkSlots.Length;i++)
            {
                // With no save, each record copies the slot's inspector state with IsPurchased
                // false. The list is saved at once so that later loads find the key.
                workSlotState.Add(new SD_WorkSlotState());
                workSlotState[i].WorkSlotIndex = i;
                workSlotState[i].slotState = WorkSlots[i].slotState;
                //세번째 상태 이후 부턴 전부 기본값으로 
                if(workSlotState[i].slotState >= WorkSlotState.EMPTY)
                {
                    workSlotState[i].IsPurchased = false;
                }
            }

            SaveWorkSlotState();
        }
    }

    public void SaveWorkSlotState()
    {
        if (workSlotState != null)
        {
            ES3.Save(WorkSlotKey, workSlotState);
        }
    }

    /// <summary>
    /// Returns the record with this index, or null. InitializeSlots reads IsPurchased from the
    /// result, so every slot needs a record.
    /// </summary>
    public SD_WorkSlotState GetSlotSD(int index)
    {
        for(int i=0; i<workSlotState.Count; i++)
        {
            if(workSlotState[i].WorkSlotIndex == index)
            {
                return workSlotState[i];
            }
        }

        return null;
    }
    #endregion

    //슬롯들 초기화
    public void InitializeSlots()
    {
        for (int i = 0; i < WorkSlots.Length; i++)
        {  
            WorkSlots[i].OnSlotStateChanged += OnWorkSlotStateChanged;

            if(WorkSlots[i].slotState == WorkSlotState.LOCKED)
            {
                // For example, a slot with SlotPurchasableLevel 5 becomes SLOT_PURCHASABLE at
                // player level 5 or above. This promotion is saved only on a later state change.
                if (WorkSlots[i].SlotPurchasableLevel <= PlayerDataManager.Instance.GetLevelData().level)
                {
                    WorkSlots[i].slotState = WorkSlotState.SLOT_PURCHASABLE;
                }
            }

            WorkSlots[i].SetSlotData(GetSlotSD(i).IsPurchased);
        }

        Initialized = true;
    }

    //보물 상자 슬롯 상태가 변경됨.
    private void OnWorkSlotStateChanged(int slotIndex)
    {
        //다음 슬롯 확인
        for (int i = 0; i < WorkSlots.Length; i++)
        {
            //기존에 잠금 되어있는 슬롯들을 확인
            if (WorkSlots[i].slotState == WorkSlotState.LOCKED)
            {
                //만약 잠금 해제 되야하는 슬롯이라면?
                if (WorkSlots[i].SlotPurchasableLevel <= PlayerDataManager.Instance.GetLevelData().level)
                {
                    WorkSlots[i].slotState = WorkSlotState.SLOT_PURCHASABLE;
                    WorkSlots[i].UpdateUI();

                }
            }

            // Every slot's current state, not only the changed slot's, is copied into its record.
            // Any state at or after EMPTY marks the record as purchased.
            for (int j = 0; j < workSlotState.Count; j++)
            {
                if (workSlotState[j].WorkSlotIndex == WorkSlots[i].GetSlotIndex())
                {
                    workSlotState[j].slotState = WorkSlots[i].slotState;
                    if (workSlotState[j].slotState >= WorkSlotState.EMPTY)
                    {
                        workSlotState[j].IsPurchased = true;
                    }
                    break;
                }
            }

            Debug.Log(WorkSlots[i].GetSlotIndex() + "번 슬롯 상태 = " + WorkSlots[i].slotState);
        }

        // Written once, after all records are updated.
        SaveWorkSlotState();
    }

    public void Show()
    {
        UIController.Instance.AddUI(pair);
    }

    public void OpenBoxResultEvent(List<InventoryItemData> resultList, TreasureBoxRawData rawData)
    {
        // Opens the UI registered as "BoxOpenEvent", then starts the panel with the rewards and
        // the box's raw data.
        UIController.Instance.AddUI("BoxOpenEvent");
        boxOpenUI.StartEvent(resultList, rawData);
    }

    public void Exit()
    {
        UIController.Instance.CloseUI();
    }
}

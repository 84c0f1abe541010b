/*
 * Runs the workshop screen, which keeps a single worker job in sd_workState and saves it under
 * WorkshopStateKey. InitializeItems loads the saved job, finds the worker item whose ItemId
 * matches it, refreshes every item and the structure, and starts WorkChecker to tick the remaining
 * time. Item callbacks start, cancel, finish or pay to finish the job. Each callback changes
 * sd_workState, saves it and calls UpdateAllItem, so the other items switch between idle and
 * waiting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using _03_Scripts.Utils;
using UnityEngine;

public class UI_Workshop : MonoBehaviour {
    [SerializeField] private UI_WorkerItem[] workerItems;
    public Transform WorkerItemListRoot;

    public DS_Workshop workshopStructure;
    public const string WorkshopStateKey = "HXD2_WORKER_STATE_KEY";

    SD_WorkerState sd_workState;
    [SerializeField] UI_WorkerItem currentWorkerItem;

    StringBuilder sb = new StringBuilder();

    private void Awake() {
        // Items are collected in Awake so they exist before Start calls InitializeItems.
        workerItems = WorkerItemListRoot.GetComponentsInChildren<UI_WorkerItem>();
    }

    private void Start() {
        InitializeItems();
    }

    public void InitializeItems() {
        Load();
        foreach (var item in workerItems) {
            // Only an unfinished job claims an item; with no match, currentWorkerItem stays null
            // and WorkChecker ends at once.
            if (sd_workState != null && !sd_workState.IsEnd && sd_workState.item_id == item.ItemId) {
                currentWorkerItem = item;
            }
            // 노동자 고유 번호가 일치하는 놈 하나 찾기
        }

        UpdateAllItem();
        UpdateStructureState();
        StartCoroutine(WorkChecker());
    }

    private void Load() {
        // With no saved key, a fresh state is marked ended, which every later check treats as no
        // job.
        if (ES3.KeyExists(WorkshopStateKey)) {
            sd_workState = ES3.Load<SD_WorkerState>(WorkshopStateKey);
        } else {
            sd_workState = new SD_WorkerState();
            sd_workState.IsEnd = true;
        }
    }

    private void Save() {
        ES3.Save(WorkshopStateKey, sd_workState);
    }

    /// <summary>
    /// Adds the item's lumber and iron ore amounts to the asset totals and shows the same amounts
    /// in the reward panel.
    /// </summary>
    private void GetWorkReward(UI_WorkerItem item) {
        DataController.Instance.assets[AssetType.LUMBER] += item.InitLumberProductionAmount;
        DataController.Instance.assets[AssetType.IRONORE] += item.InitIronOreProductionAmount;

        var l = new List<InventoryItemData>();
        l.Add(new InventoryItemData(Prefixes.AssetItemIds[3], item.InitLumberProductionAmount));
        l.Add(new InventoryItemData(Prefixes.AssetItemIds[4], item.InitIronOreProductionAmount));

        UI_GetItemEventPanel.Instance.SetItemData(l.ToArray()).Show();
    }

    private void FinishWork() {
        workshopStructure.SetRemainTimeText(string.Empty);
        workshopStructure.UpdateWorkerState(WorkerState.NONE);
        // IsEnd must be set before UpdateAllItem so every item falls into the idle branch; the
        // Save that follows persists the ended state.
        sd_workState.IsEnd = true; // 선결조건
        currentWorkerItem = null;
        Save();
        UpdateAllItem();
    }

    /// <summary>
    /// Finishing clears the job first, then grants the reward from the item's own amounts.
    /// </summary>
    private void OnFinishRequest(UI_WorkerItem item) {
        FinishWork();
        GetWorkReward(item);
    }

    /// <summary>
    /// Cancelling ends the job after confirmation but grants no reward.
    /// </summary>
    private void OnCancelRequest(UI_WorkerItem item) {
        UI_ModalDialog.Instance
            .SetupDialog(
                TranslateTextDataManager.Instance.GetNonParamText("UI_TXT_TITLE_WORK_FINISHING"),
                TranslateTextDataManager.Instance.GetNonParamText("UI_TXT_CONTENT_WORK_CANCEL"),
                UI_ModalDialog.ModalDialogType.YES_NO)
            .OnPositiveClick(
                () => {
                    FinishWork();
                })
            .ShowDialog();
    }

    /// <summary>
    /// The price in the dialog is computed when the dialog opens. On confirm, the cost is computed
    /// again from the current time, checked against the gem balance and deducted before the job
    /// finishes with its reward.
    /// </summary>
    private void OnFinishImmediatelyRequest(UI_WorkerItem item) {
        UI_ModalDialog.Instance
            .SetupDialog(
                TranslateTextDataManager.Instance.GetNonParamText("UI_TXT_TITLE_WORK_FINISHING"),
                TranslateTextDataManager.Instance.GetText("UI_TXT_CONTENT_WORK_FINISH_IMMEDIATELY",
                    new string[] { sd_workState.GetInstantOpeningCost().ToString() }),
                UI_ModalDialog.ModalDialogType.YES_NO)
            .OnPositiveClick( // 완료
                () => {
                    if (DataController.Instance.assets[AssetType.GEM] >= sd_workState.GetInstantOpeningCost()) {
                        DataController.Instance.assets[AssetType.GEM] -= sd_workState.GetInstantOpeningCost();
                        OnFinishRequest(item);
                    } else {
                        ToastPopupManager.Instance.Show(
                            TranslateTextDataManager.Instance.GetNonParamText("UI_TXT_NEED_MORE_GEM"));
                    }
                })
            .ShowDialog();
    }

    private void OnStartWork(UI_WorkerItem item) {
        // A job starts only from an idle item. Its finish time is the server time plus
        // RunningTimeMin, so a 30-minute job started at 10:00 finishes at 10:30.
        if (item.workerState == WorkerState.NONE) {
            sd_workState = new SD_WorkerState();
            sd_workState.worker_id = item.WorkerId;
            sd_workState.item_id = item.ItemId;
            sd_workState.TotalRunningTimeMin = item.RunningTimeMin;
            sd_workState.startTime = ServerTimeUtils.Instance.GetTime();
            sd_workState.finishTime = ServerTimeUtils.Instance.GetTime().AddMinutes(item.RunningTimeMin);
            sd_workState.IsEnd = false;
            currentWorkerItem = item;

            workshopStructure.SetWorker(item.WorkerId);
            workshopStructure.UpdateWorkerState(WorkerState.WORKING);
            Save();
            UpdateAllItem();
            // A new WorkChecker is needed because the earlier one stops once no job is running.
            StartCoroutine(WorkChecker());
        } else {
            Debug.LogWarning("이미 작업중인 작업자 입니다.");
        }
    }

    /// <summary>
    /// The item holding the active job gets the state-bound Initialize overload. While that job's
    /// state ranks above NONE, the other items are set to WAIT_FOR_OTHER; everything else is idle.
    /// </summary>
    private void UpdateAllItem() {
        foreach (var item in workerItems) {
            if (sd_workState != null && !sd_workState.IsEnd && sd_workState.item_id == item.ItemId) {
                item.Initialize(sd_workState, OnStartWork, OnCancelRequest, OnFinishRequest,
                    OnFinishImmediatelyRequest);
                item.SetWorkerState(sd_workState.GetWorkerState());
                item.UpdateUI();
            } else if (sd_workState != null && !sd_workState.IsEnd && sd_workState.item_id != item.ItemId &&
                       sd_workState.GetWorkerState() > WorkerState.NONE) {
                item.Initialize(OnStartWork, OnCancelRequest, OnFinishRequest, OnFinishImmediatelyRequest);
                item.SetWorkerState(WorkerState.WAIT_FOR_OTHER);
                item.UpdateUI();
            } else {
                item.Initialize(OnStartWork, OnCancelRequest, OnFinishRequest, OnFinishImmediatelyRequest);
                item.SetWorkerState(WorkerState.NONE);
                item.UpdateUI();
            }
        }
    }

    /// <summary>
    /// Syncs the structure's worker and time text once at start-up, before WorkChecker takes over.
    /// </summary>
    private void UpdateStructureState() {
        if (sd_workState != null && currentWorkerItem != null) {
            var state = sd_workState.GetWorkerState();
            workshopStructure.SetWorker(currentWorkerItem.WorkerId);
            workshopStructure.UpdateWorkerState(state);
            switch (state) {
                case WorkerState.WORKING:
                    var remainTime = sd_workState.GetRemainWorkTime();
                    currentWorkerItem.UpdateTime(sd_workState.GetRemainWorkTime());
                    workshopStructure.SetRemainTimeText(remainTime);
                    break;
                case WorkerState.FINISHED:
                    currentWorkerItem.SetWorkerState(WorkerState.FINISHED);
                    workshopStructure.SetRemainTimeText("FINISHED!");
                    break;
                case WorkerState.WAIT_FOR_OTHER:
                    workshopStructure.SetRemainTimeText(string.Empty);
                    break;
                case WorkerState.NONE:
                    workshopStructure.SetRemainTimeText(string.Empty);
                    break;
            }
        }
    }

    /// <summary>
    /// Polls the job: while it is working, the time text refreshes about once a second. Polling
    /// stops on finish, on idle, or when there is no job or no current item.
    /// </summary>
    private IEnumerator WorkChecker() {
        var running = true;
        while (running) {
            if (sd_workState != null && currentWorkerItem != null) {
                var state = sd_workState.GetWorkerState();
                switch (state) {
                    case WorkerState.WORKING:
                        var remainTime = sd_workState.GetRemainWorkTime();
                        currentWorkerItem.UpdateTime(sd_workState.GetRemainWorkTime());
                        workshopStructure.SetRemainTimeText(remainTime);
                        // The one-second wait is followed by the loop's own one-frame yield.
                        yield return new WaitForSeconds(1f);
                        break;
                    case WorkerState.FINISHED:
                        currentWorkerItem.SetWorkerState(WorkerState.FINISHED);
                        workshopStructure.SetRemainTimeText("FINISHED!");
                        // Only the finished case also pushes the state to the structure, which was
                        // set to WORKING when the job began.
                        workshopStructure.UpdateWorkerState(WorkerState.FINISHED);
                        running = false;
                        break;
                    case WorkerState.WAIT_FOR_OTHER:
                        workshopStructure.SetRemainTimeText(string.Empty);
                        running = false;
                        break;
                    case WorkerState.NONE:
                        workshopStructure.SetRemainTimeText(string.Empty);
                        running = false;
                        break;
                }
            }
            else {
                running = false;
            }

            yield return null;
        }
    }
}

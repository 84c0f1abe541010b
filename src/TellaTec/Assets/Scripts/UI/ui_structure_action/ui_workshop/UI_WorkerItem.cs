/*
 * One worker row in the workshop. Initialize stores an optional running work state and four button
 * callbacks. SetWorkerState records the state and redraws, and UpdateUI picks which buttons show
 * and what the time label reads. Button clicks only forward this row to the stored callbacks; the
 * row itself never changes its own state.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 작업장의 노동자 한 줄. 작업 시작, 취소, 완료(보상 받기), 즉시 완료 버튼을 상태에 맞게 보여준다.
/// </summary>
public class UI_WorkerItem : MonoBehaviour {
    [Header("Data")]
    public string WorkerId;
    public string ItemId;
    public int RunningTimeMin;
    public int InitLumberProductionAmount;
    public int InitIronOreProductionAmount;

    [Header("UI")]
    public TextMeshProUGUI TimeText;
    public TextMeshProUGUI LumberAmountText;
    public TextMeshProUGUI IronOreAmountText;
    public Button StartButton;
    public Button CancelButton;
    public Button FinishButton;
    public Button FinishImmediatelyButton;

    public WorkerState workerState = WorkerState.NONE;

    private SD_WorkerState workState;
    private Action<UI_WorkerItem> onStart;
    private Action<UI_WorkerItem> onCancel;
    private Action<UI_WorkerItem> onFinish;
    private Action<UI_WorkerItem> onFinishImmediately;

    public void Initialize(Action<UI_WorkerItem> start, Action<UI_WorkerItem> cancel, Action<UI_WorkerItem> finish,
        Action<UI_WorkerItem> finishImmediately) {
        // This overload leaves workState null.
        Initialize(null, start, cancel, finish, finishImmediately);
    }

    /// <summary>
    /// 진행 중인 작업 정보와 버튼 콜백 설정
    /// </summary>
    public void Initialize(SD_WorkerState state, Action<UI_WorkerItem> start, Action<UI_WorkerItem> cancel,
        Action<UI_WorkerItem> finish, Action<UI_WorkerItem> finishImmediately) {
        workState = state;
        onStart = start;
        onCancel = cancel;
        onFinish = finish;
        onFinishImmediately = finishImmediately;
    }

    public void SetWorkerState(WorkerState state) {
        workerState = state;
        UpdateUI();
    }

    public void UpdateUI() {
        // The amount labels always show the fixed initial values, whatever the state.
        LumberAmountText.text = InitLumberProductionAmount.ToString();
        IronOreAmountText.text = InitIronOreProductionAmount.ToString();

        // WAIT_FOR_OTHER shows the start button disabled. WORKING shows cancel and finish-now, and
        // FINISHED shows only finish.
        StartButton.gameObject.SetActive(workerState == WorkerState.NONE || workerState == WorkerState.WAIT_FOR_OTHER);
        StartButton.interactable = workerState == WorkerState.NONE;
        CancelButton.gameObject.SetActive(workerState == WorkerState.WORKING);
        FinishImmediatelyButton.gameObject.SetActive(workerState == WorkerState.WORKING);
        FinishButton.gameObject.SetActive(workerState == WorkerState.FINISHED);

        switch (workerState) {
            case WorkerState.WORKING:
                // The remaining time comes from the stored work state; without one, a WORKING row
                // shows a blank label.
                UpdateTime(workState != null ? workState.GetRemainWorkTime() : string.Empty);
                break;
            case WorkerState.FINISHED:
                UpdateTime("FINISHED!");
                break;
            default:
                // Idle rows show the full run time, e.g. RunningTimeMin 90 gives 01:30:00. Because
                // hh is the hour of the day, 1500 minutes shows 01:00:00.
                UpdateTime(TimeSpan.FromMinutes(RunningTimeMin).ToString(@"hh\:mm\:ss"));
                break;
        }
    }

    /// <summary>
    /// 남은 작업 시간 표시
    /// </summary>
    public void UpdateTime(string time) {
        TimeText.text = time;
    }

    /// <summary>
    /// Each click handler passes this row to its callback and does nothing when no callback was
    /// set.
    /// </summary>
    public void OnStartButtonClick() {
        onStart?.Invoke(this);
    }

    public void OnCancelButtonClick() {
        onCancel?.Invoke(this);
    }

    public void OnFinishButtonClick() {
        onFinish?.Invoke(this);
    }

    public void OnFinishImmediatelyButtonClick() {
        onFinishImmediately?.Invoke(this);
    }
}

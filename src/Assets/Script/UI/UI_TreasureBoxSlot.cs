/*
 * Drives one treasure-box work slot: it holds a slot state and the box data that
 * TreasureBoxManager keeps for this slot's index, and redraws its images, texts and buttons to
 * match. The owner calls InitializeSlot to set the index, assigns slotState, then calls
 * SetSlotData. After that, clicks move the slot through purchase, box choice, timing and opening,
 * and each step ends in UpdateUI. While a box is inserted, a coroutine checks it once per second
 * and switches the slot to FINISHED when unlocking is done. State changes are reported through
 * OnSlotStateChanged and openings through OnBoxOpen, both with the slot index.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_TreasureBoxSlot : MonoBehaviour
{
    /// <summary>
    /// Set by the owner in InitializeSlot. It is used to look up this slot's box in
    /// TreasureBoxManager and is passed with every event.
    /// </summary>
    private int SlotIndex;

    [Header("Inspector Elements")]
    public Button SlotButton;
    public Button PurchaseButton;
    public Image SlotImage;
    public Image EmptySlotImage;
    public Image InfoTextBG;
    public TextMeshProUGUI InfoText;
    public AssetTypeImage CostImage;
    public TextMeshProUGUI CostText;
    public Image TreasureBoxImage;
    public UI_ItemLocker ItemLocker;

    [Header("Box States")]
    public int SlotPurchasableLevel = 99;
    [SerializeField]
    private int SlotCost = 100;

    //현재 슬롯의 상태 변수
    public WorkSlotState slotState;

    //보물상자 작업중일때의 변수
    private TreasureBoxData data;

    //슬롯이 정상적인 데이터를 가지고 있는지?
    private bool Initialized;

    //구매가 필요한 슬롯인지, 이미 구매됨
    private bool IsPurchased;

    //슬롯 스테이터스 변경 이벤트
    public System.Action<int> OnSlotStateChanged;

    //상자가 열림 이벤트 알림
    public System.Action<int> OnBoxOpen;

    /// <summary>
    /// Item id last picked in the selector. It is reset to empty when the selector opens and when
    /// the slot is cleared.
    /// </summary>
    private string currentSelectedItemId;

    /// <summary>
    /// Must run before the other calls. Until then GetSlotIndex returns -1, and OnEnable and
    /// OnApplicationFocus skip redrawing.
    /// </summary>
    public void InitializeSlot(int index)
    {
        SlotIndex = index;

        Initialized = true;
    }

    /// <summary>
    /// Stores the purchased flag, fetches any in-progress box for this slot, loads its data and
    /// sprite, and then redraws. When no box is found it only logs, and data stays null.
    /// </summary>
    public void SetSlotData(bool _IsPurchased)
    {
        this.IsPurchased = _IsPurchased;


        data = TreasureBoxManager.Instance.Find(SlotIndex);
        if (data == null)
        {
            Debug.Log(SlotIndex + "번 슬롯에는 작업중인 보물상자가 없습니다.");
        }
        else
        {
            data.LoadData();
            TreasureBoxImage.sprite = SpriteData.Instance.GetData(data.ToBaseItemData().ItemImageName);
        }

        // Written on every call so the price is ready whenever SLOT_PURCHASABLE shows CostText;
        // the other states hide it.
        CostText.text = SlotCost.ToString();
        UpdateUI();
    }

    public int GetSlotIndex()
    {
        if (Initialized)
        {
            return SlotIndex;
        }

        Debug.LogWarning("초기화 되지 않은 슬롯의 인덱스에 접근함.");
        return -1;
    }

    public void UpdateUI()
    {
        // Stops any tween left from an earlier draw, such as the endless shake of FINISHED, before
        // the new state is drawn.
        TreasureBoxImage.transform.DOComplete();
        TreasureBoxImage.transform.DOKill();

        {
            //저장된 데이터와 슬롯현황 일치시키기
            if (data != null)
            {
                //데이터가 비었는데 
                if (data.BoxId.Trim() == string.Empty)
                {
                    //보물상자가 UI에서 있는채로 종료된 경우 상자를 정리
                    if (IsPurchased && slotState > WorkSlotState.EMPTY)
                    {
                        // For example, a purchased slot restored as BOX_INSERTED whose box has an
                        // empty BoxId drops to EMPTY here, so an empty slot is drawn instead of a
                        // box.
                        slotState = WorkSlotState.EMPTY;
                    }
                }
            }
        }

        // Each case toggles the slot's parts and buttons for one state. LOCKED leaves CostImage,
        // CostText and InfoText as they were.
        switch(slotState)
        {
            case WorkSlotState.LOCKED:
                {
                    // A zero-duration DOColor tints the slot at once. Gray is used for slots that
                    // are not bought yet.
                    SlotImage.DOColor(Color.gray, 0.0f);
                    EmptySlotImage.gameObject.SetActive(false);
                    InfoTextBG.gameObject.SetActive(false);
                    TreasureBoxImage.gameObject.SetActive(false);
                    ItemLocker.gameObject.SetActive(true);

                    // Disabling the Button component keeps the slot visible but not clickable. The
                    // purchase button is shown but not interactable, and it carries the unlock
                    // level as its label.
                    SlotButton.enabled = false;
                    PurchaseButton.gameObject.SetActive(true);
                    PurchaseButton.interactable = false;
                    PurchaseButton.GetComponentInChildren<TextMeshProUGUI>().text = SlotPurchasableLevel + "레벨에 구매 가능";
                }
                break;
            case WorkSlotState.SLOT_PURCHASABLE:
                {
                    SlotImage.DOColor(Color.gray, 0.0f);
                    EmptySlotImage.gameObject.SetActive(false);
                    InfoTextBG.gameObject.SetActive(true);
                    CostImage.gameObject.SetActive(true);
                    CostText.gameObject.SetActive(true);
                    InfoText.gameObject.SetActive(false);
                    TreasureBoxImage.gameObject.SetActive(false);
                    ItemLocker.gameObject.SetActive(true);

                    // The slot button is off, so only the interactable purchase button can be
                    // clicked in this state.
                    SlotButton.enabled = false;
                    PurchaseButton.gameObject.SetActive(true);
                    PurchaseButton.interactable = true;
                    PurchaseButton.GetComponentInChildren<TextMeshProUGUI>().text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_PURCHASE");
                }
                break;
            case WorkSlotState.EMPTY:
                {
                    SlotImage.DOColor(Color.white, 0.0f);
                    EmptySlotImage.gameObject.SetActive(true);
                    InfoTextBG.gameObject.SetActive(false);
                    CostImage.gameObject.SetActive(false);
                    CostText.gameObject.SetActive(false);
                    InfoText.gameObject.SetActive(false);
                    TreasureBoxImage.gameObject.SetActive(false);
                    ItemLocker.gameObject.SetActive(false);

                    SlotButton.enabled = true;
                    PurchaseButton.gameObject.SetActive(false);
                }
                break;
            case WorkSlotState.BOX_INSERTED:
                {
                    SlotImage.DOColor(Color.white, 0.0f);
                    EmptySlotImage.gameObject.SetActive(false);
                    InfoTextBG.gameObject.SetActive(true);
                    CostImage.gameObject.SetActive(false);
                    CostText.gameObject.SetActive(false);
                    InfoText.gameObject.SetActive(true);
                    TreasureBoxImage.gameObject.SetActive(true);
                    ItemLocker.gameObject.SetActive(false);

                    SlotButton.enabled = true;
                    PurchaseButton.gameObject.SetActive(true);
                    PurchaseButton.interactable = true;
                    // While a box is inserted, the purchase button offers to finish the work
                    // early. OnSlotClick handles this case with the instant-open dialog.
                    PurchaseButton.GetComponentInChildren<TextMeshProUGUI>().text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TXT_TITLE_WORK_FINISHING");

                    //타이머 돌려야 할때
                    if (gameObject.activeSelf)
                    {
                        // StartCoroutine cannot run on an inactive object, so the timer only
                        // starts while active; OnEnable redraws and comes back here. Stopping
                        // first keeps a single timer running when UpdateUI is called repeatedly.
                        StopAllCoroutines();
                        StartCoroutine(UnlockTimeChecker());
                    }
                }
                break;
            case WorkSlotState.FINISHED:
                {
                    SlotImage.DOColor(Color.white, 0.0f);
                    EmptySlotImage.gameObject.SetActive(false);
                    InfoTextBG.gameObject.SetActive(true);
                    CostImage.gameObject.SetActive(false);
                    CostText.gameObject.SetActive(false);
                    InfoText.gameObject.SetActive(true);
                    InfoText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("TXT_TREASURE_WORK_FINISHED");
                    TreasureBoxImage.gameObject.SetActive(true);
                    ItemLocker.gameObject.SetActive(false);

                    SlotButton.enabled = true;
                    PurchaseButton.gameObject.SetActive(false);

                    //Shake동작
                    TreasureBoxImage.transform.DOComplete();
                    // Shakes the rotation for 0.3 s with strength 10 on each axis, 10 vibrations
                    // and randomness 90. It loops forever (-1) until UpdateUI or a click on the
                    // finished slot kills it.
                    TreasureBoxImage.transform.DOShakeRotation(0.3f, Vector3.one * 10.0f, 10, 90f).SetLoops(-1);
                }
                break;
            default:
                // Reached by any state value without a case above; nothing is redrawn.
                Debug.LogWarning("작업슬롯 디폴트 케이스");
                break;
        }
    }

    /// <summary>
    /// Redraws on reactivation so the state and the timer catch up with the time spent hidden.
    /// </summary>
    private void OnEnable()
    {
        if (Initialized)
        {
            UpdateUI();
        }
    }

    private void OnDisable()
    {
        // Stops the timer while hidden. OnEnable restarts it through UpdateUI.
        StopAllCoroutines();
    }

    /// <summary>
    /// Creates box data for box_id bound to this slot, shows its sprite, and sets BOX_INSERTED. It
    /// then notifies the owner, which saves the state, and the redraw starts the timer.
    /// </summary>
    public void TreasureBoxInsert(string box_id)
    {
        //데이터를 만들면 Manager에 등록되도록
        data = TreasureBoxManager.Instance.Instantiate(box_id, SlotIndex, false);
        TreasureBoxImage.sprite = SpriteData.Instance.GetData(data.ToBaseItemData().ItemImageName);

        slotState = WorkSlotState.BOX_INSERTED;

        //슬롯 상태가 변경됨 알림
        if (OnSlotStateChanged != null)
            OnSlotStateChanged(SlotIndex);

        UpdateUI();
    }

    /// <summary>
    /// Regaining focus redraws, which restarts the timer and refreshes the remaining time shown for
    /// an inserted box.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus && Initialized)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Writes the box's remaining time once per second while the slot is BOX_INSERTED. With no data
    /// there is nothing to time, so the slot is cleared instead.
    /// </summary>
    private IEnumerator UnlockTimeChecker()
    {
        if(data != null)
        {
            // 0. 만약 현재 상자가 시간을 카운팅 할 수 없는 상황(FINISHED이 아니고 홈이 아닌곳.)이라면 일단 한번 업데이트 해줌
            if(data.GetBoxState() != TreasureBoxData.BoxState.UNLOCK_FINISHED)
            {
                InfoText.text = data.GetRemainTime();
                yield return null;
            }
            
            while (slotState == WorkSlotState.BOX_INSERTED)
            {
                //만약 오픈이 불가능한 상태라면 
                if (data.GetBoxState() != TreasureBoxData.BoxState.UNLOCK_FINISHED)
                {
                    InfoText.text = data.GetRemainTime();
                }
                else
                {
                    // Setting FINISHED also ends this loop: after the one-second wait the while
                    // condition is false.
                    slotState = WorkSlotState.FINISHED;
                    UpdateUI();
                }
                yield return new WaitForSeconds(1f);
            }
        }
        else
        {
            Debug.LogError("상자가 작업중인것으로 되어있지만 데이터가 없습니다. 강제 삭제");
            // ClearSlot resets the slot to EMPTY, notifies the owner and redraws.
            ClearSlot();
        }
    }

    /// <summary>
    /// Chooses the action by state. Purchase and instant open ask for confirmation in a modal
    /// dialog, an empty slot opens the box selector, and a finished box is opened at once.
    /// </summary>
    public void OnSlotClick()
    {
        switch(slotState)
        {
            case WorkSlotState.LOCKED:
                {
                    ToastPopupManager.Instance.Show("아직 구매 할 수 없는 보물상자 작업대입니다.");
                }
                break;
            case WorkSlotState.SLOT_PURCHASABLE:
                {
                    // This check only decides whether to show the dialog. PurchaseSlot checks
                    // again by consuming the gems, so a balance that dropped in between is still
                    // refused.
                    if (DataController.Instance.assets[AssetType.GEM] >= SlotCost)
                    {
                        UI_ModalDialog.Instance.SetupDialog("보물상자 작업대 구매", "이 작업대를 구매하시겠습니까?",
                            UI_ModalDialog.ModalDialogType.YES_NO)
                            .OnPositiveClick(() =>
                            {
                                PurchaseSlot();
                            }).ShowDialog();
                    }
                    else
                    {
                        ToastPopupManager.Instance.Show(GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TXT_NEED_MORE_GEM"));
                    }
                }
                break;
            case WorkSlotState.EMPTY:
                {
                    currentSelectedItemId = string.Empty;

                    // The selector lists only treasure boxes and hands the pick to OnItemSelected.
                    UI_ItemSelector.Instance.Initialize()
                        .AddItemFilter(ItemType.TREASURE_BOX)
                        .AddItemSelectedCallback(OnItemSelected)
                        .Show(); //보물상자만
                }
                break;
            case WorkSlotState.BOX_INSERTED:
                {
                    // This cost is only for the dialog text. InstantOpen computes the cost again
                    // at confirmation, and that is the amount charged.
                    var cost = data.GetInstantOpeningCost();

                    UI_ModalDialog.Instance.SetupDialog(
                        "보물상자 즉시 열기",
                        cost + "개의 보석을 사용하여 즉시 여시겠습니까?",
                        UI_ModalDialog.ModalDialogType.YES_NO
                        ).OnPositiveClick(() =>
                        {
                            InstantOpen();
                        }).ShowDialog();
                }
                break;
            case WorkSlotState.FINISHED:
                {
                    //쉐이킹을 끝내고
                    TreasureBoxImage.transform.DOKill();
                    TreasureBoxImage.transform.DOComplete();
                    // The looping shake leaves the box at some angle. A zero-duration rotate snaps
                    // it back upright before opening.
                    TreasureBoxImage.transform.DORotate(Vector3.zero, 0.0f);
                    //상자 유리 깨내
                    Open();
                }
                break;
        }
    }

    /// <summary>
    /// Consume reports whether the gems were spent. Only then is the box opened, whatever time it
    /// has left.
    /// </summary>
    private void InstantOpen()
    {
        var cost = data.GetInstantOpeningCost();

        if (DataController.Instance.assets.Consume(AssetType.GEM, cost))
        {
            //즉시 열기
            Open();
        }
        else
        {
            ToastPopupManager.Instance.Show("보석이 부족합니다.");
        }
    }

    /// <summary>
    /// Looks up the picked item to name it in the confirmation dialog. On confirm it inserts the
    /// box, then refreshes and closes the selector; an unknown id only shows an error toast.
    /// </summary>
    private void OnItemSelected(string item_id)
    {
        currentSelectedItemId = item_id;
        var item = GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(item_id);

        if (item != null)
        {
            UI_ModalDialog.Instance.SetupDialog(
                "보물상자 열기",
                "[" + GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(item.NameTextId) + "]의 열기 작업을 시작할까요?",
                UI_ModalDialog.ModalDialogType.YES_NO)
                .OnPositiveClick(() =>
                {
                    TreasureBoxInsert(item_id);
                    UI_ItemSelector.Instance.UpdateUI();
                    UI_ItemSelector.Instance.Close();
                }).ShowDialog();
        }
        else
        {
            ToastPopupManager.Instance.Show("오류 발생");
        }
    }

    /// <summary>
    /// The state becomes EMPTY at once, but the redraw and the owner notification wait for the
    /// locker's unlock callback, so the unlock visual plays before the empty slot appears.
    /// </summary>
    public void PurchaseSlot()
    {
        if (DataController.Instance.assets.Consume(AssetType.GEM, SlotCost))
        {
            slotState = WorkSlotState.EMPTY;
            ItemLocker.Unlock(() =>
            {
                UpdateUI();

                //슬롯 상태가 변경됨 알림
                if (OnSlotStateChanged != null)
                    OnSlotStateChanged(SlotIndex);
            });
        }
        else
        {
            ToastPopupManager.Instance.Show("보석이 부족합니다.");
        }
    }

    /// <summary>
    /// Only states ordered at or after EMPTY are reset and reported. Earlier states such as LOCKED
    /// keep their state, but every call still redraws.
    /// </summary>
    private void ClearSlot()
    {
        if (slotState >= WorkSlotState.EMPTY)
        {
            //슬롯 상태를 비우기 상태로 변경
            slotState = WorkSlotState.EMPTY;
            data = null;
            currentSelectedItemId = string.Empty;

            //슬롯 상태가 변경됨 알림
            if (OnSlotStateChanged != null)
                OnSlotStateChanged(SlotIndex);
        }

        UpdateUI();
    }

    /// <summary>
    /// Asks TreasureBoxManager to open the box by UID. A non-null result is the reward list; a null
    /// result only logs and leaves the slot unchanged. data must be non-null here, since its UID is
    /// read.
    /// </summary>
    public void Open()
    {
        //상자 리워드 획득
        var result = TreasureBoxManager.Instance.TreasureBoxOpen(data.UID);

        if (result != null)
        {
            //상자 열기 이벤트 알림
            if (OnBoxOpen != null)
                OnBoxOpen(SlotIndex);

            // Reads data, which ClearSlot sets to null, so this call must stay before the clear.
            UI_TreasureRoom.Instance.OpenBoxResultEvent(result, data.GetTreasureData());

            //슬롯 데이터 삭제
            ClearSlot();
        }
        else
        {
            Debug.LogError("상자 열기 실패!(null)");
        }
    }
}

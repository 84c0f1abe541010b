/*
 * Binds one quest checker to a list row. Awake loads its progress; each enable, and each claim,
 * then refreshes the text, button and progress bar. UpdateUI resets the quest if the manager
 * reports its reset time, re-checks progress, then picks one state: locked (feature not available,
 * or dungeon structure not past APEAR), in progress (move button), completed (receive button) or
 * finished (completed panel). The single button claims the reward when the quest is completed and
 * otherwise opens QuestAreaNode.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_DailyQuestListItem : MonoBehaviour 
{
    public Button MoveAndReceiveButton;
    public UI_GageBar ProgressBar;
    public Image IconImage;
    public TextMeshProUGUI QuestContentsText;

    public GameObject CompletedPanel;
    public bool UseMoveButton = true;

    public BaseQuestChecker QuestChecker; // 보상, 체크 모두들어가있음
    public TranslateTextData QuestContentTextData; // 퀘스트 내용 텍스트
    public UI_CanvasCameraPair QuestAreaNode; // 이동차 UI

    public BaseDungeonStructure TargetDungeonStructure;
    public FunctionAvailableChecker TargetChecker;

    public TranslateTextData ReceiveTextData;
    public TranslateTextData MoveTextData;

    public Sprite CompletedButtonSprite;
    public Sprite NotCompletedButtonSprite;

    /// <summary>
    /// Makes UpdateUI calls that come before Awake has loaded progress do nothing.
    /// </summary>
    private bool Initialized = false;

    private void Awake()
    {
        QuestChecker.LoadProgress();
        Initialized = true;
        ProgressBar.ShowText = true;
        UpdateUI();
    }

    private void OnEnable()
    {
        UpdateUI();
    }

    private void OnDestroy()
    {
    }

    public void UpdateUI()
    {
        if(Initialized == false)
        {
            return;
        }
        // At reset time the stored count and reward flag are cleared and saved before the check
        // runs.
        if(Singleton<DailyQuestManager>.Instance != null && Singleton<DailyQuestManager>.Instance.CheckResetTime())
        {
            QuestChecker.InitializeQuestProgress();
        }

        QuestChecker.CheckQuest();

        QuestContentsText.text = QuestContentTextData.GetTranslatedText();

        // Both lock branches return early, so the progress bar keeps whatever it showed before.
        if (TargetChecker != null && TargetChecker.Enable == false)
        {
            MoveAndReceiveButton.image.sprite = NotCompletedButtonSprite;
            CompletedPanel.gameObject.SetActive(false);
            MoveAndReceiveButton.interactable = false;
            MoveAndReceiveButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = MoveTextData.GetTranslatedText();
            return;
        }
        else if (TargetDungeonStructure != null && TargetDungeonStructure.stateData.currentState <= StructureState.APEAR)
        {
            MoveAndReceiveButton.image.sprite = NotCompletedButtonSprite;
            CompletedPanel.gameObject.SetActive(false);
            MoveAndReceiveButton.interactable = false;
            MoveAndReceiveButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = MoveTextData.GetTranslatedText();
            return;
        }
        else if (QuestChecker.IsFinished() == false)
        {
            if(QuestChecker.IsQuestCompleted() == false)
            {
                // The move button follows UseMoveButton; the receive button below is always
                // clickable.
                MoveAndReceiveButton.interactable = UseMoveButton;
                Debug.Log("퀘스트 진행 중");
                CompletedPanel.gameObject.SetActive(false);
                MoveAndReceiveButton.image.sprite = NotCompletedButtonSprite;
                MoveAndReceiveButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = MoveTextData.GetTranslatedText();
            }
            else
            {
                Debug.Log("퀘스트 완수 됨");
                MoveAndReceiveButton.interactable = true;
                CompletedPanel.gameObject.SetActive(false);
                MoveAndReceiveButton.image.sprite = CompletedButtonSprite;
                MoveAndReceiveButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = ReceiveTextData.GetTranslatedText();
            }
        }
        else
        {
            // Finished: only the completed panel is shown; the button is left as it was.
            SetFinish();
        }

        // Passes the raw count and target, unclamped, with text such as "2 / 3".
        ProgressBar.SetData(QuestChecker.GetProgressData().CompletedCount, QuestChecker.GetProgressData().ProgressRepeatCount, QuestChecker.GetProgressData().CompletedCount + " / " + QuestChecker.GetProgressData().ProgressRepeatCount);

    }

    public void SetFinish()
    {
        Debug.Log("퀘스트 완료!");
        CompletedPanel.gameObject.SetActive(true);
    }

    public void OnMoveAndReceiveButtonClick()
    {
        // Re-checks live progress, so the reward is claimed only while the target is met and
        // unclaimed.
        if(QuestChecker.IsQuestCompleted())
        {
            QuestChecker.RewaredReceive();
            UpdateUI();
        }
        else
        {
            // Not claimable: the click opens the quest's area UI instead.
            Singleton<UIController>.Instance.AddUI(QuestAreaNode);
        }
    }
} 

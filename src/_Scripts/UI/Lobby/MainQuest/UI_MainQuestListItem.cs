/*
 * Shows one main quest row: an icon for the stage's victory condition, the stage number, the
 * objective text and up to two rewards, plus one button that either opens stage selection or takes
 * the reward. The button's look comes from QuestManager's saved state each time UpdateUI runs, so
 * Setup and every click end by calling it. Taking a reward marks it received, adds both rewards to
 * the inventory, shows them in the get-item panel and raises OnRewardReceived with the quest.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_MainQuestListItem : MonoBehaviour
{
    public Image QuestTypeIcon;

    public TextMeshProUGUI StageText;
    public TextMeshProUGUI StageMissionText;

    public UI_ItemInfoItem[] RewardInfoArr;

    public Button MoveAndRewardButton;
    public Sprite MoveButtonSprite;
    public Sprite RewardButtonSprite;

    QuestItemData currentQuest;

    public Action<QuestItemData> OnRewardReceived;

    private void Awake()
    {
        // Wired once in Awake, so Setup can run repeatedly on a reused row without adding more
        // listeners.
        MoveAndRewardButton.onClick.AddListener(OnMoveAndRewardButtonClick);
    }

    public void Setup(QuestItemData questData, Transform minipoupParent)
    {
        currentQuest = questData;

        StageData stageData = GameDatabase<StageData, StageDataManager>.Instance.GetObject(questData.QuestStageId);

        switch (stageData.victoryCondition)
        {
            case VictoryCondition.WAVE_CLEAR:
                QuestTypeIcon.sprite = Singleton<SpriteData>.Instance.GetData("IconWaveClear");
                break;
            case VictoryCondition.ORB_CHARGE:
                QuestTypeIcon.sprite = Singleton<SpriteData>.Instance.GetData("IconOrbCharge");
                break;
            case VictoryCondition.BOSS_KILL:
                QuestTypeIcon.sprite = Singleton<SpriteData>.Instance.GetData("IconBossKill");
                break;
            // Other conditions leave whatever sprite the icon already had, including one from a
            // previous Setup.
            default:
                break;
        }

        StageText.text = "STAGE " + stageData.StageNumber;
        StageMissionText.text = questData.GetObjectiveText();

        // RewardInfoArr needs at least two entries; each slot is hidden when its reward is null.
        if (questData.Reward_1 != null)
        {
            RewardInfoArr[0].gameObject.SetActive(true);
            RewardInfoArr[0].SetItemData(questData.Reward_1);
            RewardInfoArr[0].DisplayParent = minipoupParent;
        }
        else
        {
            RewardInfoArr[0].gameObject.SetActive(false);
        }

        if (questData.Reward_2 != null)
        {
            RewardInfoArr[1].gameObject.SetActive(true);
            RewardInfoArr[1].SetItemData(questData.Reward_2);
            RewardInfoArr[1].DisplayParent = minipoupParent;
        }
        else
        {
            RewardInfoArr[1].gameObject.SetActive(false);
        }

        UpdateUI();
    }

    /// <summary>
    /// Three states: not completed shows an active move button; completed with the reward pending
    /// shows an active reward button; completed and received shows the reward button disabled. The
    /// label is the text component on the button's first child.
    /// </summary>
    public void UpdateUI()
    {
        if (GameDatabase<QuestItemData, QuestManager>.Instance.IsQuestCompleted(currentQuest.DataID))
        {
            MoveAndRewardButton.image.sprite = RewardButtonSprite;
            MoveAndRewardButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_REWARD_RECEIVE");

            if (GameDatabase<QuestItemData, QuestManager>.Instance.IsRewardReceived(currentQuest.DataID))
            {
                MoveAndRewardButton.interactable = false;
            }
            else
            {
                MoveAndRewardButton.interactable = true;
            }
        }
        else
        {
            MoveAndRewardButton.image.sprite = MoveButtonSprite;
            MoveAndRewardButton.interactable = true;
            MoveAndRewardButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TEXT_MOVE");
        }
    }

    public void OnMoveAndRewardButtonClick()
    {
        if (GameDatabase<QuestItemData, QuestManager>.Instance.IsQuestCompleted(currentQuest.DataID))
        {
            if (!GameDatabase<QuestItemData, QuestManager>.Instance.IsRewardReceived(currentQuest.DataID))
            {
                Debug.Log("퀘스트 보상 받음!");

                // The reward is marked received and the progress saved before the items are
                // granted.
                GameDatabase<QuestItemData, QuestManager>.Instance.SetRewardReceived(currentQuest.DataID);

                // The panel is cleared first so it lists only this quest's rewards.
                Singleton<UI_GetItemEventPanel>.Instance.ClearItemList();

                if (currentQuest.Reward_1 != null)
                {
                    Singleton<ItemInventory>.Instance.AddItem(currentQuest.Reward_1);
                    Singleton<UI_GetItemEventPanel>.Instance.AddItemData(currentQuest.Reward_1);
                }

                if (currentQuest.Reward_2 != null)
                {
                    Singleton<ItemInventory>.Instance.AddItem(currentQuest.Reward_2);
                    Singleton<UI_GetItemEventPanel>.Instance.AddItemData(currentQuest.Reward_2);
                }

                Singleton<UI_GetItemEventPanel>.Instance.Show(null);
                OnRewardReceived?.Invoke(currentQuest); 
            }
        }
        else
        {
            // An incomplete quest opens the story mode selection UI found in the scene.
            Singleton<UIController>.Instance.AddUI(FindObjectOfType<UI_StoryModeSelectManager>().pair);
        }

        // Refreshes the button, so a reward just taken leaves it disabled.
        UpdateUI();
    }
}

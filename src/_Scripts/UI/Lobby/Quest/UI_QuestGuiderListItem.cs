/*
 * Shows one row of the quest guider: SetData loads the quest by id and shows its title on a
 * background colored by quest type. Clicking the row opens the quest guide panel on the tab for
 * that type.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UI_QuestGuiderListItem : ListItemObject
{
    public Image ItemBG;
    public TextMeshProUGUI QuestTitle;

    public string QuestId;

    QuestItemData currentQuest;

    public override void OnPointerClick(PointerEventData eventData)
    {
        if(Singleton<UI_QuestGuidePanel>.Instance != null)
        {
            // Tabs map by type: main 0, sub 1, daily 2, event 3; any other type opens nothing.
            switch(currentQuest.questType)
            {
                case QuestTypes.MAIN_QUEST:
                    Singleton<UI_QuestGuidePanel>.Instance.Show(0);
                    break;

                case QuestTypes.SUB_QUEST:
                    Singleton<UI_QuestGuidePanel>.Instance.Show(1);
                    break;

                case QuestTypes.DAILY_QUEST:
                    Singleton<UI_QuestGuidePanel>.Instance.Show(2);
                    break;

                case QuestTypes.EVENT_QUEST:
                    Singleton<UI_QuestGuidePanel>.Instance.Show(3);
                    break;
            }
        }
    }

    /// <summary>
    /// count is not used; currentQuest comes from the quest database by id.
    /// </summary>
    public override void SetData(string id, int count)
    {
        QuestId = id;
        currentQuest = GameDatabase<QuestItemData, QuestManager>.Instance.GetObject(id);
        UpdateUI();
    }

    public override void UpdateUI()
    {
        QuestTitle.text = currentQuest.GetTitleText();

        // Main is red, sub blue and daily yellow; other types keep the current color.
        switch (currentQuest.questType)
        {
            case QuestTypes.MAIN_QUEST:
                ItemBG.color = Color.red;
                break;

            case QuestTypes.SUB_QUEST:
                ItemBG.color = Color.blue;
                break;

            case QuestTypes.DAILY_QUEST:
                ItemBG.color = Color.yellow;
                break;

            default:
                break;
        }
    }
}

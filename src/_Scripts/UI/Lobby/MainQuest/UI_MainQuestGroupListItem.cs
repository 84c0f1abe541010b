/*
 * Shows one episode sub-stage in the main quest list: a background sprite and name taken from the
 * stage's background id, with an 'episode-sub' label, followed by that sub-stage's quests. The
 * fixed ItemList slots are filled from the quest list in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_MainQuestGroupListItem : MonoBehaviour
{
    public Image SubStageBackgroundImage;
    public TextMeshProUGUI SubStageText;

    private int EpisodeId;
    private int SubId;

    public List<UI_MainQuestListItem> ItemList = new List<UI_MainQuestListItem>();

    public void Setup(int episode_id, int sub_id, Transform minipopupParent)
    {
        StageData data = GameDatabase<StageData, StageDataManager>.Instance.GetStageData(episode_id, sub_id);
        SubStageBackgroundImage.sprite = Singleton<SpriteData>.Instance.GetData("BGINFO_" + data.StageBackgroundID);
        SubStageText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_BG_NAME_" + data.StageBackgroundID) + " " + data.EpisodeID + "-" + data.EpisodeSubID;

        List<QuestItemData> questList = GameDatabase<QuestItemData, QuestManager>.Instance.GetQuestListByEpisodeAndSubId(episode_id, sub_id);
        // Slots past the quest count are hidden, and quests past the slot count are not shown;
        // with 3 slots and 2 quests, slots 0 and 1 are set up and slot 2 is hidden.
        for (int i = 0; i < ItemList.Count; i++)
        {
            bool hasQuest = i < questList.Count;
            ItemList[i].gameObject.SetActive(hasQuest);
            if (hasQuest)
                ItemList[i].Setup(questList[i], minipopupParent);
        }
    }
}

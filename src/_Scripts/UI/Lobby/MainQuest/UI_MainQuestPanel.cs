/*
 * Fills the quest list with one group per playable episode and sub-stage when the panel starts,
 * using the limits from GameProgressManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MainQuestPanel : MonoBehaviour
{
    public UI_MainQuestGroupListItem mainQuestGroupItemPrefab;
    public Transform QuestListRoot;

    List<UI_MainQuestGroupListItem> QuestGroupList = new List<UI_MainQuestGroupListItem>();

    void Start()
    {
        // Loop indexes start at 0 but ids start at 1: limits of 2 and 3 create six groups, 1-1
        // through 2-3, each given this panel's transform as the parent for reward popups.
        for (int i = 0; i < GameDatabase<GameProgressData, GameProgressManager>.Instance.PlayableEpisodeLimit; i++)
        {
            for (int j = 0; j < GameDatabase<GameProgressData, GameProgressManager>.Instance.PlayableSubStageLimit; j++)
            {
                UI_MainQuestGroupListItem go = Instantiate(mainQuestGroupItemPrefab);
                go.transform.SetParent(QuestListRoot, false);
                go.transform.localScale = Vector3.one;

                go.Setup(i + 1, j + 1, transform);

                QuestGroupList.Add(go);
            }
        }
    }
}

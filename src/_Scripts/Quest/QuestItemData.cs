/*
 * Holds one quest row: its type, target stage, text ids for title, objective and description,
 * begin, finish and per-wave dialogue ids, and up to two rewards. The text getters turn the stored
 * ids into translated strings through the text database. GetWaveDialogueId looks up the dialogue
 * to play after a given wave and returns -1 when none is set. ParamToWaveDialogueId parses a
 * 'wave:dialogue' string into a pair.
 */
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class QuestItemData : DatabaseObject
{
    public QuestTypes questType;
    public QuestTriggerConditions questTriggerCondition;
    public string QuestStageId;
    public string QuestTitleTextId;
    public string QuestObjectiveTextId;
    public string QuestDescTextId;

    public int QuestBeginDialogueId;
    public int QuestFinishDialogueId;

    public bool ForceMoveToLobbyOnClear;

    /// <summary>
    /// Keyed by wave number; QuestManager fills only waves 1 and 2, and only with positive ids.
    /// </summary>
    public Dictionary<int, int> DialogueIdAfterWaveClear;

    public QuestManager Manager;

    public bool ShowQuestTitle;

    public InventoryItemData Reward_1;
    public InventoryItemData Reward_2;

    public QuestItemData()
    {

    }

    public QuestItemData(string quest_id, QuestManager manager)
    {
        DataID = quest_id;
        Manager = manager;
    }

    public string GetTitleText()
    {
        return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(QuestTitleTextId);
    }

    public string GetDescText()
    {
        return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(QuestDescTextId);
    }

    public string GetObjectiveText()
    {
        return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(QuestObjectiveTextId);
    }

    public int GetWaveDialogueId(int waveIndex)
    {
        Debug.Log("Get wave Dialogue id : " + waveIndex);

        if (DialogueIdAfterWaveClear.ContainsKey(waveIndex))
        {
            return DialogueIdAfterWaveClear[waveIndex];
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Example: '2:105' gives (2, 105). A string without exactly one colon, or with a non-integer
    /// part, logs an error and returns the default pair (0, 0).
    /// </summary>
    public static KeyValuePair<int, int> ParamToWaveDialogueId(string dataString)
    {
        KeyValuePair<int, int> result = new KeyValuePair<int, int>();

        string str = dataString;
        string[] arr = str.Split(':');

        if (arr.Length != 2)
        {
            Debug.LogError("웨이브/다이얼로그 텍스트 구조 오류 = " + str);
        }
        else
        {
            int index;
            int dialogueId;

            if (!int.TryParse(arr[1], out dialogueId))
                Debug.LogError("웨이브/다이얼로그 텍스트 오류 = " + str);
            else
            {
                if (int.TryParse(arr[0], out index))
                {
                    result = new KeyValuePair<int, int>(index, dialogueId);
                }
                else
                {
                    Debug.LogError("웨이브/다이얼로그 텍스트 오류 = " + str);
                }
            }
        }

        return result;
    }
}

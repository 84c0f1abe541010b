/*
 * Builds the quest database from JSON rows and keeps each quest's completion and reward state,
 * persisted with ES3 as one dictionary keyed by quest id. On Awake it loads saved progress, maps
 * every quest's stage id to its quest id, and adds an empty progress entry for any quest without
 * one. Finishing a quest or taking its reward updates the matching entry and saves the whole
 * dictionary. Lookups by stage go through QuestByStageDic, while list views filter quests by their
 * stage's episode and sub ids.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SD_QuestProgressDataItem
{
    public string QuestId;
    public bool IsCompleted;
    public bool IsRewardReceived;

    public SD_QuestProgressDataItem()
    {

    }

    public SD_QuestProgressDataItem(string quest_id, bool completed, bool reward_received)
    {
        QuestId = quest_id;
        IsCompleted = completed;
        IsRewardReceived = reward_received;
    }

    /// <summary>
    /// Resolves QuestId through the quest database instance rather than through a stored manager
    /// reference.
    /// </summary>
    public QuestItemData GetQuestData()
    {
        return GameDatabase<QuestItemData, QuestManager>.Instance.GetObject(QuestId);
    }

    public bool GetCompleted()
    {
        Debug.Log(QuestId + " 퀘스트 완료여부 : " + IsCompleted);
        return IsCompleted;
    }

    public void Complete()
    {
        IsCompleted = true;
    }

    public void RewardReceive()
    {
        IsRewardReceived = true;
    }
}

public class QuestManager : GameDatabase<QuestItemData, QuestManager>
{
    private const string KeyQuestProgress = "HXD_QUEST_PROGRESS_DATA";

    private bool QuestInitialized;

    public Dictionary<string, string> QuestByStageDic = new Dictionary<string, string>();
    /// <summary>
    /// Replaced wholesale by LoadQuestProgress, so references taken to the old dictionary go stale.
    /// </summary>
    public Dictionary<string, SD_QuestProgressDataItem> QuestProgressDic = new Dictionary<string, SD_QuestProgressDataItem>();  

    protected override QuestItemData MakeDataObject(JSONObject jsonObj)
    {
        QuestItemData data = new QuestItemData(jsonObj.GetString("QUEST_ID"), this);

        // A QUEST_TYPE that is not a QuestTypes name makes Enum.Parse throw, aborting this row.
        data.questType = (QuestTypes)System.Enum.Parse(typeof(QuestTypes), jsonObj.GetString("QUEST_TYPE"));

        data.QuestStageId = jsonObj.GetString("QUEST_STAGE_ID");
        data.QuestTitleTextId = jsonObj.GetString("QUEST_TITLE_TEXT_ID");
        data.QuestDescTextId = jsonObj.GetString("QUEST_DESC_TEXT_ID");
        data.QuestObjectiveTextId = jsonObj.GetString("QUEST_OBJECTIVE_TEXT_ID");

        data.QuestBeginDialogueId = (int)jsonObj.GetNumber("QUEST_BEGIN_DIALOGUE_ID");
        data.QuestFinishDialogueId = (int)jsonObj.GetNumber("QUEST_FINISH_DIALOGUE_ID");

        data.ForceMoveToLobbyOnClear = jsonObj.GetBoolean("FORCE_MOVE_TO_LOBBY_ON_CLEAR");
        data.ShowQuestTitle = jsonObj.GetBoolean("SHOW_QUEST_TITLE");

        data.DialogueIdAfterWaveClear = new Dictionary<int, int>();
        // Only positive ids are stored, so zero or a negative id means no dialogue, and
        // GetWaveDialogueId returns -1 for that wave.
        if ((int)jsonObj.GetNumber("AFTER_WAVE_1_CLEAR_DIALOGUE_ID") > 0)
            data.DialogueIdAfterWaveClear.Add(1, (int)jsonObj.GetNumber("AFTER_WAVE_1_CLEAR_DIALOGUE_ID"));

        if ((int)jsonObj.GetNumber("AFTER_WAVE_2_CLEAR_DIALOGUE_ID") > 0)
            data.DialogueIdAfterWaveClear.Add(2, (int)jsonObj.GetNumber("AFTER_WAVE_2_CLEAR_DIALOGUE_ID"));

        // A blank or whitespace-only reward id leaves the reward null, which the quest list shows
        // as a hidden reward slot; the same rule applies to the second reward.
        string ItemID_1 = jsonObj.GetString("REWARD_ITEM_ID_1").Trim();
        if (ItemID_1 != string.Empty)
        {
            data.Reward_1 = new InventoryItemData();
            data.Reward_1.ItemId = ItemID_1;
            data.Reward_1.Count = (int)jsonObj.GetNumber("REWARD_ITEM_COUNT_1");
        }
        else
        {
            data.Reward_1 = null;
        }

        string ItemID_2 = jsonObj.GetString("REWARD_ITEM_ID_2").Trim();
        if (ItemID_2 != string.Empty)
        {
            data.Reward_2 = new InventoryItemData();
            data.Reward_2.ItemId = ItemID_2;
            data.Reward_2.Count = (int)jsonObj.GetNumber("REWARD_ITEM_COUNT_2");
        }
        else
        {
            data.Reward_2 = null;
        }

        return data;
    }

    protected override void Awake()
    {
        // InitializeQuest reads database, so it runs after the base Awake; its flag turns any
        // later call into a no-op.
        base.Awake();
        InitializeQuest();
    }

    public void InitializeQuest()
    {
        if (QuestInitialized)
        {
            return;
        }

        // Progress loads before missing entries are added, so fresh entries never overwrite saved
        // state.
        LoadQuestProgress();

        foreach (var item in database)
        {
            // A quest whose stage is unknown only logs an error and is still mapped by its stage
            // id.
            if (GameDatabase<StageData, StageDataManager>.Instance.GetObject(item.Value.QuestStageId) == null)
            {
                UnityEngine.Debug.LogError("퀘스트 ID " + item.Key + "의 타겟 스테이지 정보 [" + item.Value.QuestStageId + "]가 존재하지 않습니다.");
            }

            // Each stage id may hold one quest: a second quest on the same stage makes Add throw,
            // which stops initialization before the flag is set.
            QuestByStageDic.Add(item.Value.QuestStageId, item.Key);
        }

        CheckMainQuestProgressData();

        QuestInitialized = true;
    }

    /// <summary>
    /// Unknown ids log an error and report false, the same result as an incomplete quest.
    /// </summary>
    public bool IsQuestCompleted(string quest_id)
    {
        if (QuestProgressDic.ContainsKey(quest_id))
        {
            return QuestProgressDic[quest_id].GetCompleted();
        }

        Debug.LogError("존재하지 않는 퀘스트ID로 퀘스트 완료여부를 체크함!");
        return false;
    }

    public bool IsRewardReceived(string quest_id)
    {
        if (QuestProgressDic.ContainsKey(quest_id))
        {
            return QuestProgressDic[quest_id].IsRewardReceived;
        }

        Debug.LogError("존재하지 않는 퀘스트ID로 퀘스트 보상 수령 여부를 체크함!");
        return false;
    }

    public List<QuestItemData> GetQuestListByEpisodeAndSubId(int episode_id, int sub_id)
    {
        List<QuestItemData> result = new List<QuestItemData>();

        // Checks every quest's stage and keeps those whose episode id and sub id both match.
        foreach (var item in database)
        {
            StageData stageData = GameDatabase<StageData, StageDataManager>.Instance.GetObject(item.Value.QuestStageId);
            if (stageData.EpisodeID == episode_id && stageData.EpisodeSubID == sub_id)
            {
                result.Add(item.Value);
            }
        }

        return result;
    }

    /// <summary>
    /// Saves the whole dictionary even when the id is unknown and nothing changed.
    /// </summary>
    public void FinishQuest(string quest_id)
    {
        if (QuestProgressDic.ContainsKey(quest_id))
        {
            QuestProgressDic[quest_id].Complete();

            foreach (var item in QuestProgressDic)
            {
                Debug.Log("퀘스트 진행 정보 [" + item.Key + "] " + item.Value.GetCompleted());
            }
        }
        else
        {
            Debug.LogError(quest_id + "퀘스트 정보가 존재하지 않아 완료를 할 수 없습니다.");
        }

        SaveQuestProgress();
    }

    /// <summary>
    /// Marks the reward taken only for a completed quest; otherwise it logs an error, yet it still
    /// saves.
    /// </summary>
    public void SetRewardReceived(string quest_id)
    {
        if (QuestProgressDic.ContainsKey(quest_id))
        {
            if (QuestProgressDic[quest_id].IsCompleted)
            {
                QuestProgressDic[quest_id].RewardReceive();
            }
            else
            {
                UnityEngine.Debug.LogError("완료되지 않은 퀘스트입니다. 보상을 받을 수 없습니다. : " + quest_id);
            }
        }
        else
        {
            Debug.LogError(quest_id + "퀘스트 정보가 존재하지 않아 보상을 받을 수 없습니다.");
        }

        SaveQuestProgress();
    }

    public void SaveQuestProgress()
    {
        ES3.Save<Dictionary<string, SD_QuestProgressDataItem>>(KeyQuestProgress, QuestProgressDic);
        Debug.Log("퀘스트 진행정보 저장 됨");
    }

    public void LoadQuestProgress()
    {
        if (ES3.KeyExists(KeyQuestProgress))
        {
            QuestProgressDic = ES3.Load<Dictionary<string, SD_QuestProgressDataItem>>(KeyQuestProgress);
        }
        else
        {
            QuestProgressDic = new Dictionary<string, SD_QuestProgressDataItem>();
        }

        Debug.Log("퀘스트 진행정보 : " + QuestProgressDic.Count + "개");

        foreach (var item in QuestProgressDic)
        {
            UnityEngine.Debug.Log("퀘스트 진행 정보 [" + item.Key + "] " + item.Value.GetCompleted());
        }
    }

    /// <summary>
    /// New entries start incomplete and unrewarded, and entries for quests no longer in the
    /// database are kept. The additions are not saved here but with the next save call.
    /// </summary>
    private void CheckMainQuestProgressData()
    {
        foreach (var item in database)
        {
            if (!QuestProgressDic.ContainsKey(item.Key))
            {
                QuestProgressDic.Add(item.Key, new SD_QuestProgressDataItem(item.Key, false, false));
            }
        }
    }

    public bool QuestExists(string stage_id)
    {
        return QuestByStageDic.ContainsKey(stage_id);
    }

    /// <summary>
    /// Returns an empty string for a stage with no quest.
    /// </summary>
    public string GetQuestIdByStageId(string stage_id)
    {
        if(QuestByStageDic.ContainsKey(stage_id))
        {
            return QuestByStageDic[stage_id];
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns null when the stage has no quest or its quest id is not in the database.
    /// </summary>
    public QuestItemData GetQuestItemByStage(string stage_id)
    {
        if(QuestByStageDic.ContainsKey(stage_id) && GetObject(QuestByStageDic[stage_id]) != null)
        {
            return GetObject(QuestByStageDic[stage_id]);
        }

        return null;
    }
}

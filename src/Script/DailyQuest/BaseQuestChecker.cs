/*
 * Tracks one quest's progress as a completed count against a required repeat count, plus a
 * reward-received flag, and saves it with ES3 under the quest id. Subclasses implement
 * CheckQuestProgress to read a counter and pass it to SetCompleteProgress, which raises
 * OnQuestCompleted while the target is met and the reward is unclaimed. The query methods load
 * saved data the first time they are used, then re-run the subclass check before testing state.
 * RewaredReceive grants the item, raises OnQuestFinish and saves. CheckQuest, hooked to the daily
 * manager's progress event, clears a reward flag left on a quest whose count is under target.
 */
using System;
using UnityEngine;

[Serializable]
public class SD_QuestProgress
{
    /// <summary>
    /// Key for saving and loading; SaveProgress and LoadProgress both refuse to run when it is
    /// blank after trimming.
    /// </summary>
    public string QuestId;
    /// <summary>
    /// Target that CompletedCount must reach; also the divisor in GetProgress.
    /// </summary>
    public int ProgressRepeatCount = 1;
    public int CompletedCount;

    public bool RewardRecieved;

    /// <summary>
    /// Resets only the count and the reward flag, so QuestId and ProgressRepeatCount, and with them
    /// the save key, survive a reset.
    /// </summary>
    public void Initialize()
    {
        CompletedCount = 0;
        RewardRecieved = false;
    }
}

public abstract class BaseQuestChecker : MonoBehaviour
{
    [SerializeField]
    protected SD_QuestProgress QuestProgressData;

    public InventoryItemData RewardItem;

    public Action<BaseQuestChecker> OnQuestFinish;
    public Action<BaseQuestChecker> OnQuestCompleted;

    protected abstract void CheckQuestProgress();

    /// <summary>
    /// Set only when LoadProgress reaches its end, so with a blank QuestId every query tries to
    /// load again.
    /// </summary>
    private bool DataLoaded = false;

    public virtual float GetProgress()
    {
        // The count is clamped to 0..ProgressRepeatCount before dividing, e.g. 5 of 3 gives 1.0
        // and 2 of 3 gives about 0.67.
        return (float)(Mathf.Clamp(QuestProgressData.CompletedCount, 0, QuestProgressData.ProgressRepeatCount)) / (float)QuestProgressData.ProgressRepeatCount;
    }

    public SD_QuestProgress GetProgressData()
    {
        return QuestProgressData;
    }

    protected void SetCompleteProgress(int completedCount)
    {
        QuestProgressData.CompletedCount = completedCount;

        // No earlier count is compared, so this fires on every call while the target is met and
        // unclaimed, not only when it is first reached.
        if(QuestProgressData.ProgressRepeatCount <= QuestProgressData.CompletedCount && QuestProgressData.RewardRecieved == false)
        {
            Debug.Log("퀘스트 완료 : " + gameObject.name);
            if(OnQuestCompleted != null)
            {
                OnQuestCompleted(this);
            }
        }
    }

    public virtual bool IsFinished()
    {
        if(DataLoaded == false) LoadProgress();

        CheckQuestProgress();
        // Finished means target met and reward taken; IsQuestCompleted is the same test with the
        // flag reversed, so at most one of the two is true.
        return QuestProgressData.ProgressRepeatCount <= QuestProgressData.CompletedCount && QuestProgressData.RewardRecieved;
    }

    public virtual bool IsQuestCompleted(bool checkData = true)
    {
        if(DataLoaded == false) LoadProgress();

        // Passing false skips the counter read and tests the stored count as it is.
        if (checkData)
        {
            CheckQuestProgress();
        }
        return QuestProgressData.ProgressRepeatCount <= QuestProgressData.CompletedCount && QuestProgressData.RewardRecieved == false;
    }

    public virtual bool IsRewardReceived()
    {
        if(DataLoaded == false) LoadProgress();

        return QuestProgressData.RewardRecieved;
    }

    public virtual void RewaredReceive()
    {
        Debug.Log("퀘스트 보상 받음!");
        // The flag is set before the item is granted and the event raised, and saved last, so
        // OnQuestFinish listeners already see the quest as finished.
        QuestProgressData.RewardRecieved = true;
        Singleton<ItemInventory>.Instance.AddItem(RewardItem);
        Singleton<UI_GetItemEventPanel>.Instance.SetItemData(RewardItem).Show();

        if(OnQuestFinish != null)
        {
            OnQuestFinish(this);
        }

        SaveProgress();
    }

    public virtual void InitializeQuestProgress()
    {
        Debug.Log("Initialize Quest Progress");
        QuestProgressData.Initialize();
        SaveProgress();
    }

    public void SaveProgress()
    {
        if (QuestProgressData.QuestId.Trim().Equals(string.Empty))
        {
            Debug.LogError("Quest Id가 없으면 퀘스트 진행정보를 저장할 수 없습니다.");
            return;
        }

        ES3.Save<SD_QuestProgress>(QuestProgressData.QuestId, QuestProgressData);
    }

    public void LoadProgress()
    {
        if (QuestProgressData.QuestId.Trim().Equals(string.Empty))
        {
            Debug.LogError("Quest Id가 없으면 퀘스트 진행정보를 로드할 수 없습니다.");
            return;
        }
        
        if (ES3.KeyExists(QuestProgressData.QuestId))
        {
            // Replaces the whole object with the saved copy, ProgressRepeatCount included.
            QuestProgressData = ES3.Load<SD_QuestProgress>(QuestProgressData.QuestId);
        }
        else
        {
            // No saved entry yet: reset and write a fresh record so the key exists next time.
            InitializeQuestProgress();
        }

        DataLoaded = true;
    }

    public void CheckQuest()
    {
        CheckQuestProgress();
        // A reward flag set while the count is under target, e.g. 0 of 3 with RewardRecieved true,
        // is cleared and saved.
        if (QuestProgressData.ProgressRepeatCount > QuestProgressData.CompletedCount && QuestProgressData.RewardRecieved)
        {
            Debug.Log("퀘스트 진행중인데? 보상 안받은거임!");
            QuestProgressData.RewardRecieved = false;
            SaveProgress();
        }
    }

    private void Awake()
    {
        if(Singleton<DailyQuestManager>.Instance != null)
        {
            // Subscribes only if the manager exists at Awake; OnDestroy removes the same handler.
            Singleton<DailyQuestManager>.Instance.OnQuestProgressChanged += CheckQuest;
        }
    }

    private void OnDestroy()
    {
        if (Singleton<DailyQuestManager>.Instance != null)
        {
            Singleton<DailyQuestManager>.Instance.OnQuestProgressChanged -= CheckQuest;
        }
    }
}

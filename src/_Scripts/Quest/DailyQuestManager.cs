/*
 * Tracks daily quest progress and clears it once per day at a fixed reset hour. Awake loads the
 * saved counters and last-check time, then listens for scene changes. Entering the game scene
 * hooks the stage-clear and block-merge events; entering the lobby first checks for a reset and
 * then hooks the recall and chest-open events. Each handler updates data, saves it at once and
 * raises OnQuestProgressChanged. A reset happens when lastCheckDateTime falls before the most
 * recent reset boundary, checked on lobby entry and on focus changes in the lobby.
 */
using System;
using UnityEngine.SceneManagement;

public class DailyQuestManager : Singleton<DailyQuestManager>
{
    public DailyQuestData data;
    public Action OnInitializeQuest;
    public Action OnQuestProgressChanged;

    public static string DailyCheckTimeKey = "HXD_DailyCheckTimeKey";
    private DateTime lastCheckDateTime;
    private bool IsInitialized;

    public string GameSceneName = "GameScene";
    public string LobbySceneName = "Dungeon";

    /// <summary>
    /// Hour added to the date of the server time to give the moment when the counters roll over.
    /// </summary>
    public int DailyQuestResetUtcTimeHour = 15;

    private void Awake()
    {

        if (ES3.KeyExists(DailyQuestData.SaveKey))
        {
            data = ES3.Load<DailyQuestData>(DailyQuestData.SaveKey);
        }
        else
        {
            data = new DailyQuestData();
        }

        if (ES3.KeyExists(DailyCheckTimeKey))
        {
            lastCheckDateTime = ES3.Load<DateTime>(DailyCheckTimeKey);
        }
        else
        {
            // With no saved check time, the current time becomes the last check, so no reset fires
            // until the next reset boundary passes.
            lastCheckDateTime = Singleton<ServerTimeUtils>.Instance.GetTime();
            ES3.Save<DateTime>(DailyCheckTimeKey, lastCheckDateTime);
            OnInitializeQuest?.Invoke();
        }

        SceneManager.activeSceneChanged += OnSceneChanged;
        IsInitialized = true;
    }

    /// <summary>
    /// Runs on both gaining and losing focus, since the focus flag is not read; IsInitialized makes
    /// it do nothing until Awake has finished.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (IsInitialized)
        {
            if (SceneManager.GetActiveScene().name == LobbySceneName)
            {
                if (CheckResetTime())
                {
                    ResetQuest();
                }
            }
        }
    }

    /// <summary>
    /// Finds the latest reset boundary not after now and reports whether the last check came before
    /// it. Example with hour 15: at 10:00 the boundary is 15:00 of the previous day, so a last
    /// check at 14:00 that previous day returns true and one at 16:00 returns false. Returns false
    /// before Awake has run.
    /// </summary>
    public bool CheckResetTime()
    {
        if (IsInitialized)
        {
            DateTime now = Singleton<ServerTimeUtils>.Instance.GetTime();

            DateTime lastResetDateTime = now.Date.AddHours(DailyQuestResetUtcTimeHour);
            if (now < lastResetDateTime)
            {
                lastResetDateTime = lastResetDateTime.AddDays(-1);
            }

            if (lastCheckDateTime < lastResetDateTime)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stamps the current time as the last check, replaces data with a fresh zeroed object and
    /// saves both before notifying; code still holding the old data reference keeps seeing the old
    /// counts.
    /// </summary>
    public void ResetQuest()
    {
        UnityEngine.Debug.Log("일일 퀘스트 리셋");

        lastCheckDateTime = Singleton<ServerTimeUtils>.Instance.GetTime();
        ES3.Save<DateTime>(DailyCheckTimeKey, lastCheckDateTime);
        data = new DailyQuestData();

        ES3.Save<DailyQuestData>(DailyQuestData.SaveKey, data);

        OnInitializeQuest?.Invoke();
    }

    /// <summary>
    /// Handlers are subscribed anew on each entry into the game scene or the lobby.
    /// </summary>
    private void OnSceneChanged(Scene prevScene, Scene nextScene)
    {
        if (nextScene.name == GameSceneName)
        {
            // Clearing the delegate drops every OnInitializeQuest subscriber when the game scene
            // loads.
            OnInitializeQuest = null;

            if (Singleton<PlayManager>.Instance != null)
            {
                Singleton<PlayManager>.Instance.OnStageCleared += OnStageCleared;
                Singleton<PuzzleProcessManager>.Instance.OnBlockMerged += OnSummonMonster;
            }
        }
        else if (nextScene.name == LobbySceneName)
        {
            // Resetting before hooking the lobby events makes any count from this lobby visit land
            // in the new day's data.
            if (CheckResetTime())
            {
                ResetQuest();
            }

            Singleton<UI_DarkPortalManager>.Instance.OnRecall += OnDarkPortalRecall;
            Singleton<UI_TreasureRoom>.Instance.OnBoxOpened += OnTreasureChestOpen;
        }
    }

    private void OnSummonMonster(BlockMergeData merge)
    {
        // Only merges whose level before merging is 7 count; merges at other levels are ignored.
        if (merge.BeforeLevel == 7)
        {
            UnityEngine.Debug.Log("일일 퀘스트 : 7레벨 블록 합치기! + 1");
            data.TodayLevel7MonsterSummonCount++;
            ES3.Save<DailyQuestData>(DailyQuestData.SaveKey, data);
            OnQuestProgressChanged?.Invoke();
        }
    }

    private void OnStageCleared()
    {
        if (Singleton<PlayManager>.Instance != null)
        {
            // Story mode counts as a stage clear; every other mode counts as an explore-mode
            // clear.
            if (Singleton<GameParameter>.Instance.selectedMode == GameMode.STORY_MODE)
            {
                UnityEngine.Debug.Log("일일 퀘스트 : 스테이지 클리어!");
                data.TodayStageClearCount++;
                ES3.Save<DailyQuestData>(DailyQuestData.SaveKey, data);
            }
            else
            {
                UnityEngine.Debug.Log("일일 퀘스트 : 탐험 모드 클리어!");
                data.TodayExploreModeClearCount++;
                ES3.Save<DailyQuestData>(DailyQuestData.SaveKey, data);
            }

            OnQuestProgressChanged?.Invoke();
        }
    }

    private void OnDarkPortalRecall(bool isFree)
    {
        // A paid recall changes nothing; a repeated free recall keeps the flag true but still
        // saves and notifies.
        if (isFree)
        {
            data.FreeRecallCompleted = true;
            ES3.Save<DailyQuestData>(DailyQuestData.SaveKey, data);
            OnQuestProgressChanged?.Invoke();
        }
    }

    private void OnTreasureChestOpen()
    {
        data.TodayTreasureChestOpenCount++;
        ES3.Save<DailyQuestData>(DailyQuestData.SaveKey, data);
        OnQuestProgressChanged?.Invoke();
    }

    /// <summary>
    /// Moves the last check back one day, so the next CheckResetTime returns true, because the
    /// latest boundary always lies within the past 24 hours; the reset itself waits for that check.
    /// </summary>
    public void TestSetLastDayToYesterday()
    {
        lastCheckDateTime = Singleton<ServerTimeUtils>.Instance.GetTime().AddDays(-1);
        UnityEngine.Debug.Log(lastCheckDateTime.ToShortDateString());
        ES3.Save<DateTime>(DailyCheckTimeKey, lastCheckDateTime);

        OnQuestProgressChanged?.Invoke();
    }
}

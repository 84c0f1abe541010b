/*
 * Holds one day's daily-quest counters and the free-recall flag, saved and loaded as a whole under
 * SaveKey.
 */
using UnityEngine;

public class DailyQuestData
{
    public static string SaveKey = "DailyQuestDataKey";

    public int TodayStageClearCount;
    public int TodayExploreModeClearCount;
    public int TodayLevel7MonsterSummonCount;
    public int TodayTreasureChestOpenCount;
    public bool FreeRecallCompleted;
}

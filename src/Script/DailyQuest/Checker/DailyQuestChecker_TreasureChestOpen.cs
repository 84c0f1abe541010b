/*
 * Uses today's treasure chest open count from the daily quest data as progress.
 */
using UnityEngine;

public class DQCheck_TreasureChestOpen : BaseQuestChecker
{

    protected override void CheckQuestProgress()
    {
        SetCompleteProgress(Singleton<DailyQuestManager>.Instance.data.TodayTreasureChestOpenCount);
    }
}

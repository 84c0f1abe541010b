/// <summary>
/// Uses TodayLevel7MonsterSummonCount from the daily quest data as progress.
/// </summary>
public class DQCheck_SummoningBlockMonster : BaseQuestChecker
{

    protected override void CheckQuestProgress()
    {
        SetCompleteProgress(Singleton<DailyQuestManager>.Instance.data.TodayLevel7MonsterSummonCount);
    }

}

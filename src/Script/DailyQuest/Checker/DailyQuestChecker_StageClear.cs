/// <summary>
/// Uses today's story clear count or exploration clear count as progress, depending on
/// CheckingMode. Defence, boss and NONE modes leave the stored count as it is.
/// </summary>
public class DOCheck_StageClear : BaseQuestChecker
{
    public GameMode CheckingMode;

    protected override void CheckQuestProgress()
    {
        switch (CheckingMode)
        {
            case GameMode.STORY_MODE: SetCompleteProgress(Singleton<DailyQuestManager>.Instance.data.TodayStageClearCount); break;
            case GameMode.EXPLORATION_MODE: SetCompleteProgress(Singleton<DailyQuestManager>.Instance.data.TodayExploreModeClearCount); break;
            case GameMode.DEFENCE_MODE: break;
            case GameMode.BOSS_MODE: break;
            case GameMode.NONE: break;
        }
    }
}

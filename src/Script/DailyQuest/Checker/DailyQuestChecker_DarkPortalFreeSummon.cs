/// <summary>
/// Progress is 1 when today's FreeRecallCompleted flag is set, otherwise 0.
/// </summary>
public class DQCehck_DarkPortalFreeSummon : BaseQuestChecker
{

    protected override void CheckQuestProgress()
    {
        SetCompleteProgress(Singleton<DailyQuestManager>.Instance.data.FreeRecallCompleted ? 1 : 0);
    }

}

/// <summary>
/// Meta quest whose progress is how many TargetQuests are finished (target met and reward taken).
/// Start subscribes to each target's OnQuestFinish, so the count is redone whenever one of them is
/// claimed.
/// </summary>
public class DQCheck_FinishAllDailyQuest : BaseQuestChecker
{
    public BaseQuestChecker[] TargetQuests;

    protected override void CheckQuestProgress()
    {
        int completedCount = 0;
        for (int i = 0; i < TargetQuests.Length; i++)
        {
            completedCount += TargetQuests[i].IsFinished() ? 1 : 0;
        }

        SetCompleteProgress(completedCount);
    }

    private void CheckQuestAllFinished(BaseQuestChecker quest)
    {
        CheckQuestProgress();
    }

    private void Start()
    {
        for(int i = 0; i < TargetQuests.Length; i++)
        {
            TargetQuests[i].OnQuestFinish += CheckQuestAllFinished;
        }
    }
}

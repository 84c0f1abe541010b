/// <summary>
/// Four quest kinds numbered 0 to 3, with MAIN_QUEST as the default.
/// </summary>
public enum QuestTypes
{
    MAIN_QUEST,
    SUB_QUEST,
    DAILY_QUEST,
    EVENT_QUEST
}

/// <summary>
/// Has no named values; its default is zero.
/// </summary>
public enum QuestTriggerConditions
{
}

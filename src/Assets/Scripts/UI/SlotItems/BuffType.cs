/// <summary>
/// Four kinds, BUFF through CHARACTER_SKILL, numbered from zero in order.
/// </summary>
public enum BuffType
{
    BUFF,
    DEBUFF,
    PASSIVE,
    CHARACTER_SKILL
}

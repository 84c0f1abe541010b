/// <summary>
/// Moments at which a skill triggers; NONE is the default value.
/// </summary>
public enum SkillTriggerType
{
    NONE,
    IMMEDIATLY,
    ONTURNEND,
    ONATTACK
}

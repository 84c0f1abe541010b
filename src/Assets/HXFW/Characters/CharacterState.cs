/// <summary>
/// States a character can be in, with NONE as the last value.
/// </summary>
public enum CharacterState
{
    IDLE,
    RUN,
    ATTACK,
    DAMAGE,
    DEAD,
    VICTORY,
    CASTING,
    SKILL,
    SUMMONING,
    RETURNING,
    NONE
}

/// <summary>
/// Only INVALID, NONE and MAX; INVALID is the default value.
/// </summary>
public enum CharacterGender
{
    INVALID,
    NONE,
    MAX
}

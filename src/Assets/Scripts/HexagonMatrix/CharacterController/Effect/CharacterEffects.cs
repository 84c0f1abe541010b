/// <summary>
/// Kinds of character effect; NONE is the enum's default value.
/// </summary>
public enum CharacterEffects
{
    NONE,
    GHOST,
    AFTER_IMAGE
}

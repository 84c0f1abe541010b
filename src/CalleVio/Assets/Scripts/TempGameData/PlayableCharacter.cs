/// <summary>
/// No members are declared, so zero is the only default value.
/// </summary>
public enum PlayableCharacter
{
}

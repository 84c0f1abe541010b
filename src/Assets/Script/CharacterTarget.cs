/// <summary>
/// Has no named values; a field of this type defaults to zero.
/// </summary>
public enum CharacterTarget
{
}

/// <summary>
/// A single value, DEMONS, which is zero and so the default.
/// </summary>
public enum Factions
{
    DEMONS
}

/// <summary>
/// Declares no values; a variable of this enum starts as zero.
/// </summary>
public enum WeaponItemClickEventTypes
{
}

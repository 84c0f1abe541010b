/// <summary>
/// Only NONE, value zero, which is also the default.
/// </summary>
public enum WeaponType
{
    NONE
}

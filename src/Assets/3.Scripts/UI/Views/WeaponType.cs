public enum WeaponType
{
    NONE
}

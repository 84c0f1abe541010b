public enum WeaponItemClickEventTypes
{
}

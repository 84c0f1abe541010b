/// <summary>
/// Possible states of a dungeon structure, from SEALED through UPGRADE_MAX.
/// </summary>
public enum StructureState
{
    SEALED,
    UNSEALABLE,
    BUILDABLE,
    APEAR,
    UPGRADABLE,
    UPGRADE_MAX
}

/// <summary>
/// Kinds of dungeon structure: a plain structure or an artifact.
/// </summary>
public enum StructureType
{
    STRUCTURE,
    ARTIFACT
}

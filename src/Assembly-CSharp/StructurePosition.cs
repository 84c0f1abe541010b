/// <summary>
/// An enum with no members; any variable of it holds zero by default.
/// </summary>
public enum StructurePosition
{
}

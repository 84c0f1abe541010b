/// <summary>
/// An empty enum: no members, and zero as its default value.
/// </summary>
public enum LeaderBoardType
{
}

/// <summary>
/// An enum without members, whose default value is zero.
/// </summary>
public enum GameUIPanels
{
}

/// <summary>
/// An enum with no members, so it only holds zero by default.
/// </summary>
public enum RewardAdType
{
}

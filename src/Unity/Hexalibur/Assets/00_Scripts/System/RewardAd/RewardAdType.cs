public enum RewardAdType
{
}

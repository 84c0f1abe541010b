public enum LeaderBoardType
{
}

// Stand-in for Unity Ads: the result that an ad shown reports, named as the game's files name it (no namespace).
public enum ShowResult
{
    Failed,
    Skipped,
    Finished
}

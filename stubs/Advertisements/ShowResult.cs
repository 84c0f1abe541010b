// Stand-in for Unity Ads (UnityEngine.Advertisements): the result that an ad shown reports.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}

// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad service that shows nothing; a shown ad plays for a
// fixed length of game time, then finishes and reports it to the options' result callback.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>How long a shown ad plays, in seconds.</summary>
        public const float Length = 1f;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ad shown: " + placementId);
            float end = Time.unscaledTime + Length;
            Action played = null;
            played = () =>
            {
                if (Time.unscaledTime < end) return;
                Engine.OnFrame -= played;
                options?.resultCallback?.Invoke(ShowResult.Finished);
            };
            Engine.OnFrame += played;
        }
    }
}

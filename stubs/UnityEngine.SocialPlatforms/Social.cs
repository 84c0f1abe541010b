// Stand-in for UnityEngine.Social (sign-in to the platform's game service): never signed in; Authenticate answers
// false and the achievement and leaderboard screens are not shown.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ShowAchievementsUI() => Debug.Log("Social: not signed in, no achievements screen");
        public static void ShowLeaderboardUI() => Debug.Log("Social: not signed in, no leaderboard screen");

        class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) { Debug.Log("Social: sign-in refused"); callback?.Invoke(false); }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

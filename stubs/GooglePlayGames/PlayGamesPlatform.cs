// Stand-in for Google Play Games (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): sign-in service that is never
// signed in here.
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public ISavedGameClient SavedGame { get; } = new SavedGameClient();

        public static PlayGamesPlatform Activate() => Instance;

        sealed class SavedGameClient : ISavedGameClient
        {
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus
    {
        Success,
        InternalError,
        Canceled
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient
    {
    }
}

/// <summary>
/// Progress entry keyed by its id string, naming a scene, tutorial, command and playable episode
/// and sub-stage limits.
/// </summary>
public class GameProgressData : DatabaseObject
{
    public string SceneName;
    public string TutorialId;
    public string Command;
    public int PlayableEpisodeLimit;
    public int PlayableSubStageLimit;

    public GameProgressData(string data_id) { DataID = data_id; }
}

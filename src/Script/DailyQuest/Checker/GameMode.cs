/// <summary>
/// Play modes; NONE is the default value for an unset mode.
/// </summary>
public enum GameMode
{
    NONE,
    STORY_MODE,
    EXPLORATION_MODE,
    DEFENCE_MODE,
    BOSS_MODE,
    MODE_JOURNEY
}

/// <summary>
/// Eight states, TURN_START (zero, the default) through WAIT, numbered in order.
/// </summary>
public enum GameState
{
    TURN_START,
    PUZZLE,
    BATTLE,
    TURN_END,
    PAUSED,
    END,
    RESULT,
    WAIT
}

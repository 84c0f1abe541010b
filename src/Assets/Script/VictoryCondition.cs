/// <summary>
/// Ways a stage can be won; BuildSystem's GameParameter stage uses WAVE_CLEAR.
/// </summary>
public enum VictoryCondition
{
    WAVE_CLEAR,
    ORB_CHARGE,
    BOSS_KILL
}

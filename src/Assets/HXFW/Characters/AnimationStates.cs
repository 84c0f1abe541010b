/// <summary>
/// Names of character animations, from Idle and Walk to IdleWait.
/// </summary>
public enum AnimationStates
{
    Idle,
    Walk,
    Attack,
    Damage,
    Death,
    Victory,
    Magic,
    Skill,
    Run,
    Jump,
    IdleBattle,
    IdleWait
}

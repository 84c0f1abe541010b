/// <summary>
/// Boss variations set per wave monster; NONE is the default value.
/// </summary>
public enum BossFeature
{
    NONE,
    STRONG,
    POWERFULL,
    NIMBLE,
    RANDOM
}

/// <summary>
/// The six status kinds: ATK, HP, DEF, CRI, EVA and SPD.
/// </summary>
public enum StatusType
{
    ATK,
    HP,
    DEF,
    CRI,
    EVA,
    SPD
}

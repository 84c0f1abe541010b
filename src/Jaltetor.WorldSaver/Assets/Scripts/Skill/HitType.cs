/// <summary>
/// No named members; fields of this type default to zero.
/// </summary>
public enum HitType
{
}

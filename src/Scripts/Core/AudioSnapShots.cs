/// <summary>
/// Empty enum; a variable of it holds zero unless set otherwise.
/// </summary>
public enum AudioSnapShots
{
}

/*
 * Ending outcome in namespace HEXA; NONE is zero and the default.
 */
namespace HEXA
{
    public enum GameEndCondition
    {
        NONE,
        FAIL,
        WIN
    }
}

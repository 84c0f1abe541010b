/*
 * Declares StageType in DataModel with one value, SCENARIO, equal to zero.
 */
namespace DataModel
{
    public enum StageType
    {
        SCENARIO
    }
}

/*
 * Aggregate operations for totals: sum, average, minimum, maximum, count.
 */
namespace PrireNor.Defs
{
    public enum ETotalizeOperations
    {
        SUM = 1,
        AVG = 2,
        MIN = 3,
        MAX = 4,
        COUNT = 5
    }
}

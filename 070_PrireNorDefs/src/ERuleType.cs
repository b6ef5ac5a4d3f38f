/*
 * Rule kinds; ConditionTable has no initializer, so it takes 4.
 */
namespace PrireNor.Defs
{
    public enum ERuleType
    {
        Library = 1,
        Execution = 2,
        BooleanExpression = 3,
        ConditionTable,
    }
}

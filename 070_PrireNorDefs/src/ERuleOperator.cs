/*
 * Comparison operators for rules; no member is 0, so default(ERuleOperator) names none.
 */
namespace PrireNor.Defs
{
    public enum ERuleOperator
    {
        Equals = 1,
        Less = 2,
        Greater = 3,
        LessEquals = 4,
        GreaterEquals = 5,
        NotEquals = 6,
        Like = 7,
        Is = 8,
        IsNull = 9
    }
}

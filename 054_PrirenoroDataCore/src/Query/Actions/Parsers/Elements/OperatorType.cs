/*
 * Lists the logical, comparison, membership and arithmetic operators of a filter expression, plus
 * NONE.
 */
namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    /// <summary>
    /// Operator type
    /// </summary>
    public enum OperatorType
    {
        NONE,
        AND,
        OR,
        NOT,
        EQUALS,
        IN,
        NOTEQUALS,
        GREATERTHAN,
        GREATEREQUALS,
        LESSTHAN,
        LESSEQUALS,
        HAS,
        ADD,
        SUB,
        MUL,
        DIV,
        MOD
    }
}

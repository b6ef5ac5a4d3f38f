/*
 * Query expression operators, numbered from 0 with None as the default.
 */
namespace Prirenor.Catalog.Exceptions
{
    public enum ExpressionOperator
    {
        None, And, Or, Equals, NotEquals, LessThan, GreaterThan, LessOrEqualThan,
        GreatherOrEqualThan, In, Like
    };
}

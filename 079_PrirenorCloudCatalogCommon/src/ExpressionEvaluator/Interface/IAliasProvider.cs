/*
 * Maps each operator of an expression language to a string: four arithmetic operators, six
 * comparisons, Like, In, two null tests, And, Or, and two distinct negations.
 */
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface
{
    public interface IAliasProvider
    {
        string Add { get; }
        string And { get; }
        string DivideBy { get; }
        string Equals { get; }
        string GreaterThanOrEquals { get; }
        string GreaterThan { get; }
        string LessOrEquals { get; }
        string LessThan { get; }
        string Like { get; }
        string Multiply { get; }
        string NotEquals { get; }
        string Or { get; }
        string Substract { get; }
        string LogicalNegation { get; }
        string Negation { get; }
        string In { get; }
        string IsNull { get; }
        string IsNotNull { get; }
    }
}

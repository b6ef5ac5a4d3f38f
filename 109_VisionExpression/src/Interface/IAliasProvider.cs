/*
 * Declares the spelling of each expression operator: arithmetic, comparison, logical, LIKE, IN and
 * the two null tests. DefaultAliasProvider returns one fixed string per property. Negation and
 * LogicalNegation are entries separate from Substract and NotEquals.
 */
namespace Vision.Expression.Interface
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

/*
 * Supplies the display text for each operator and test. The operator classes use this text in
 * place of their default alias whenever the evaluation context holds a provider, and IsNotNull
 * also renders an inequality against a null literal.
 */
namespace Prirenor.Expression.Interface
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
        string NotLike { get; }
        string Multiply { get; }
        string NotEquals { get; }
        string Or { get; }
        string Substract { get; }
        string LogicalNegation { get; }
        string Negation { get; }
        string In { get; }
        string NotIn { get; }
        string IsNull { get; }
        string IsNotNull { get; }
        string IsEmpty { get; }
        string IsNotEmpty { get; }
    }
}

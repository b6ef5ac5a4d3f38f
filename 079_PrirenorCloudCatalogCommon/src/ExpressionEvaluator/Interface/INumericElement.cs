/*
 * Expression element offering decimal and boolean resolution, each paired with a check: IsNumeric,
 * MayBeBoolean.
 */
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface
{
    public interface INumericElement
    {
        decimal ResolveNumeric();
        bool IsNumeric();
        bool ResolveBoolean();
        bool MayBeBoolean();
    }
}

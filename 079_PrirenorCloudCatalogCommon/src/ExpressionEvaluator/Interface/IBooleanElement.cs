/*
 * Element of an evaluated expression that can yield a boolean result.
 */
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface
{
    public interface IBooleanElement
    {
        bool ResolveBoolean();
    }
}

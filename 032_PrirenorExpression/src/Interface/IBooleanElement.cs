/*
 * Marks elements that can be evaluated to a truth value.
 */
namespace Prirenor.Expression.Interface
{
    public interface IBooleanElement
    {
        bool ResolveBoolean();
    }
}

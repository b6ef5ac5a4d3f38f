/*
 * Declares an element that resolves to a bool through ResolveBoolean.
 */
namespace Vision.Expression.Interface
{
    public interface IBooleanElement
    {
        bool ResolveBoolean();
    }
}

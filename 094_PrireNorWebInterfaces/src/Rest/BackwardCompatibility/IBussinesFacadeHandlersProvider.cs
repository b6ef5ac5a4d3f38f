/*
 * Exposes a read-only Creator property of type IBussinesFacadeHandlersCreator.
 */
namespace PrireNor.Web.Interfaces.Rest.BackwardCompatibility
{
    public interface IBussinesFacadeHandlersProvider
    {
        IBussinesFacadeHandlersCreator Creator { get; }
    }
}

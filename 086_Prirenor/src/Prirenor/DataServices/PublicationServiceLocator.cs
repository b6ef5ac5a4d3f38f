/*
 * Exposes IPublicationServices through the GlobalLazyComponentForLegacyCode base and adds no
 * members of its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.DataServices
{
    public class PublicationServiceLocator : GlobalLazyComponentForLegacyCode<IPublicationServices>
    { }
}

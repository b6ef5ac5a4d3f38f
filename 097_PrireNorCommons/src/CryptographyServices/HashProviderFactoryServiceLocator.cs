/*
 * Specializes GlobalLazyComponentForLegacyCode for IHashProviderFactory and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Commons.CryptographyServices
{
    public class HashProviderFactoryServiceLocator : GlobalLazyComponentForLegacyCode<IHashProviderFactory>
    {
    }
}

/*
 * Specializes GlobalLazyComponentForLegacyCode for ICryptographyProviderFactory and adds no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Commons.CryptographyServices
{
    public class CryptographyFactoryServiceLocator : GlobalLazyComponentForLegacyCode<ICryptographyProviderFactory>
    {
    }
}

/*
 * Empty subclass of GlobalLazyComponentForLegacyCode bound to ICloudStorageAdapterProvider; all
 * its members are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.CloudStorage
{
    public class CloudStorageAdapterProviderServiceLocator : GlobalLazyComponentForLegacyCode<ICloudStorageAdapterProvider>
    {

    }
}

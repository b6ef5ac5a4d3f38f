/*
 * Subclasses GlobalLazyComponentForLegacyCode for ISystemMetadataPersister and adds no members of
 * its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Catalog.Server.SystemMetadata.Persister
{
    public class SystemMetadataPersisterServiceLocator : GlobalLazyComponentForLegacyCode<ISystemMetadataPersister>
    {
    }
}

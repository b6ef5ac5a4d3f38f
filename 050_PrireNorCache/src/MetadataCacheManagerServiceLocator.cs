/*
 * Gives legacy callers lazy, global access to IMetadataCacheManager.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Cache
{
    public class MetadataCacheManagerServiceLocator : GlobalLazyComponentForLegacyCode<IMetadataCacheManager>
    {
    }
}

using Prirenor.Metadata.Interop.SapCloud;
using System;

namespace PrireNor.Interop.InterfaceConnectors.SapCloud.Cache
{
    /// <summary>
    /// Cache lookups for cloud ERP action instances, actions and configurations.
    /// </summary>
    public interface ISapCloudCacheManager
    {
        /// <summary>
        /// Gets SapCloudInstance instance if exist.
        /// </summary>
        /// <param name="rpaInstanceId">The RPA Instance global unique key.</param>
        /// <returns></returns>
        SapActionInstance GetSapCloudInstance(Guid rpaInstanceId);

        /// <summary>
        /// Looks up an action definition by its Guid.
        /// </summary>
        SapCloudAction GetSapCloudAction(Guid idSapCloudAction);

        /// <summary>
        /// Looks up a configuration by its Guid.
        /// </summary>
        SapCloudConfiguration GetSapCloudConfiguration(Guid idSapCloudConfiguration);
    }
}

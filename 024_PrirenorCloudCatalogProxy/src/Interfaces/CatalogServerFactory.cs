/*
 * Builds an ICatalogServer from the configuration, choosing the implementation by its IsOnPremises
 * flag.
 */
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Proxy.Server;

namespace Prirenor.Cloud.Catalog.Proxy.Interfaces
{
    public class CatalogServerFactory
    {
        public static ICatalogServer BuildCatalogServer(CatalogProxyConfiguration configuration, ObjectDefinitionManager _objectDefinitionManager)
        {
            if(configuration.IsOnPremises)
            {
                return new CatalogLocalServer(configuration);
            }
            // Any configuration not marked on-premises gets CatalogServer, the only branch that
            // also receives the object definition manager.
            return new CatalogServer(configuration, _objectDefinitionManager);
        }
    }
}

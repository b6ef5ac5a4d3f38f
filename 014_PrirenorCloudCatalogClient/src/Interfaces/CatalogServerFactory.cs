/*
 * Picks the catalog server implementation. On-premises configurations get the local server, and
 * all others get the remote server, which also takes the object definition manager.
 */
using Prirenor.Cloud.Catalog.Client.Proxy;
using Prirenor.Cloud.Catalog.Client.Provider;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;

namespace Prirenor.Cloud.Catalog.Client.Interfaces
{
    public class CatalogServerFactory
    {
        public static ICatalogServer BuildCatalogServer(CatalogClientConfiguration configuration, ObjectDefinitionManager _objectDefinitionManager)
        {
            if (configuration.IsOnPremises)
            {
                return new CatalogLocalServer(configuration);
            }

            return new CatalogServer(configuration, _objectDefinitionManager);
        }
    }
}

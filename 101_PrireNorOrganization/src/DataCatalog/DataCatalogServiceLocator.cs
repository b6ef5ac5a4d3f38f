/*
 * Inherits the lazy global Service accessor for IDataCatalogManager, adding nothing.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Organization.DataCatalog
{
    public class DataCatalogServiceLocator : GlobalLazyComponentForLegacyCode<IDataCatalogManager>
    {

    }
}

/*
 * Subclasses GlobalLazyComponentForLegacyCode for ICatalogQLClientServices and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Catalog.Interfaces
{
    public class CatalogQLClientServiceLocator : GlobalLazyComponentForLegacyCode<ICatalogQLClientServices>
    {
    }
}

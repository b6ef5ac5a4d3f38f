/*
 * Subclasses GlobalLazyComponentForLegacyCode for ICatalogQLRestProxyExceptionHandler and adds no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Catalog.Interfaces
{
    public class CatalogQLRestExceptionHandlerServiceLocator : GlobalLazyComponentForLegacyCode<ICatalogQLRestProxyExceptionHandler>
    {
    }
}

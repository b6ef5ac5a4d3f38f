/*
 * Subclasses GlobalLazyComponentForLegacyCode for ICatalogQLRestProxyExceptionWrapper and adds no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Catalog.Interfaces
{
    public class CatalogQLRestExceptionWrapperServiceLocator : GlobalLazyComponentForLegacyCode<ICatalogQLRestProxyExceptionWrapper>
    {
    }
}

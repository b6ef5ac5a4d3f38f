/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IVirtualCollectionManager; all its
 * members are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Web.Interfaces.Collections
{
    public class VirtualCollectionServiceLocator : GlobalLazyComponentForLegacyCode<IVirtualCollectionManager>
    {
    }
}

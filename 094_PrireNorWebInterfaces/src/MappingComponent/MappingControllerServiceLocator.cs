/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IMappingController; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.MappingComponent
{
    public class MappingControllerServiceLocator : GlobalLazyComponentForLegacyCode<IMappingController>
    {
    }
}

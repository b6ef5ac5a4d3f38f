/*
 * Gives code without constructor injection lazy global access to the registered
 * ICleanConnectorWebApp.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Interop.InterfaceConnectors
{
    public class CleanConnectorWebAppServiceLocator: ServiceLocator.GlobalLazyComponentForLegacyCode<ICleanConnectorWebApp>
    {
    }
}

using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Interfaces.DataServices
{
    /// <summary>
    /// Interface Manager Service Locator for Legacy
    /// </summary>
    public class InterfaceManagerServiceLocatorLegacy : GlobalLazyComponentForLegacyCode<IInterfaceManagerLegacy>
    { 
    }

    /// <summary>
    /// Lazy global access to IInterfaceManager for code that cannot take it by injection.
    /// </summary>
    public class InterfaceManagerServiceLocator : GlobalLazyComponentForLegacyCode<IInterfaceManager>
    {
    }
}

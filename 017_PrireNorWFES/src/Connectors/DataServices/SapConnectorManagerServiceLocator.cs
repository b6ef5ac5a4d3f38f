using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Connectors.DataServices
{
    /// <summary>
    /// Locator class for sap connector manager
    /// </summary>
    public class SapConnectorManagerServiceLocator : GlobalLazyComponentForLegacyCode<ISapConnectorManager>
    {
    }
}

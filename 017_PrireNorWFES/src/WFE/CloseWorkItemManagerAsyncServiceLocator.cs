using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE
{
    /// <summary>
    /// Service locator for ICloseWorkItemManagerAsync 
    /// </summary>
    public class CloseWorkItemManagerAsyncServiceLocator : GlobalLazyComponentForLegacyCode<ICloseWorkItemManagerAsync>
    {
    }
}

using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.AsynchExecution
{
    /// <summary>
    /// Service locator for AsynchExecutionHelper class
    /// </summary>
    public class AsynchExecutionHelperServiceLocator : GlobalLazyComponentForLegacyCode<IAsynchExecutionHelper>
    {

    }

    /// <summary>
    /// Service locator for AsynchExecutionHelperFactory class
    /// </summary>
    public class AsynchExecutionHelperFactoryServiceLocator : GlobalLazyComponentForLegacyCode<IAsynchExecutionHelperFactory>
    {

    }
}

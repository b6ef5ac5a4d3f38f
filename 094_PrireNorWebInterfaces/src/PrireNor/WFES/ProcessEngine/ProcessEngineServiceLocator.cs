/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IProcessEngineManager; all its members
 * are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine
{
    public class ProcessEngineServiceLocator : GlobalLazyComponentForLegacyCode<IProcessEngineManager>
    {
    }
}

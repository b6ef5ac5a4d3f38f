/*
 * Binds IWFBackgroundExecution to the GlobalLazyComponentForLegacyCode base, adding no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Scheduler
{
    public class WFBackgroundExecutionServiceLocator : GlobalLazyComponentForLegacyCode<IWFBackgroundExecution>
    {
    }
}

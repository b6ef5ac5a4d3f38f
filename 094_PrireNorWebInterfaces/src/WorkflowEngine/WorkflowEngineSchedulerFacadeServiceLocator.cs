/*
 * Empty subclass of GlobalLazyComponentForLegacyCode typed to IWorkflowEngineSchedulerFacade; all
 * its members are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.WorkflowEngine
{
    public class WorkflowEngineSchedulerFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>
    {
    }
}

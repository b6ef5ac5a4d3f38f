/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IWFEDelayedActions; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.WorkflowEngine
{
    public class WFEDelayedActionsServiceLocator : GlobalLazyComponentForLegacyCode<IWFEDelayedActions>
    {
    }
}

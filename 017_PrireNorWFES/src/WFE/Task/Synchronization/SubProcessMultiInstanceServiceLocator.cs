/*
 * Gives a named subtype of the lazy global service-locator component for IWorkitemMonitor, adding
 * no members.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.Task.Synchronization
{
    public class SubProcessMultiInstanceServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkitemMonitor>
    {
    }
}

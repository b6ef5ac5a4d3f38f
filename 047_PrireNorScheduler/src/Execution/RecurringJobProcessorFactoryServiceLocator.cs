/*
 * Gives static code lazy global access to the recurring job processor factory.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Execution
{
    public class RecurringJobProcessorFactoryServiceLocator : GlobalLazyComponentForLegacyCode<IRecurrentJobProcessorFactory>
    {
    }
}

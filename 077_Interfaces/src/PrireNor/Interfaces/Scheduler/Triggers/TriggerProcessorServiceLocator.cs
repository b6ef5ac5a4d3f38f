/*
 * Binds ITriggerProcessor to the GlobalLazyComponentForLegacyCode base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Scheduler.Triggers
{
	public class TriggerProcessorServiceLocator : GlobalLazyComponentForLegacyCode<ITriggerProcessor>
	{ }
}

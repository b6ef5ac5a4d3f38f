/*
 * Adds no members; it names the inherited ILoggerFacade lookup in this namespace.
 */
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
	public class LoggerFacadeServiceLocator:ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>
	{
	}
}

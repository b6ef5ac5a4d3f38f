/*
 * Binds IBackgroundJobManager to the GlobalLazyComponentForLegacyCode base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Scheduler.Management
{
	public class BackgroundJobManagerServiceLocator : GlobalLazyComponentForLegacyCode<IBackgroundJobManager>
	{
	}
}

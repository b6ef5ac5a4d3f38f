using Prirenor.Injection.ServiceLocator;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
	/// <summary>
	/// Created to allow Unit testing
	/// </summary>
	public class AsynchECMProcessorServiceLocator : GlobalLazyComponentForLegacyCode<IAsynchECMProcessor>
	{
	}
}

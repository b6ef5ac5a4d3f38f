/*
 * Binds IJobManagerFacadeFactory to the GlobalLazyComponentForLegacyCode base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Jobs
{
	public class JobManagerFacadeFactoryServiceLocator : GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory> {}
}

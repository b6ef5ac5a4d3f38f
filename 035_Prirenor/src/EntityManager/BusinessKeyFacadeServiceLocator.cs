/*
 * Adds no members; all of its behaviour comes from its generic base class.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager
{
	public class BusinessKeyFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>
	{
	}
}

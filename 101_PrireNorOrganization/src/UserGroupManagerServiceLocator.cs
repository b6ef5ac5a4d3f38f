/*
 * Adds no members; all its behaviour comes from GlobalLazyComponentForLegacyCode closed over
 * IUserGroupManager.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Organization
{
	public class UserGroupManagerServiceLocator : GlobalLazyComponentForLegacyCode<IUserGroupManager>
	{
	}
}

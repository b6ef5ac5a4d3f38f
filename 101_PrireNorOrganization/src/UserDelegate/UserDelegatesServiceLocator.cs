/*
 * Hands out a UserDelegatesService through its inherited generic base, adding no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Organization.UserDelegate
{
	public class UserDelegatesServiceLocator : GlobalLazyComponentForLegacyCode<UserDelegatesService>
	{
	}
}

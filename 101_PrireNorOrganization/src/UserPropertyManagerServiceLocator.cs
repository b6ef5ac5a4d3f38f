/*
 * Inherits GlobalLazyComponentForLegacyCode for IUserPropertyManager and adds no members of its
 * own.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Organization
{
    public class UserPropertyManagerServiceLocator
        : GlobalLazyComponentForLegacyCode<IUserPropertyManager>
    {
    }
}

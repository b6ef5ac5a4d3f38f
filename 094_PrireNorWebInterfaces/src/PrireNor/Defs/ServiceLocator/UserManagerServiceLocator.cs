/*
 * Empty subclass of GlobalLazyComponentForLegacyCode typed to IUserManager2; all its members are
 * inherited.
 */
using PrireNor.Web.Interfaces.Organization;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Defs.ServiceLocator
{
    public class UserManagerServiceLocator : GlobalLazyComponentForLegacyCode<IUserManager2>
    {
    }
}

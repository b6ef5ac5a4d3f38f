/*
 * Exposes IUserManager through GlobalLazyComponentForLegacyCode and adds no members.
 */
namespace PrireNor.WFES.ProcessEngine.Users
{
    using Prirenor.Injection.ServiceLocator;

    public class UserManagerServiceLocator : GlobalLazyComponentForLegacyCode<IUserManager>
    {
    }
}

using Prirenor.Injection.ServiceLocator;
using PrireNor.Organization.UserDelegate;

namespace PrireNor.Organization
{
    /// <summary>
    /// Represents the service used to get an instance of the user delegation manager.
    /// </summary>
    public class UserDelegationManagerServiceLocator
        : GlobalLazyComponentForLegacyCode<IUserDelegationManager>
    {
    }
}

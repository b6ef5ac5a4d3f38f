/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for ISuggested; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.User;

namespace PrireNor.Web.Interfaces.User
{
    public class SuggestedServiceLocator : GlobalLazyComponentForLegacyCode<ISuggested>
    {
    }
}

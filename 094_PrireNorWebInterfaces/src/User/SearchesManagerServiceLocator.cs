/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for ISearchesManager; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.User
{
    public class SearchesManagerServiceLocator : GlobalLazyComponentForLegacyCode<ISearchesManager>
    {
    }
}

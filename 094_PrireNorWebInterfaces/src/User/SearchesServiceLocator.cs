/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for ISearches; all its members are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.User
{
    public class SearchesServiceLocator : GlobalLazyComponentForLegacyCode<ISearches>
    {
    }
}

/*
 * Closes the generic GlobalLazyComponentForLegacyCode base over IConnectorsActionsFacade, adding
 * no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Connectors
{
    public class ConnectorsActionsFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IConnectorsActionsFacade>
    {
    }
}

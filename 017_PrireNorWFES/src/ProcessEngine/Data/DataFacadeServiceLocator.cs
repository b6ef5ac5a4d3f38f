/*
 * Declares a locator for IDataFacade by inheriting GlobalLazyComponentForLegacyCode, adding no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine.Data
{
    public class DataFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IDataFacade>
    {
    }
}

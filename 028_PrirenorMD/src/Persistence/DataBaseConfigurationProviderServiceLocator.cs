/*
 * Declares no members; all behaviour comes from the generic base closed over
 * IDataBaseConfigurationProvider.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.Persistence
{
    public class DataBaseConfigurationProviderServiceLocator : GlobalLazyComponentForLegacyCode<IDataBaseConfigurationProvider>
    {

    }
}

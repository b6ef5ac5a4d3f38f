
/*
 * Lazy global access point for IOperationalCacheInformation, inheriting everything from its
 * generic base.
 */
namespace PrireNor.Defs.OperationalCacheInformation
{
    public class OperationalCacheInformationServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IOperationalCacheInformation>
    {
    }
}

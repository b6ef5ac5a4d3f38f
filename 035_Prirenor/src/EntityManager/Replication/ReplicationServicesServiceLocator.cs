/*
 * Gives legacy code a named lazy global accessor for IReplicationServices by inheriting the
 * generic locator without adding anything to it.
 */
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.Replication
{
    public class ReplicationServicesServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IReplicationServices>
    {
    }
}

using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.Entity
{
    /// <summary>
    /// Service locator
    /// </summary>
    public class EntityValidaorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityValidaor>
    {
        /// <summary>
        /// Instance of service locator
        /// </summary>
        public EntityValidaorServiceLocator()
        {
        }
    }
}

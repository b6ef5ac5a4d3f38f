/*
 * Plain auto-property implementation of IMigrationEnvironmentService.
 */
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Catalog.QueryLanguage
{

    /// <summary>
    /// With a Singleton lifetime scope one instance is shared, so an IsMigration value set by one
    /// consumer is seen by the others.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class MigrationEnvironmentService : IMigrationEnvironmentService
    {
        #region IMigrationEnvironmentService Members

        public bool IsMigration
        {
            get;
            set;
        }

        #endregion

    }
}

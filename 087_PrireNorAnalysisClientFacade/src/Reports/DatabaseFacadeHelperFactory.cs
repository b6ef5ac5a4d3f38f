/*
 * Maps each database provider type to the IDatabaseHelper that writes SQL fragments in that
 * provider's dialect. The factory is registered with singleton lifetime, and resolving a key to an
 * instance is left to FactoryBase.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class DatabaseFacadeHelperFactory : FactoryBase<EProviderType, IDatabaseHelper>, IDatabaseFacadeHelperFactory
    {
        public DatabaseFacadeHelperFactory(IDependencyInjector injector)
            : base(injector)
        { }

        /// <summary>
        /// Only SqlServer and Oracle have bindings. A new dictionary is built on every read of this
        /// property.
        /// </summary>
        protected override Dictionary<EProviderType, Bind.TypeBinding<IDatabaseHelper>> Types
        {
            get
            {
                return new Dictionary<EProviderType, Bind.TypeBinding<IDatabaseHelper>>
                {
                    {EProviderType.SqlServer, Bind.To<DatabaseHelperSqlServer>()},
                    {EProviderType.Oracle, Bind.To<DatabaseHelperOracle>()}
                };
            }
        }
    }
}

/*
 * Maps each CatalogPersisterType key to the ICatalogPersister implementation bound to it, and
 * hands this table and the injector to the inherited factory base. Catalog binds to
 * CatalogPersister and Override binds to OverridePersister.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.MD.Persistence;


namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// Factory implementation to inject dependencies in the mode implementations according to the
    /// coming parameter.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CatalogPersisterFactoryKeyTypeMapping : Prirenor.Injection.Factories.FactoryBase<CatalogPersisterType, ICatalogPersister>, ICatalogPersisterFactory
    {

        public CatalogPersisterFactoryKeyTypeMapping(Prirenor.Injection.IDependencyInjector injector) : base(injector) { }
        protected override Dictionary<CatalogPersisterType, TypeBinding<ICatalogPersister>> Types
        {
            get
            {
                // A new dictionary is built on every read of Types. Only the Catalog and Override
                // keys get entries, so no other CatalogPersisterType value has a binding in this
                // table.
                return new Dictionary<CatalogPersisterType, TypeBinding<ICatalogPersister>>
                        {
                            { CatalogPersisterType.Catalog, To<CatalogPersister>() },
                            { CatalogPersisterType.Override, To<OverridePersister>() }
                        };
            }
        }
    }

    
}

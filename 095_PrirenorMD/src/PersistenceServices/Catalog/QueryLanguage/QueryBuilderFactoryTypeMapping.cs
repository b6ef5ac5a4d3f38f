using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Catalog.QueryLanguage;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    /// <summary>
    /// Factory that maps each <see cref="CatalogPersisterType"/> to the
    /// <see cref="IQueryBuilder"/> implementation that builds its queries.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryBuilderFactoryTypeMapping : FactoryBase<CatalogPersisterType, IQueryBuilder>, IQueryBuilderFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryBuilderFactoryTypeMapping"/> class.
        /// </summary>
        /// <param name="injector">Concrete implementation of <see cref="Prirenor.Injection.IDependencyInjector"/>.</param>
        public QueryBuilderFactoryTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Gets the type mapping.
        /// </summary>
        /// <value>The type mapping.</value>
        protected override Dictionary<CatalogPersisterType, TypeBinding<IQueryBuilder>> Types
        {
            get
            {
                // Each persister type gets its own builder. A CatalogPersisterType with no entry
                // here has no builder, and the dictionary is rebuilt on every access.
                return new Dictionary<CatalogPersisterType, TypeBinding<IQueryBuilder>> 
                { 
                    { CatalogPersisterType.Catalog, To<QueryBuilder>() },
                    { CatalogPersisterType.Override, To<OverrideQueryBuilder>() },
                    { CatalogPersisterType.ViewCatalog, To<ViewQueryBuilder>() },
                    { CatalogPersisterType.ViewBasCatalog,To<ViewBasQueryBuilder>() }
                };
            }
        }
    }
}

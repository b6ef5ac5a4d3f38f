/*
 * Supplies the factory base with a table that maps each database provider type to the class that
 * turns catalog objects into DataTables. A caller asking for MSSqlClient gets
 * SQLConverterCatalogObjectsToDataTable, and one asking for Oracle gets
 * OracleConverterCatalogObjectsToDataTable.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace Prirenor.MD.PersistenceServices.Catalog.SystemMetadata.ConverterCatalogObjects
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ConverterCatalogObjectsKeyTypeMapping : FactoryBase<EProviderType, IConverterCatalogObjectsToDataTable>, IConverterCatalogObjectsToDataTableFactory
    {
        public ConverterCatalogObjectsKeyTypeMapping(Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on each read, and only these two provider types have a binding
        /// here.
        /// </summary>
        protected override Dictionary<EProviderType, TypeBinding<IConverterCatalogObjectsToDataTable>> Types =>
           new Dictionary<EProviderType, TypeBinding<IConverterCatalogObjectsToDataTable>>
           {
            { EProviderType.MSSqlClient, Bind.To<SQLConverterCatalogObjectsToDataTable>() },
            { EProviderType.Oracle, Bind.To<OracleConverterCatalogObjectsToDataTable>() },
           };
    }
}

/*
 * Supplies, through the Types override of FactoryBase, the table pairing each DataSourceTypes
 * value with an IDataSource binding, and is registered as the default IDataSourceFactory with a
 * lifetime-scoped lifetime.
 */
using Prirenor.Injection.Attributes;
using PrireNor.MappingComponent.Model;
using PrireNor.Web.Interfaces.MappingComponent.DataSources;

namespace PrireNor.MappingComponent.DataSources
{
    using System.Collections.Generic;
    using Prirenor.Injection;
    using Prirenor.Injection.Factories;
    using static Prirenor.Injection.Factories.Bind;

    /// <summary>
    /// Resolves an IDataSource by DataSourceTypes; PrirenorModel is the only type mapped.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class DataSourceFactory : FactoryBase<DataSourceTypes, IDataSource>, IDataSourceFactory
    {
        /// <summary>
        /// The injector is passed straight to the base class and is not kept here.
        /// </summary>
        public DataSourceFactory(IDependencyInjector inyector) : base(inyector){ }


        protected override Dictionary<DataSourceTypes, TypeBinding<IDataSource>> Types
        {
            get
            {
                // A new dictionary is built on every read, so no table instance is shared between
                // reads.
                return new Dictionary<DataSourceTypes, TypeBinding<IDataSource>>
                {
                    { DataSourceTypes.PrirenorModel, Bind.To<PrirenorDataSource>() }
                };
            }
        }
    }
}

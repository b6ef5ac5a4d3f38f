/*
 * Maps each XpathType key to the IDataSourceField implementation the injection factory builds for
 * it. Model keys yield DataSourceModelField and Literal keys yield DataSourceLiteralField, so a
 * caller passes the type detected from a JSON field and gets the matching field builder.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DataSourceFieldFactoryKeyTypeMapping : FactoryBase<XpathType, IDataSourceField>, IDataSourceFieldFactory
    {
        public DataSourceFieldFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<XpathType, TypeBinding<IDataSourceField>> Types
        {
            get
            {
                // The map is rebuilt on each read, and XpathType.None has no entry in it.
                return new Dictionary<XpathType, TypeBinding<IDataSourceField>>
                           {
                               { XpathType.Model, Bind.To<DataSourceModelField>() },
                               { XpathType.Literal, Bind.To<DataSourceLiteralField>() }
                           };
            }
        }
    }
}

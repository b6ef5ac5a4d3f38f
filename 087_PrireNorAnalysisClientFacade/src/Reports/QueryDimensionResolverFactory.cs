/*
 * Maps a filter type string to the resolver class that applies filters for that kind of query.
 * FilterDimensionManager passes its type argument here through IFilterResolverFactory, so
 * "process", "taskOpen" and "taskClosed" are the only keys this table binds.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class QueryDimensionResolverFactory : FactoryBase<string, IFilterResolver>, IFilterResolverFactory
    {
        public QueryDimensionResolverFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<string, TypeBinding<IFilterResolver>> Types
        {
            get
            {
                // A new dictionary is built each time the property is read. Its keys use the
                // default comparer, so they are case-sensitive.
                return new Dictionary<string, TypeBinding<IFilterResolver>>
                           {
                               {"process", Bind.To<ProcessResolver>()},
                               {"taskOpen", Bind.To<TaskOpenResolver>()},
                               { "taskClosed", Bind.To<TaskClosedResolver>()}
                           };
            }
        }
    }
}

/*
 * Maps each entity destination type to the resolver class that the dependency injector creates for
 * it, through FactoryBase keyed by EEntityDestinationType. The Types property builds a new
 * dictionary on every read. It holds three bindings, Ods, External and CaseQueryAdapter, and no
 * other destination type has an entry here.
 */
using Prirenor.Injection.Factories;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.Query.Engine
{
    using System.Collections.Generic;

    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class QueryFacadeFactoryKeyTypeMapping : FactoryBase<EEntityDestinationType, IEntityDestinationResolver>
        , IEntityDestinationResolverFactory
    {
        public QueryFacadeFactoryKeyTypeMapping(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<EEntityDestinationType, Bind.TypeBinding<IEntityDestinationResolver>> Types
        {
            get
            {
                return new Dictionary<EEntityDestinationType, Bind.TypeBinding<IEntityDestinationResolver>>
                           {
                               {EEntityDestinationType.Ods, Bind.To<OdsDestinationResolver>()},
                               {EEntityDestinationType.External, Bind.To<ExternalDestinationResolver>()},
                               {EEntityDestinationType.CaseQueryAdapter, Bind.To<CaseQueryAdapterResolver>()}
                           };
            }
        }
    }
}

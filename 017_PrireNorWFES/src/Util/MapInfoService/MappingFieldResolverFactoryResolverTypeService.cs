/*
 * Supplies the injection library's FactoryBase with the table from ResolverType to resolver class,
 * which it uses to create IMappingFieldResolver instances.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

using System.Collections.Generic;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Transient factory choosing the field resolver by ResolverType: model paths go to
    /// PrirenorMappingFieldResolver, literals to LiteralMappingFieldResolver.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MappingFieldResolverFactoryResolverTypeService : FactoryBase<ResolverType, IMappingFieldResolver>, IMappingFieldResolverFactory
    {

        public MappingFieldResolverFactoryResolverTypeService(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }
        /// <summary>
        /// A new dictionary is built on every read. Only ModelResolver and LiteralResolver are
        /// bound, so any other ResolverType value has no entry here.
        /// </summary>
        protected override Dictionary<ResolverType, Bind.TypeBinding<IMappingFieldResolver>> Types =>
            new Dictionary<ResolverType, Bind.TypeBinding<IMappingFieldResolver>>
        {
            {ResolverType.ModelResolver, Bind.To<PrirenorMappingFieldResolver>()},
            {ResolverType.LiteralResolver, Bind.To<LiteralMappingFieldResolver>()}
        };
    }
}

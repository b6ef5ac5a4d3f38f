/*
 * Gives the dependency-injection factory base its table of which IMappingFieldResolver
 * implementation to create for each ResolverType. LiteralResolver maps to
 * LiteralMappingFieldResolver and ModelResolver to PrirenorMappingFieldResolver. The class is
 * marked for transient lifetime.
 */
using System.Collections.Generic;
using PrireNor.MappingComponent.Model;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.MappingComponent.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MappingFieldResolverFactoryResolverTypeService : FactoryBase<ResolverType, IMappingFieldResolver>,
        IMappingFieldResolverFactory
    {
        /// <summary>
        /// Defines the body: Loads the kind of types you are going to need
        /// </summary>
        /// <param name="injector">The injector.</param>
        public MappingFieldResolverFactoryResolverTypeService(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Gets the types.
        /// </summary>
        protected override Dictionary<ResolverType, TypeBinding<IMappingFieldResolver>> Types
        {
            // A new dictionary is built on every read, so no caller can alter the table between
            // lookups; a ResolverType missing from it has no binding here.
            get
            {
                return new Dictionary<ResolverType, TypeBinding<IMappingFieldResolver>>
                {
                    { ResolverType.LiteralResolver, Bind.To<LiteralMappingFieldResolver>() },
                    { ResolverType.ModelResolver, Bind.To<PrirenorMappingFieldResolver>() }
                };
            }
        }
    }
}

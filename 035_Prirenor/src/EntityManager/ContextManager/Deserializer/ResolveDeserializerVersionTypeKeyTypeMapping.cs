/*
 * Picks the per-version deserializer for a stored scope. ScopeDeserializerFacade asks this factory
 * for a ScopeVersion, and the IDeserializerVersionExecution it gets back then picks a generator by
 * ScopeType. Versions 2, 3 and 4 all bind to ScopeDeserializerVersion4.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.ContextManager;
using PrireNor.EntityManager.ContextManager.Deserializer.Version5;
namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ResolveDeserializerVersionTypeKeyTypeMapping : FactoryBase<ScopeVersion,IDeserializerVersionExecution>, IScopeDeserializerVersionFactory
    {
        public ResolveDeserializerVersionTypeKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// The expression body builds a new dictionary on each read of Types. Adding a ScopeVersion
        /// means adding one entry here, and several keys may bind to the same type.
        /// </summary>
        protected override Dictionary<ScopeVersion, TypeBinding<IDeserializerVersionExecution>> Types
            => new Dictionary<ScopeVersion, TypeBinding<IDeserializerVersionExecution>>
            {
                {ScopeVersion.Version1, To<ScopeDeserializerVersion1>()},
                {ScopeVersion.Version2, To<ScopeDeserializerVersion4>()},
                {ScopeVersion.Version3, To<ScopeDeserializerVersion4>()},
                {ScopeVersion.Version4, To<ScopeDeserializerVersion4>()},
                {ScopeVersion.Version5, To<ScopeDeserializerVersion5>()}
            };
    }
}

/*
 * Maps each ScopeType to the generator that reads scope payloads of stored versions 2 to 4.
 * ScopeDeserializerVersion4 resolves through this factory, and each read of Types rebuilds the
 * table.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.ContextManager;
using PrireNor.EntityManager.ContextManager.Deserializer.Version1;
namespace PrireNor.EntityManager.ContextManager.Deserializer.Version4
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ResolveScopeDeserializerV4TypeKeyTypeMapping : FactoryBase<ScopeType, IScopeableGenerator>, IScopeDeserializerV4
    {
        public ResolveScopeDeserializerV4TypeKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Five types are covered here. The ad hoc case and ad hoc automatic types have readers
        /// only in the version-5 table.
        /// </summary>
        protected override Dictionary<ScopeType, TypeBinding<IScopeableGenerator>> Types => new Dictionary<ScopeType, TypeBinding<IScopeableGenerator>>
        {
            {ScopeType.TYPE_ADMIN, To<ScopeVersion4AdminScope>()},
            {ScopeType.TYPE_AUTO, To<ScopeVersion4AutoScope>()},
            {ScopeType.TYPE_CASE, To<ScopeVersion4CaseScope>()},
            {ScopeType.TYPE_INITIAL, To<ScopeVersion4InitialScope>()},
            {ScopeType.TYPE_SCOPE, To<ScopeVersion4Scope>()}
        };
    }
}

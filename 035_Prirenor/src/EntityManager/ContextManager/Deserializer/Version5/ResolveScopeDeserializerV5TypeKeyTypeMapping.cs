/*
 * Maps each ScopeType to the generator that reads a version-5 scope payload.
 * ScopeDeserializerVersion5 resolves through this factory.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.ContextManager;
using PrireNor.EntityManager.ContextManager.Deserializer.Version1;
namespace PrireNor.EntityManager.ContextManager.Deserializer.Version5
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ResolveScopeDeserializerV5TypeKeyTypeMapping : FactoryBase<ScopeType, IScopeableGenerator>, IScopeDeserializerV5
    {
        public ResolveScopeDeserializerV5TypeKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Version 5 has seven entries: the five from the version-4 table plus the ad hoc case and
        /// ad hoc automatic scopes. A new type needs an entry here and a generator implementing
        /// IScopeableGenerator. Each read of Types builds a fresh dictionary.
        /// </summary>
        protected override Dictionary<ScopeType, TypeBinding<IScopeableGenerator>> Types => new Dictionary<ScopeType, TypeBinding<IScopeableGenerator>>
        {
            {ScopeType.TYPE_ADMIN, To<ScopeVersion5AdminScope>()},
            {ScopeType.TYPE_AUTO, To<ScopeVersion5AutoScope>()},
            {ScopeType.TYPE_CASE, To<ScopeVersion5CaseScope>()},
            {ScopeType.TYPE_INITIAL, To<ScopeVersion5InitialScope>()},
            {ScopeType.TYPE_SCOPE, To<ScopeVersion5Scope>()},
            {ScopeType.TYPE_ADHOC_CASE, To<ScopeVersion5AdhocCaseScope>()},
            {ScopeType.TYPE_ADHOC_AUTO, To<ScopeVersion5AdhocAutoScope>()}
        };
    }
}

/*
 * Maps each ScopeType to the generator that reads a version-1 scope payload.
 * ScopeDeserializerVersion1 resolves its generators through this factory.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.ContextManager;
namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ResolveScopeDeserializerV1TypeKeyTypeMapping : FactoryBase<ScopeType, IScopeableGenerator>, IScopeDeserializerV1
    {
        public ResolveScopeDeserializerV1TypeKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Only automatic, case and plain scopes have version-1 readers in this table; admin,
        /// initial and ad hoc types have no entry.
        /// </summary>
        protected override Dictionary<ScopeType, TypeBinding<IScopeableGenerator>> Types => new Dictionary<ScopeType, TypeBinding<IScopeableGenerator>>
        {
            {ScopeType.TYPE_AUTO, To<ScopeVersion1AutoScope>()},
            {ScopeType.TYPE_CASE, To<ScopeVersion1CaseScope>()},
            {ScopeType.TYPE_SCOPE, To<Version1.ScopeVersion1Scope>()}
        };
    }
}

/*
 * Maps each history log version to the deserializer that reads it: versions 0, 1 and 2 share
 * ActionDeserializerV2, while versions 3, 4 and 5 each have their own. FactoryBase uses the
 * injector to build the bound type for a requested version.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.PAL.historylog.Deserializer
{
    /// <summary>
    /// Registered as the default implementation with a singleton lifetime.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ResolveActionDeserializerVersionTypeKeyTypeMapping : FactoryBase<HistoryLogVersion, IActionDeserializerGenerator>, IActionDeserializerVersionFactory
    {
        public ResolveActionDeserializerVersionTypeKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Each access builds a new dictionary; a new log version needs an entry here bound to its
        /// deserializer.
        /// </summary>
        protected override Dictionary<HistoryLogVersion, TypeBinding<IActionDeserializerGenerator>> Types
            => new Dictionary<HistoryLogVersion, TypeBinding<IActionDeserializerGenerator>>
            {
                { HistoryLogVersion.Version0, Bind.To<ActionDeserializerV2>() },
                { HistoryLogVersion.Version1, Bind.To<ActionDeserializerV2>() },
                { HistoryLogVersion.Version2, Bind.To<ActionDeserializerV2>() },
                { HistoryLogVersion.Version3, Bind.To<ActionDeserializerV3>() },
                { HistoryLogVersion.Version4, Bind.To<ActionDeserializerV4>() },
                { HistoryLogVersion.Version5, Bind.To<ActionDeserializerV5>() },
            };
    }
}

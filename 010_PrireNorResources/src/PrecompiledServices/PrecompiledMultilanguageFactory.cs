/*
 * Dependency-injection factory that binds each precompiled multilanguage type to an
 * implementation. All binds to a chain, and the others bind to DB record, file and global cache
 * stores. The base class receives the injector and this binding table.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Resources.PrecompiledServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class PrecompiledMultilanguageFactory : FactoryBase<PrecompiledMultilanguageType, IPrecompiledMultilanguage>, IPrecompiledMultilanguageFactory
    {
        public PrecompiledMultilanguageFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read of this property.
        /// </summary>
        protected override Dictionary<PrecompiledMultilanguageType, TypeBinding<IPrecompiledMultilanguage>> Types =>
            new()
            {
                {PrecompiledMultilanguageType.All, To<MultilanguagePrecompiledChain>()},
                {PrecompiledMultilanguageType.DBRecord, To<DBStoredPrebuiltMultilanguage>()},
                {PrecompiledMultilanguageType.Files, To<FileStoredPrebuiltMultilanguage>()},
                {PrecompiledMultilanguageType.GlobalCache, To<GlobalCachePrebuildMultilanguage>()}
            };
    }
}

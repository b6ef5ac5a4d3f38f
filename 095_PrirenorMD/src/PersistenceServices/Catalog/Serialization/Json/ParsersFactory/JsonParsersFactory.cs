/*
 * Maps each JsonParserType value to the IParser implementation that handles it, through the
 * injection library's FactoryBase. The DefaultInterfaceImplementation attribute registers this
 * class as the singleton behind IJsonParsersFactory. JsonStringContentSerializer builds its
 * parsers directly, so it does not go through this mapping.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Serialization.Entities;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json.ParsersFactory
{
    using System;
    using System.Collections.Generic;

    using Prirenor.Catalog;
    using Prirenor.Catalog.Serialization.Interfaces;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using static Prirenor.Injection.Factories.Bind;

    /// <summary>
    ///     Parser factory implementation
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class JsonParsersFactory : FactoryBase<Prirenor.Catalog.JsonParserType, IParser>, IJsonParsersFactory
    {
        /// <summary>
        /// The injector is handed to FactoryBase, which resolves the bound parser types.
        /// </summary>
        public JsonParsersFactory(IDependencyInjector inyector) : base(inyector)
        {
        }

        protected override Dictionary<Prirenor.Catalog.JsonParserType, TypeBinding<IParser>> Types
        {
            get
            {
                // A new dictionary is built on every read of Types, with three entries: Reference,
                // Index and MultiLanguage.
                return new Dictionary<Prirenor.Catalog.JsonParserType, TypeBinding<IParser>>
                {
                    {
                        Prirenor.Catalog.JsonParserType.Reference,
                        To<ReferenceParser>()
                    },
                    {
                        Prirenor.Catalog.JsonParserType.Index,
                        To<IndexParser>()
                    },
                    {
                        Prirenor.Catalog.JsonParserType.MultiLanguage,
                        To<MultiLanguageParser>()
                    }
                };
            }
        }
    }
}

/*
 * Supplies a table that maps each listed JsonParserType value to the concrete IParser type bound
 * for it. The class attribute ties this mapping to JsonParserType as key, IParser as base type,
 * and IJsonParsersAssistedFactory and IJsonParsersFactory as the factory types. GetKeyTypeMapping
 * builds a new map on every call.
 */
using System;
using Prirenor.Injection.MapKeys;
using Prirenor.Injection.MapFactory;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json.ParsersFactory
{
    using IParser = Prirenor.Catalog.Serialization.Interfaces.IParser;
    /// <summary>
    /// Json de-serialize factory mapping
    /// </summary>
    [DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute(KeyType = typeof(JsonParserType), BaseType = typeof(IParser), ConcreteAssistedFactoryType = typeof(IJsonParsersAssistedFactory), MapAssistedFactoryType = typeof(IJsonParsersFactory))]
    internal class JsonParsersFactoryMapping : IKeyTypeMapping<JsonParserType, IParser>
    {
        /// <summary>
        /// Gets the pair types relationship between KeyType and Object
        /// </summary>
        public KeyTypeMap<JsonParserType, IParser> GetKeyTypeMapping()
        {
            // Three keys are mapped: Reference, Index and MultiLanguage, each bound to its
            // matching parser class.
            KeyTypeMap<JsonParserType, IParser> dictionary = new KeyTypeMap<JsonParserType, IParser>();

            //internal classes
            dictionary.Add<ReferenceParser>(JsonParserType.Reference, Bind.To<ReferenceParser>());
            dictionary.Add<IndexParser>(JsonParserType.Index, Bind.To<IndexParser>());
            dictionary.Add<MultiLanguageParser>(JsonParserType.MultiLanguage, Bind.To<MultiLanguageParser>());

            return dictionary;
        }
    }
}

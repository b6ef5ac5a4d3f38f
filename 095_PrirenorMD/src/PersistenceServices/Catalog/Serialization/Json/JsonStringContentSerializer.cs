/*
 * Converts between IMetadataObject entities and CatalogObject records whose Content is a JSON
 * string. Both directions load the schema for the object's type and then pass an OutputValue
 * through the same three parsers in a fixed order: references, indexes, then multi-language.
 * Deserialize rejects content whose version differs from the schema's version, builds a fresh T,
 * copies its identity fields and, after parsing, sets the entity's Json and Properties members by
 * reflection. Serialize reads the entity's Json property by reflection and stores the parsed
 * result back into Content.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Serialization.Entities;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    using IParser = Prirenor.Catalog.Serialization.Interfaces.IParser;
    internal class JsonStringContentSerializer : ISerializer
    {
        private IRepository _repository;
        private IGlobalXPathParser _globalXPathParser;
        private ILocalizationManager _localizationManager;

        /// <summary>
        /// This constructor leaves the XPath parser and localization manager null, and GetParsers
        /// passes those nulls on to ReferenceParser and MultiLanguageParser.
        /// </summary>
        public JsonStringContentSerializer(IRepository repository)
        {
            _repository = repository;
        }

        public JsonStringContentSerializer(IRepository repository, IGlobalXPathParser globalXPathParser, ILocalizationManager localizationManager)
        {
            _repository = repository;
            _globalXPathParser = globalXPathParser;
            _localizationManager = localizationManager;
        }

        public T Deserialize<T>(CatalogObject obj) where T : IMetadataObject
        {
            Schema schema = _repository.LoadSchema(obj.Type);

            // Stored content must carry exactly the current schema version; there is no migration
            // path here, so any mismatch throws.
            if (obj.Version != schema.Version)
            {
                throw new InvalidContentDefinitionException(string.Format("Version of content not match. The current version is {0} and the object's version is {1}", schema.Version, obj.Version));
            }
            //Init the instance of T parameter
            T metadata = Activator.CreateInstance<T>();
            // Identity fields are copied directly; only Content goes through the parsers.
            metadata.Id = obj.Id;
            metadata.ParentId = obj.ParentId;
            metadata.DeployOnParent = obj.DeployOnParent;
            metadata.Name = obj.Name;

            OutputValue outputValue = new OutputValue(obj.Content);

            // The schema argument is not used by GetParsers, so every type gets the same three
            // parsers.
            List<IParser> parsers = GetParsers(schema);

            foreach (var parser in parsers)
            {
                // Each parser receives outputValue by ref, so a parser can replace it and the next
                // parser sees the result of the previous one.
                parser.Deserialize(obj, ref outputValue);
            }

            // Runs after the parsers, so Json receives obj.Content as ReferenceParser rewrote it.
            SetCustomProperties(obj, metadata, outputValue);

            return metadata;
        }

        public CatalogObject Serialize<T>(T obj) where T : IMetadataObject
        {
            Schema schema = _repository.LoadSchema(obj.Type);

            CatalogObject catalogObj = new CatalogObject(obj.Id, obj.ParentId, obj.Name, obj.Type, obj.DeployOnParent, schema.Version);

            // The entity type must expose a public Json property; if GetProperty returns null,
            // GetValue is called on null.
            object jsonObj = obj.GetType().GetProperty("Json").GetValue(obj, null);
            if (jsonObj != null)
            {
                catalogObj.Content = jsonObj.ToString();
            }

            OutputValue outputValue = new OutputValue(catalogObj.Content);

            List<IParser> parsers = GetParsers(schema);

            foreach (var parser in parsers)
            {
                parser.Serialize(schema, catalogObj, ref outputValue);
            }

            // The parsers' final output replaces the raw Json text as the stored content.
            catalogObj.Content = outputValue.Content;

            return catalogObj;
        }

        /// <summary>
        /// Rebuilds the entity's Properties dictionary from obj.Tags, keeping only index values
        /// whose TagType matches the Id of a schema tag of type Property. Entities without a
        /// Properties member are left unchanged.
        /// </summary>
        public void SetCustomProperties<T>(CatalogObject obj, T entity) where T : IMetadataObject
        {
            Schema schema = _repository.LoadSchema(obj.Type);

            List<TagDefinition> propertiesDefinition = new List<TagDefinition>();

            foreach (var tag in schema.Tags)
            {
                if (tag.Type == TagType.Property)
                {
                    propertiesDefinition.Add(tag);
                }
            }

            PropertyInfo definedProperties = entity.GetType().GetProperty("Properties");
            if (definedProperties != null)
            {
                var tags = new Dictionary<string, string>();
                foreach (IndexValue indexValue in obj.Tags)
                {
                    if (propertiesDefinition.Exists(property => property.Id == indexValue.TagType))
                    {
                        // Dictionary.Add throws if two kept index values share an IndexName.
                        tags.Add(indexValue.IndexName, indexValue.Value);
                    }
                }

                definedProperties.SetValue(entity, tags, null);
            }
        }

        private List<IParser> GetParsers(Schema def)
        {
            // A new set of parsers is built on each call, in the order they run.
            return new List<IParser>()
            {
                new ReferenceParser(_globalXPathParser),
                new IndexParser(),
                new MultiLanguageParser(_localizationManager)
            };
        }

        /// <summary>
        /// Sets the custom properties.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="entity">The entity.</param>
        /// <param name="outputValue">The output value.</param>
        private void SetCustomProperties<T>(CatalogObject obj, T entity, OutputValue outputValue) where T : IMetadataObject
        {
            PropertyInfo jsonPropertyInfo = entity.GetType().GetProperty("Json");

            if (jsonPropertyInfo != null)
            {
                // obj.Content at this point holds the content produced by the parser pass.
                jsonPropertyInfo.SetValue(entity, obj.Content, null);
            }

            PropertyInfo properties = entity.GetType().GetProperty("Properties");

            if (properties != null)
            {
                // Properties receives the parsers' collected values, not the tag-based dictionary
                // built by the public overload.
                properties.SetValue(entity, outputValue.Properties, null);
            }
        }
    }
}

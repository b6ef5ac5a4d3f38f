namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using Prirenor.Catalog;
    using Prirenor.Catalog.BackwardCompatibility.Interfaces;
    using Prirenor.Catalog.Exceptions;
    using Prirenor.Catalog.Serialization.Entities;
    using Prirenor.Catalog.Serialization.Interfaces;
    using Prirenor.Catalog.Tags.Entities;
    using Prirenor.MD.Catalog.Serialization;
    using Prirenor.MD.Persistence;

    /// <summary>
    /// Provides as functionality for Serialize/Deserialize process
    /// </summary>
    internal class DefaultContentSerializer : ISerializer
    {
        /// <summary>
        /// The repository
        /// </summary>
        private IRepository _repository;

        /// <summary>
        /// The global xpath parser
        /// </summary>
        private IGlobalXPathParser _globalXPathParser;

        /// <summary>
        /// The localization manager
        /// </summary>
        private ILocalizationManager _localizationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultContentSerializer"/> class.
        /// </summary>
        /// <param name="repository">
        ///     The repository.
        /// </param>
        public DefaultContentSerializer(IRepository repository)
        {
            this._repository = repository;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultContentSerializer" /> class.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="globalXPathParser">The global xpath parser.</param>
        public DefaultContentSerializer(IRepository repository, IGlobalXPathParser globalXPathParser, ILocalizationManager localizationManager)
        {
            this._repository = repository;
            this._globalXPathParser = globalXPathParser;
            this._localizationManager = localizationManager;
        }

        /// <summary>
        /// Deserializes the specified object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Deserialize<T>(CatalogObject obj) where T : IMetadataObject
        {
            // The schema is looked up by the object's type, and an object stored under any other
            // schema version is rejected, not migrated.
            Schema metadataDefinition = this._repository.LoadSchema(obj.Type);

            if (obj.Version != metadataDefinition.Version)
            {
                throw new InvalidContentDefinitionException(string.Format("Version of content not match. The current version is {0} and the object's version is {1}", metadataDefinition.Version, obj.Version));
            }

            T result = Activator.CreateInstance<T>();
            result.Id = obj.Id;
            result.ParentId = obj.ParentId;
            result.DeployOnParent = obj.DeployOnParent;
            result.Name = obj.Name;

            var outputValue = new OutputValue(obj.Content);

            // Parsers run in the order given by GetParsers, so IndexParser fills
            // outputValue.Properties before the values are copied onto result.
            foreach (IParser parser in this.GetParsers(metadataDefinition))
            {
                parser.Deserialize(obj, ref outputValue);
            }


            this.SetCustomProperties(obj, result, outputValue);

            return result;
        }

        /// <summary>
        /// Serializes the specified object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">
        ///     The object.
        /// </param>
        /// <returns>
        /// </returns>
        public CatalogObject Serialize<T>(T obj) where T : IMetadataObject
        {
            Schema metadataDefinition = this._repository.LoadSchema(obj.Type);
            CatalogObject result = new CatalogObject(obj.Id, obj.ParentId, obj.Name, obj.Type, obj.DeployOnParent, metadataDefinition.Version);
            // Serialize needs a public Definition property, because a missing one makes propInfo
            // null and GetValue throws; a null value leaves Content unset.
            PropertyInfo propInfo = obj.GetType().GetProperty("Definition");
            object valueObject = propInfo.GetValue(obj, null);

            if (valueObject != null)
            {
                result.Content = valueObject.ToString();
            }


            OutputValue outputValue = new OutputValue(result.Content);
            foreach (IParser parser in this.GetParsers(metadataDefinition))
            {
                parser.Serialize(metadataDefinition, result, ref outputValue);
            }

            // The parsers may rewrite the content, so the value left in outputValue is the one
            // that gets stored.
            result.Content = outputValue.Content;

            return result;
        }

        /// <summary>
        /// Sets the custom properties.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">The object.</param>
        /// <param name="be">The be.</param>
        public void SetCustomProperties<T>(CatalogObject obj, T be) where T : IMetadataObject
        {
            Schema metadataDefinition = this._repository.LoadSchema(obj.Type);
            List<TagDefinition> indexes = new List<TagDefinition>();
            foreach (TagDefinition def in metadataDefinition.Tags)
            {
                if (def.Type == TagType.Index)
                {
                    indexes.Add(def);
                }
            }

            PropertyInfo propInfo = be.GetType().GetProperty("Properties");

            if (propInfo != null)
            {
                Dictionary<string, string> customProperties = new Dictionary<string, string>();
                foreach (Prirenor.Catalog.Entities.IndexValue indexValue in obj.Tags)
                {
                    // Only tags whose type id matches an Index tag in the schema are copied, and a
                    // repeated IndexName makes Dictionary.Add throw.
                    if (indexes.Exists(property => property.Id == indexValue.TagType))
                    {
                        customProperties.Add(indexValue.IndexName, indexValue.Value);
                    }
                }
                propInfo.SetValue(be, customProperties, null);
            }
        }

        /// <summary>
        /// Gets the parsers.
        /// </summary>
        /// <param name="def">
        ///     The def.
        /// </param>
        /// <returns>
        ///     List of parsers implemented for XML serializable objects
        /// </returns>
        private List<IParser> GetParsers(Schema def)
        {
            // The order matters: references are swapped first, then index values are read, and
            // translatable texts are split out last, so indexes still see the i18n nodes.
            return new List<IParser>
            {
                new ReferenceParser(this._globalXPathParser),
                new IndexParser(),
                new MultiLanguageParser(this._localizationManager)
            };
        }

        /// <summary>
        /// Sets the custom properties.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">The object.</param>
        /// <param name="be">The be.</param>
        /// <param name="outputValue"></param>
        private void SetCustomProperties<T>(CatalogObject obj, T be, OutputValue outputValue)
            where T : IMetadataObject
        {
            PropertyInfo propInfo = be.GetType().GetProperty("Definition");
            if (propInfo != null)
            {
                // Definition is set from obj.Content, which the parsers have already rewritten
                // during Deserialize.
                propInfo.SetValue(be, obj.Content, null);
            }

            PropertyInfo propKeyValue = be.GetType().GetProperty("Properties");
            if (propKeyValue != null)
            {
                propKeyValue.SetValue(be, outputValue.Properties, null);
            }
        }
    }
}

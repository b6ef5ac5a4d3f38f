/*
 * Converts between typed metadata objects and CatalogObject records, using the schema version from
 * IFileRepository for the object's type. Deserialize rejects content whose version differs from
 * the current schema. Serialize stamps the current schema version on the record.
 * JsonMetadataObject instances keep their content as a raw JSON string in both directions. Other
 * types are (de)serialized with Json.NET.
 */
using System;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;

namespace Prirenor.Catalog.Client.CatalogQL.Serialization
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class CatalogQLSerializer : ICatalogQLSerializer
    {
        private IFileRepository _repository;

        private ICatalogQLClientParser _defaultParser;

        public CatalogQLSerializer(IFileRepository repository, ICatalogQLClientParser defaultParser)
        {
            _repository = repository;
            _defaultParser = defaultParser;
        }

        public T Deserialize<T>(CatalogObject catalogObject) where T : IMetadataObject
        {
            Schema schema = _repository.LoadSchema(catalogObject.Type);
            // Versions must match exactly. Older content is rejected, not upgraded.
            if (catalogObject.Version != schema.Version)
            {
                throw new InvalidContentDefinitionException(
                    string.Format("Version of content not match. The current version is {0} and the object's version is {1}", schema.Version,
                        catalogObject.Version));
            }

            // T needs a parameterless constructor. For JsonMetadataObject the content is kept as
            // raw text. For other types the created instance is replaced by a fresh one
            // deserialized from the content.
            T metadataObject = Activator.CreateInstance<T>();
            var jsonObject = metadataObject as JsonMetadataObject;
            if (jsonObject != null)
            {
                jsonObject.Json = catalogObject.Content;
            }
            else
            {
                metadataObject = JsonConvert.DeserializeObject<T>(catalogObject.Content);
            }

            // These fields always come from the catalog record, overriding any values the content
            // JSON carried.
            metadataObject.Id = catalogObject.Id;
            metadataObject.ParentId = catalogObject.ParentId;
            metadataObject.DeployOnParent = catalogObject.DeployOnParent;
            metadataObject.Name = catalogObject.Name;

            return metadataObject;
        }

        public CatalogObject Serialize<T>(T mtdObject) where T : IMetadataObject
        {
            var catalogObj = new CatalogObject();
            var jsonObject = mtdObject as JsonMetadataObject;

            Schema schema;

            // Both branches build the same record. They differ only in the content: the held Json
            // string, or the whole object serialized by Json.NET.
            if (jsonObject != null)
            {
                schema = _repository.LoadSchema(jsonObject.Type);
                catalogObj = new CatalogObject()
                {
                    Id = jsonObject.Id,
                    ParentId = jsonObject.ParentId,
                    Name = jsonObject.Name,
                    Type = jsonObject.Type,
                    DeployOnParent = jsonObject.DeployOnParent,

                    Version = schema.Version,
                    Content = jsonObject.Json
                };
            }
            else
            {
                schema = _repository.LoadSchema(mtdObject.Type);
                catalogObj = new CatalogObject()
                {
                    Id = mtdObject.Id,
                    ParentId = mtdObject.ParentId,
                    Name = mtdObject.Name,
                    Type = mtdObject.Type,
                    DeployOnParent = mtdObject.DeployOnParent,

                    Version = schema.Version,
                    Content = JsonConvert.SerializeObject(mtdObject)
                };
            }

            // The parser receives the same instance that is returned, so anything it sets on
            // catalogObj reaches the caller.
            _defaultParser.Serialize(catalogObj);

            return catalogObj;
        }
    }
}

/*
 * Turns one embedded system-metadata resource into catalog objects. The resource bytes are decoded
 * as UTF-8, trimmed so they start at the first '[', and deserialized. The resource name, parsed as
 * an Objects value, picks the schema to load from the file repository. Each deserialized object is
 * then marked as system, given the workspace as parent when it has none, and stamped with a fixed
 * modifier name. Its tags get the object's id and a tag type looked up by name in that schema.
 * Convert only delegates to ProcessSystemMetadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using Schema = Prirenor.Catalog.Tags.Entities.Schema;
using Prirenor.Injection.Attributes;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Server.SystemMetadata.Entities;

namespace Prirenor.Catalog.Server.SystemMetadata.Converter
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class FilesToCatalogObjectsConverter : IFilesToCatalogObjectsConverter
    {
        private readonly IJsonQueryResultDeserializer _jsonQueryResultDeserializer;
        private readonly IFileRepository _fileRepository;

        public FilesToCatalogObjectsConverter(IJsonQueryResultDeserializer jsonQueryResultDeserializer, IFileRepository fileRepository)
        {
            _jsonQueryResultDeserializer = jsonQueryResultDeserializer;
            _fileRepository = fileRepository;
        }

        public List<CatalogObject> Convert(SystemMetadataResource systemMetadataResource, Guid workSpaceGuid)
        {
            return ProcessSystemMetadata(systemMetadataResource, workSpaceGuid);
        }

        private List<CatalogObject> ProcessSystemMetadata(SystemMetadataResource systemMetadataResource, Guid workSpaceGuid)
        {
            var content = Encoding.UTF8.GetString(systemMetadataResource.bytes);
            // An empty decoded string skips the trim and goes to the deserializer unchanged.
            content = string.IsNullOrEmpty(content) ? content : VerifyContent(content);

            var objects = _jsonQueryResultDeserializer.Deserialize(content);

            // The schema loader is reached through IRepository, so _fileRepository must also
            // implement that interface or the cast throws InvalidCastException.
            var schema = ((IRepository)_fileRepository).LoadSchema(GetTypeSystemMetadata(systemMetadataResource.nameResource));

            return objects.Select(catalogObject =>
            {
                catalogObject.IsSystem = true;
                catalogObject.Tags = BuildTags(catalogObject, schema);
                // Objects that already carry a parent keep it; only a null ParentId falls back to
                // the workspace.
                catalogObject.ParentId = catalogObject.ParentId ?? workSpaceGuid;
                catalogObject.ModifiedByUser = "SystemMetadata";
                return catalogObject;
            }).ToList();
        }

        private string VerifyContent(string content)
        {
            var firstPositioningBracket = content.IndexOf('[');
            if (firstPositioningBracket > 0)
            {
                content = content.Substring(firstPositioningBracket);
            }
            return content;
        }

        private List<IndexValue> BuildTags(CatalogObject catalogObject, Schema schema)
        {
            // The existing tag objects are changed in place and collected into a new list. A null
            // Tags makes Select throw ArgumentNullException.
            return catalogObject.Tags.Select(indexvalue =>
            {
                indexvalue.ObjectId = catalogObject.Id;
                indexvalue.TagType = GetTagType(indexvalue, schema);
                return indexvalue;
            }).ToList();
        }

        private Guid GetTagType(IndexValue indexvalue, Schema schema)
        {
            // Names are compared case-sensitively and the first matching definition wins. A tag
            // with no matching definition gets Guid.Empty.
            return schema.Tags
                .Where(definition => definition.Name.Equals(indexvalue.IndexName))
                .Select(definition => definition.Id)
                .FirstOrDefault();
        }

        private Objects GetTypeSystemMetadata(string nameResource)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException when the name matches
            // no Objects member.
            return (Objects)Enum.Parse(typeof(Objects), nameResource);
        }
    }
}

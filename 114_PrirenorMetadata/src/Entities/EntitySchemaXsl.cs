/*
 * Stored XSL transformation for an entity schema, with the stylesheet held as raw bytes alongside
 * a description and a Direction value, tagged as the EntitySchemaXsl kind.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// An XSL transformation of an entity schema.
    /// </summary>
    public class EntitySchemaXsl : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.EntitySchemaXsl; }
        }

        public string Description { get; set; }

        public byte[] File { get; set; }

        public short Direction { get; set; }
    }
}

/*
 * Stored XML schema of an entity, kept as raw bytes with a description and an optional default
 * flag, tagged as the EntitySchema kind.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// The XML schema of an entity.
    /// </summary>
    public class EntitySchema : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.EntitySchema; }
        }

        public string Description { get; set; }

        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? Default { get; set; }

        public byte[] Xml { get; set; }
    }
}

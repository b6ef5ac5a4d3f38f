/*
 * Stored attribute of an entity. EntityCache loads these by the entity's id as parent and matches
 * them by CatalogName ignoring case, and Attrib is among the kinds
 * CatalogResourcesMultilanguageFacade lists as localizable.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// An attribute of an entity (ParentId is the entity): its column, type and relation.
    /// </summary>
    public class Attrib : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Attrib; }
        }

        public AttribType AttribType { get; set; }

        public bool Encrypted { get; set; }

        public string Source { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string HelpText { get; set; }

        public int? Order { get; set; }

        /// <summary>
        /// Holds only an id; turning it into an Entity takes a lookup such as
        /// EntityCache.GetEntity.
        /// </summary>
        public Guid? RelatedEntity { get; set; }

        public Column Column { get; set; }

        public bool Automapped { get; set; }

        public AttribExternal External { get; set; }

        public Guid? IdContentType { get; set; }

        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? Localizable { get; set; }
    }
}

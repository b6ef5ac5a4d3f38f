/*
 * Carries the catalog metadata of a fact as plain settable properties, with Guid links to other
 * catalog objects tagged by Metadata attributes and a fixed object type.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// A relation (fact) between two entities. ParentId is the left entity, which owns the fact.
    /// </summary>
    public class Fact : MetaDataCatalogObject
    {
        public string DisplayName { get; set; }

        public FactRelationalType RelationalType { get; set; }

        /// <summary>
        /// The relation table (many to many) or column source of the fact.
        /// </summary>
        public string Source { get; set; }

        public Guid? AttribSource { get; set; }

        public Guid? AttribSourceSingleLeft { get; set; }

        public bool Logged { get; set; }

        public bool Bidirectional { get; set; }

        public int? Order { get; set; }

        public bool Visible { get; set; }

        /// <summary>
        /// Holds the right entity's Guid rather than an object, and the Reference tag marks it as a
        /// link to another catalog object.
        /// </summary>
        [Metadata(PropertyType = PropertyType.Reference)]
        public Guid RightEntity { get; set; }

        [Metadata(PropertyType = PropertyType.Reference)]
        public Guid? ParentRelation { get; set; }

        public bool Automapped { get; set; }

        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            // Always reports Objects.Fact, whatever the other property values, and has no setter.
            get { return Objects.Fact; }
        }
    }
}

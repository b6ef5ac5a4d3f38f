/*
 * Stored definition of a data model entity, tagged as the Entity kind. Besides its own settings,
 * it refers to related objects by Guid rather than holding them loaded.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// An entity of the data model (its table, keys, forms and external source).
    /// </summary>
    public class Entity : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Entity; }
        }

        public string Source { get; set; }

        public string SurrogateKey { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; set; }

        public bool Logged { get; set; }

        public string PrimaryKey { get; set; }

        public int FormsVersion { get; set; }

        /// <summary>
        /// EntityCache follows this id from entity to entity to find virtual attributes and facts,
        /// stopping at null, at an entity it cannot load, or at one already visited.
        /// </summary>
        public Guid? ExtendsFrom { get; set; }

        public EntityType EntityType { get; set; }

        public EntitySourceType SourceType { get; set; }

        public Guid? DisplayAttribute { get; set; }

        public bool? WebAdministration { get; set; }

        public Guid? ParentEntity { get; set; }

        public Form Forms { get; set; }

        public CreationMode CreationMode { get; set; }

        public IList<Guid?> BussinessKey { get; set; }

        public EntityExternal External { get; set; }
    }
}

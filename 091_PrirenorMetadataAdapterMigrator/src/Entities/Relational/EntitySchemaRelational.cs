/*
 * Holds one entity schema row for migration. The schema XML is kept as raw bytes, and the link to
 * an entity is optional.
 */
using System;

namespace Prirenor.Metadata.Adapter.Migrator.Entities.Relational
{
    public class EntitySchemaRelational: IMigratorObject
    {
        public bool? IsSystem { get; set; }
        public Guid? GuidEnt { get; set; }
        public string EntSchName { get; set; }
        public Guid GuidEntitySchema { get; set; }
        public string EntSchDescription { get; set; }
        /// <summary>
        /// Stored as a byte array with no encoding applied in this class.
        /// </summary>
        public byte[] EntSchXml { get; set; }
        public bool? EntSchDefault { get; set; }
        public short DplyEntitySchema { get; set; }
        public bool Deleted { get; set; }
    }
}

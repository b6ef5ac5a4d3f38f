/*
 * Holds one XSL stylesheet row that belongs to an entity schema. It uses the same GuidEntitySchema
 * property name as EntitySchemaRelational, and the stylesheet is kept as raw bytes.
 */
using System;

namespace Prirenor.Metadata.Adapter.Migrator.Entities.Relational
{
    public class EntitySchemaXslRelational: IMigratorObject
    {
        public bool? IsSystem { get; set; }
        public Guid GuidEntitySchema { get; set; }
        public string XslName { get; set; }
        public Guid GuidEntitySchemaXsl { get; set; }
        public string XslDescription { get; set; }
        public byte[] XslFile { get; set; }
        public short XslDirection { get; set; }
        public short DplyEntitySchemaXsl { get; set; }
        public bool Deleted { get; set; }
    }
}

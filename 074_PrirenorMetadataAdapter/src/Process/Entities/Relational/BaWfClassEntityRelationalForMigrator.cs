/*
 * Holds the same link as BaWfClassEntityRelational, but it refers to the workflow class, entity
 * and attribute by guid rather than by integer id.
 */
using System;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class BaWfClassEntityRelationalForMigrator
    {
        public Guid GuidWfClass { get; set; }
        public Guid GuidEnt { get; set; }
        public Guid GuidWfClassEntity { get; set; }
        public short DplyWfClassEntity { get; set; }
        public Guid GuidAttrib { get; set; }
    }
}

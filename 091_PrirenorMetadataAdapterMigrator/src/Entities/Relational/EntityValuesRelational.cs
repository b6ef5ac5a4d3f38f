/*
 * Holds the values of one entity instance for migration. Each field value is keyed by GUID, and a
 * parent is identified by both a GUID and an integer id.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Migrator.Entities.Relational
{
    public class EntityValuesRelational : IMigratorObject
    {
        public bool? IsSystem { get; set; }
        public Guid GuidEntityValue { get; set; }
        public int IdEntity { get; set; }
        public string EntSRC { get; set; }
        public Guid GuidEntityParent { get; set; }
        public int IdEntityParent { get; set; }
        public int FinalEnt { get; set; }
        public bool Disable { get; set; }
        /// <summary>
        /// Values are typed as object, and the dictionary is null until a caller assigns it.
        /// </summary>
        public Dictionary<Guid, object> Fields { get; set; }
        public Guid? HolidaySchema { get; set; }
        public bool DeployOnParent { get; set; }
        public bool Deleted { get; set; }
    }
}

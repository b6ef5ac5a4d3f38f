/*
 * Holds one application row read for migration. ApplicationMapper turns it into an Application,
 * and that mapper requires AppDisplayName to be non-null.
 */
using System;

namespace Prirenor.Metadata.Adapter.Migrator.ApplicationsAndCategories.RelationalObjects
{
    public class ApplicationRelational : IMigratorObject
    {
        /// <summary>
        /// IsSystem and Deleted implement IMigratorObject; ApplicationMapper copies neither of
        /// them.
        /// </summary>
        public bool? IsSystem { get; set; }
        public string AppName { get; set; }
        public string AppDisplayName { get; set; }
        public Guid GuidApplication { get; set; }
        public string AppDescription { get; set; }
        public short DplyApplication { get; set; }
        public Guid GuidEntity { get; set; }
        public bool Deleted { get; set; }
    }
}

/*
 * Holds one application row as plain settable properties, with no logic of its own; other code
 * fills and reads the values.
 */
using System;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class ApplicationRelational
    {
        public int idApplication { get; set; }
        public string appName { get; set; }
        public string appDisplayName { get; set; }
        public DateTime appCreationDate { get; set; }
        public int idOrg { get; set; }
        public int idAllocPrinciple { get; set; }
        public Guid guidApplication { get; set; }
        /// <summary>
        /// This id is nullable, so an application may have no customized result.
        /// </summary>
        public int? idCustomizedResult { get; set; }
        public string appDescription { get; set; }
        public byte[] appIcon { get; set; }
        public short dplyApplication { get; set; }

        public int idEntityPV { get; set; }
    }
}

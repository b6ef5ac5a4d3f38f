namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    using Metadata.Entities;
    using Interfaces;
    using System;
    using Prirenor.Catalog;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Define relational multi-instance exit mode object.
    /// </summary>
    internal class MultiInstanceExitModeRelational : IRelationalMultiInstanceExitMode
    {
        /// <summary>
        /// The nominal attribute.
        /// </summary>
        /// <value>
        /// The nominal.
        /// </value>
        public bool? IsSystem { get; set; }

        /// <summary>
        /// Object id
        /// </summary>
        /// <value>The id.</value>
        public int idMultiInstanceExitMode { get; set; }

        /// <summary>
        /// Name of object
        /// </summary>
        /// <value>The name.</value>
        public string miEmName { get; set; }

        /// <summary>
        /// Object deleted
        /// </summary>
        /// <value>The deleted.</value>
        public bool Deleted { get; set; }

        // Read from the relational tables, never mapped from the catalog.
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }
    }
}

using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Analytics
{
    /// <summary>
    /// An analysis dimension of the catalog. A fixed (business) dimension belongs to a process (its
    /// parent is the workflow class) and reads an xpath of the process's entity; a system dimension
    /// (IsSystem) reads a path of the system's own data.
    /// </summary>
    public class Dimension : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Dimension; }
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        /// <summary>The xpath a fixed dimension reads, from the entity it starts at.</summary>
        public DimensionXpath EntityXpath { get; set; }

        /// <summary>The path a system dimension reads.</summary>
        public string EntityPath { get; set; }

        /// <summary>Only enabled system dimensions are offered in the reports.</summary>
        public bool? Enabled { get; set; }
    }

    /// <summary>
    /// An xpath together with the entity it starts from.
    /// </summary>
    public class DimensionXpath
    {
        public Guid? ContextEntity { get; set; }

        public string Xpath { get; set; }
    }
}

using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.ProcessEngine.Applications
{
    /// <summary>
    /// An application of the process engine, the parent of its categories and process classes.
    /// </summary>
    public class Application : MetaDataCatalogObject
    {
        public string DisplayName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The entity linked to the application.
        /// </summary>
        [Metadata(PropertyType = PropertyType.Reference)]
        public Guid Entity { get; set; }

        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Application; }
        }
    }
}

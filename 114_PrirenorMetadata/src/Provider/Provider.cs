using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Provider
{
    /// <summary>
    /// An external data provider (system) of external and replicated entities.
    /// </summary>
    public class Provider : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Provider; }
        }

        /// <summary>The assembly class (provider implementation) of the provider.</summary>
        public Guid Class { get; set; }

        /// <summary>The provider's settings per environment (name and custom values).</summary>
        public System.Collections.Generic.List<Prirenor.Metadata.Configuration.Environment.Environment> Environments { get; set; }
    }
}

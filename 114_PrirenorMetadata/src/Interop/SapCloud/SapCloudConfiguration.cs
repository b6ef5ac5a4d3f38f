/*
 * Stored cloud platform settings: one dispatcher URI shared by all environments, and a dictionary
 * of per-environment settings keyed by environment type that is null until set.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Configuration.Environment;
using System.Collections.Generic;

namespace Prirenor.Metadata.Interop.SapCloud
{
    /// <summary>
    /// The SAP Cloud Platform settings, one per environment.
    /// </summary>
    public class SapCloudConfiguration : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.SapCloudConfiguration; }
        }

        public string DispatcherUri { get; set; }

        public Dictionary<EnvironmentType, SapCloudConf> Environments { get; set; }
    }
}

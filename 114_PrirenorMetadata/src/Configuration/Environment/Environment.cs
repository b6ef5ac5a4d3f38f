using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Configuration.Environment
{
    /// <summary>
    /// The environment options of the configuration, one catalog object per environment type.
    /// </summary>
    public class Environment : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.EnvironmentConfiguration; }
        }

        /// <summary>
        /// The environment these options belong to.
        /// </summary>
        public EnvironmentType EnvironmentType { get; set; }

        public EnvironmentParameters Params { get; set; }
    }

    /// <summary>
    /// The parameters of one environment.
    /// </summary>
    public class EnvironmentParameters
    {
        /// <summary>
        /// Comma-separated origins allowed by CORS; "*" or empty allows every origin.
        /// </summary>
        public string CorsAllowOrigins { get; set; }
    }
}

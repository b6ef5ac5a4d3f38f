using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interop.SapCloud
{
    /// <summary>
    /// A SAP Cloud Platform action (an HTTP call on a destination).
    /// </summary>
    public class SapCloudAction : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.SapCloudAction; }
        }

        public string Name { get; set; }

        public string Endpoint { get; set; }

        public HttpMethod HTTPMethod { get; set; }

        public string JsonKeys { get; set; }

        public string JsonStructure { get; set; }
    }
}

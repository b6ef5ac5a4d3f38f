using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// The packaged (zipped) files of a connector.
    /// </summary>
    public class ConnectorPackage : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceConnectorPackage; }
        }

        public byte[] Package { get; set; }
    }
}

using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System.Collections.Generic;

namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// A system configured for a connector, with one environment per business environment.
    /// </summary>
    public class ConnectorSystem : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceConnectorSystem; }
        }

        public List<ConnectorSystemEnvironmentReference> Environments { get; set; }
    }
}

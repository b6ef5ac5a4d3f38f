/*
 * Values one connector system takes in a single environment: an authentication name with its
 * key-value settings, further system properties, two switches, and an optional certificate file
 * held as raw bytes.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System.Collections.Generic;

namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// The values a connector system takes in one environment.
    /// </summary>
    public class ConnectorSystemEnvironment : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceConnectorSystemEnvironments; }
        }

        public string AuthenticationName { get; set; }

        /// <summary>
        /// Both key-value lists stay null until set.
        /// </summary>
        public List<PropertyKeyValue> Authentication { get; set; }

        public List<PropertyKeyValue> SystemProperties { get; set; }

        public bool EnableImpersonation { get; set; }

        public bool EnableSSLCertificate { get; set; }

        public byte[] SSLFile { get; set; }
    }
}

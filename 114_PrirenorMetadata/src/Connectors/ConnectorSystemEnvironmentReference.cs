using System;

namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// Names the environment values of a connector system for one environment (by the
    /// environment type's name).
    /// </summary>
    public class ConnectorSystemEnvironmentReference
    {
        public string Environment { get; set; }

        public Guid ConnectorSystemEnvironmentGuid { get; set; }
    }
}

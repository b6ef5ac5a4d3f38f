using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Gateway
{
    /// <summary>
    /// Provides the service to map a Gateway js object to relational tables
    /// </summary>
    internal interface IGatewayJsonObjectToRelationalMapper
    {
        /// <summary>
        /// Builds the gateway catalog object to relational.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="gatewayCatalog">The gateway catalog.</param>
        /// <param name="gatewayJsonObject">The gateway json object.</param>
        void BuildGatewayCatalogObjectToRelational(TaskRelational taskRelational,
            MetaDataCatalogObject gatewayCatalog,
            IJsonObject gatewayJsonObject);
    }
}

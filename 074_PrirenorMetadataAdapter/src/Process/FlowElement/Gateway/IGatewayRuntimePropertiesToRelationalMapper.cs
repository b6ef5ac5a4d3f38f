using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Gateway
{
    /// <summary>
    /// Provides the service to map gateway json properties to task relationa a table
    /// </summary>
    internal interface IGatewayRuntimePropertiesToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object to relational.
        /// </summary>
        /// <param name="gatewayJsonObject">The gateway json object.</param>
        /// <param name="taskRelational">The task relational.</param>
        void BuildRuntimePropertiesToRelational(IJsonObject gatewayJsonObject,
            TaskRelational taskRelational);
    }
}

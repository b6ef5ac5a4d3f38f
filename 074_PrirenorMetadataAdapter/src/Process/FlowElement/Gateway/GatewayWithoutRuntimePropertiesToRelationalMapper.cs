/*
 * Handles gateways without runtime properties. It ignores the catalog entry and the JSON and only
 * asks ITaskDefaultRuntimePropertiesToRelationalMapper to put default runtime values on the
 * TaskRelational. It is bound for exclusive, parallel and event-based gateways, and
 * GatewayToRelationalMapper sets the task type after it returns.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Gateway
{
    /// <summary>
    /// Implementation of <see cref="IGatewayJsonObjectToRelationalMapper" /> This class map gateway types that not contain runtime properties.
    /// </summary>
    internal class GatewayWithoutRuntimePropertiesToRelationalMapper : IGatewayJsonObjectToRelationalMapper
    {
        /// <summary>
        /// The same interface EventToRelationalMapper uses for events without a runtime object.
        /// </summary>
        private readonly ITaskDefaultRuntimePropertiesToRelationalMapper _taskDefaultRuntimePropertiesToRelational;

        public GatewayWithoutRuntimePropertiesToRelationalMapper(ITaskDefaultRuntimePropertiesToRelationalMapper taskDefaultRuntimePropertiesToRelational)
        {
            _taskDefaultRuntimePropertiesToRelational = taskDefaultRuntimePropertiesToRelational;
        }

        #region IGatewayJsonObjectToRelationalMapper Implementation

        public void BuildGatewayCatalogObjectToRelational(TaskRelational taskRelational, MetaDataCatalogObject gatewayCatalog, IJsonObject gatewayJsonObject)
        {
            _taskDefaultRuntimePropertiesToRelational.SetDefaultRuntimePropertiesToRelational(taskRelational);
        }
        #endregion
    }
}

/*
 * Maps inclusive gateways in two ordered steps: basic flow element properties from the catalog
 * entry and the JSON, then the gateway runtime properties from the JSON. GatewayToRelationalMapper
 * sets idTaskType after this call, replacing any value written here.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Gateway
{
    /// <summary>
    /// Implementation of <see cref="IGatewayJsonObjectToRelationalMapper"/>.
    /// This class map inclusive gateway types that contain runtime properties.
    /// </summary>
    internal class InclusiveGatewayRuntimePropertiesToRelationalMapper : IGatewayJsonObjectToRelationalMapper
    {
        private readonly ITaskBasicPropertiesJsonObjectToRelationalMapper _taskBasicPropertiesMapper;
        private readonly IGatewayRuntimePropertiesToRelationalMapper _gatewayRuntimeProperties;

        public InclusiveGatewayRuntimePropertiesToRelationalMapper(
            ITaskBasicPropertiesJsonObjectToRelationalMapper taskBasicPropertiesMapper,
            IGatewayRuntimePropertiesToRelationalMapper gatewayRuntimeProperties
            )
        {
            _taskBasicPropertiesMapper = taskBasicPropertiesMapper;
            _gatewayRuntimeProperties = gatewayRuntimeProperties;
        }

        public void BuildGatewayCatalogObjectToRelational(TaskRelational taskRelational, MetaDataCatalogObject gatewayCatalog, IJsonObject gatewayJsonObject)
        {
           // Runs first, so if both mappers write the same field, the runtime mapper's value is
           // the one kept.
           _taskBasicPropertiesMapper.BuildFlowElementCatalogObjectToRelational(taskRelational, gatewayCatalog, gatewayJsonObject);
           // The argument order here is the JSON first and the TaskRelational second, the reverse
           // of the call above.
           _gatewayRuntimeProperties.BuildRuntimePropertiesToRelational(gatewayJsonObject, taskRelational);
        }
    }
}

/*
 * Fills one TaskRelational row for a complex gateway by running three collaborators in turn on the
 * same object. The shared basic-property mapper runs first, then the gateway runtime mapper, then
 * the scope definition mapper. Each step writes into taskRelational, so later steps see the fields
 * that earlier ones set, such as idTask from the basic mapper.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Gateway
{
    class ComplexGatewayRuntimePropertiesToRelationalMapper : IGatewayJsonObjectToRelationalMapper
    {
        private readonly ITaskBasicPropertiesJsonObjectToRelationalMapper _taskBasicPropertiesMapper;
        private readonly IGatewayRuntimePropertiesToRelationalMapper _gatewayRuntimePropertiesToRelationalMapper;
        private readonly IScopeDefMapper _scopeDefMapper;

        public ComplexGatewayRuntimePropertiesToRelationalMapper(
            ITaskBasicPropertiesJsonObjectToRelationalMapper taskBasicPropertiesMapper,
            IGatewayRuntimePropertiesToRelationalMapper gatewayRuntimePropertiesToRelationalMapper,
            IScopeDefMapper scopeDefMapper)
        {
            _taskBasicPropertiesMapper = taskBasicPropertiesMapper;
            _gatewayRuntimePropertiesToRelationalMapper = gatewayRuntimePropertiesToRelationalMapper;
            _scopeDefMapper = scopeDefMapper;
        }

        public void BuildGatewayCatalogObjectToRelational(TaskRelational taskRelational, MetaDataCatalogObject gatewayCatalog,
            IJsonObject gatewayJsonObject)
        {
            _taskBasicPropertiesMapper.BuildFlowElementCatalogObjectToRelational(taskRelational, gatewayCatalog,
                gatewayJsonObject);
            _gatewayRuntimePropertiesToRelationalMapper.BuildRuntimePropertiesToRelational(gatewayJsonObject,
                taskRelational);
            // Runs last, after idTask, idWorkflow and the runtime references are already on
            // taskRelational.
            _scopeDefMapper.GetScopeDefProperties(taskRelational);
        }
    }
}

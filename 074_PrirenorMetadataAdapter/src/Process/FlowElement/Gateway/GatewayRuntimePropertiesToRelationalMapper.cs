/*
 * Reads the gateway's optional "runtime" object and copies two references from it onto the task
 * row. The "taskToSynchronize" GUID is turned into an integer Task id. The "mainFormRef" reference
 * is stored in idForm exactly as GetReferenceGuid returns it.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Gateway
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class GatewayRuntimePropertiesToRelationalMapper : IGatewayRuntimePropertiesToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly IReferenceMapper _referenceMapper;

        public GatewayRuntimePropertiesToRelationalMapper(IRelationGuidId relationGuidId, IReferenceMapper referenceMapper)
        {
            _relationGuidId = relationGuidId;
            _referenceMapper = referenceMapper;
        }

        public void BuildRuntimePropertiesToRelational(IJsonObject gatewayJsonObject, TaskRelational taskRelational)
        {
            var runtimeProperties = gatewayJsonObject.GetObjectProperty("runtime");
            // When there is no runtime object, idTaskToSync and idForm keep whatever values they
            // already had.
            if (runtimeProperties != null)
            {
                SetIdTaskToSync(taskRelational, runtimeProperties);
                taskRelational.idForm = _referenceMapper.GetReferenceGuid(runtimeProperties, "mainFormRef");
            }
        }

        private void SetIdTaskToSync(TaskRelational taskRelational, IJsonObject runtimeProperties)
        {
            var taskToSyncRef = _referenceMapper.GetReferenceGuid(runtimeProperties, "taskToSynchronize");
            // A missing reference gives null with no lookup; otherwise GetId maps the GUID to its
            // id in the Task table.
            taskRelational.idTaskToSync = taskToSyncRef == null ? (int?) null : _relationGuidId.GetId(taskToSyncRef.Value, TableType.Task);
        }
    }
}

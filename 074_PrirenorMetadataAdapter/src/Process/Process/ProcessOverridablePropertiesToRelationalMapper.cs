/*
 * Copies three overridable process properties from a JSON object onto a workflow row: estimated
 * duration and risk time as nullable integers, and mobile access as a boolean.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Process
{
    [DefaultInterfaceImplementation(
        LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ProcessOverridablePropertiesToRelationalMapper : IProcessOverridablePropertiesToRelationalMapper
    {
        public void BuildCatalogObjectToRelational(WorkflowRelational workflowRelational, ProcessOverridablePropertiesCatalog processOverridablePropertiesCatalog, IJsonObject jsonObject)
        {
            // A null target is replaced so that the mapping step never dereferences null.
            workflowRelational = workflowRelational ?? new WorkflowRelational();
            MapJObjectToWorkflowRelational(jsonObject, workflowRelational);
        }

        private void MapJObjectToWorkflowRelational(IJsonObject processOverridablePropertiesJsonObject, WorkflowRelational workflowRelational)
        {
            // The JSON names differ from the field names: estimatedDuration feeds
            // wfEstimatedDuration, riskTime feeds atRiskTime and mobileAccess feeds
            // wfMobileAccess. All three field names also appear in WorkflowColumnsMapping.
            workflowRelational.wfEstimatedDuration = processOverridablePropertiesJsonObject.GetPropertyValue<int?>("estimatedDuration");
            workflowRelational.atRiskTime = processOverridablePropertiesJsonObject.GetPropertyValue<int?>("riskTime");
            workflowRelational.wfMobileAccess = processOverridablePropertiesJsonObject.GetPropertyValue<bool>("mobileAccess");
        }
    }
}

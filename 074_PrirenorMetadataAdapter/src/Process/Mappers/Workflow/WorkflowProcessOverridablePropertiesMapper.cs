/*
 * Handles the WorkflowProcessOverridableProperties key. The catalog object is narrowed to
 * ProcessOverridablePropertiesCatalog and passed, with the JSON, to the process overridable
 * properties mapper, which writes into the same workflow relational entity type that
 * WorkflowProcessMapper fills.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Process;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Workflow
{
    internal class WorkflowProcessOverridablePropertiesMapper : IWorkflowConcreteMapper
    {
        private readonly IProcessOverridablePropertiesToRelationalMapper _processOverridablePropertiesToRelationalMapper;

        public WorkflowProcessOverridablePropertiesMapper(IProcessOverridablePropertiesToRelationalMapper processOverridablePropertiesToRelationalMapper)
        {
            _processOverridablePropertiesToRelationalMapper = processOverridablePropertiesToRelationalMapper;
        }

        public void Map(WorkflowRelational workflowRelational, MetaDataCatalogObject metadataCatalogObject, IJsonObject jsonObject)
        {
            // A mismatched catalog type throws InvalidCastException here, before the call reaches
            // the delegated mapper.
            var processOverridablePropertiesCatalog = (ProcessOverridablePropertiesCatalog)metadataCatalogObject;

            _processOverridablePropertiesToRelationalMapper.BuildCatalogObjectToRelational(workflowRelational, processOverridablePropertiesCatalog, jsonObject);
        }
    }
}

/*
 * Handles the WorkflowProcess key by narrowing the catalog object to ProcessCatalog and delegating
 * to the process-to-relational mapper, which fills the workflow relational entity from the catalog
 * object and the JSON.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Process;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Workflow
{
    internal class WorkflowProcessMapper : IWorkflowConcreteMapper
    {
        private readonly IProcessToRelationalMapper _processToRelationalMapper;

        public WorkflowProcessMapper(IProcessToRelationalMapper processToRelationalMapper)
        {
            _processToRelationalMapper = processToRelationalMapper;
        }

        public void Map(WorkflowRelational workflowRelational, MetaDataCatalogObject metadataCatalogObject, IJsonObject jsonObject)
        {
            // Throws InvalidCastException when the runtime type is not ProcessCatalog.
            var processCatalog = (ProcessCatalog)metadataCatalogObject;

            _processToRelationalMapper.BuildCatalogObjectToRelational(workflowRelational, processCatalog, jsonObject);
        }
    }
}

using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Workflow;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.Mappers
{
    /// <summary>
    /// Class to map JSON Objects to metadata entity objects.
    /// </summary>
    internal class WorkflowMapper : IRelationalObjectMapper
    {
        private readonly IWorkflowConcreteMapperFactory _workflowConcreteMapperFactory;

        public WorkflowMapper(IWorkflowConcreteMapperFactory workflowConcreteMapper)
        {
            _workflowConcreteMapperFactory = workflowConcreteMapper;
        }

        /// <summary>
        /// Map JSON Objects to metadata entity objects.
        /// </summary>
        /// <param name="jsonObject">JSON Object to get information, plain object taken from repository or file system</param>
        public void BuildCatalogObjectToRelational(IRelationalObject relationalObject, MetaDataCatalogObject metadataObjectAdapter, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // Throws InvalidCastException if the relational object is not a WorkflowRelational,
            // regardless of element type.
            var workflowProcessRelational = (WorkflowRelational)relationalObject;

            IWorkflowConcreteMapper mapper;

            // Only element types registered in the workflow factory are mapped; any other type is
            // ignored without error.
            if (_workflowConcreteMapperFactory.TryGetInstance(metadataObjectAdapter.Type, out mapper))
            {
                // The processes dictionary is dropped here because workflow concrete mappers take
                // only the element and its JSON.
                mapper.Map(workflowProcessRelational, metadataObjectAdapter, jsonObject);
            }
        }
    }
}

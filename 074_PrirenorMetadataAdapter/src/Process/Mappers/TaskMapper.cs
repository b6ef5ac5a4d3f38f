using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Mappers
{
    /// <summary>
    /// Class to map JSON Objects to metadata entity objects.
    /// </summary>
    internal class TaskMapper : IRelationalObjectMapper
    {
        private readonly ITaskConcreteMapperFactory _taskConcreteMapperFactory;

        public TaskMapper(ITaskConcreteMapperFactory taskConcreteMapperFactory)
        {
            _taskConcreteMapperFactory = taskConcreteMapperFactory;
        }

        /// <summary>
        /// Map JSON Objects to metadata entity objects.
        /// </summary>
        /// <param name="jsonObject">JSON Object to get information, plain object taken from repository or file system</param>
        public void BuildCatalogObjectToRelational(IRelationalObject relationalObject, MetaDataCatalogObject metadataObjectAdapter, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // The cast throws InvalidCastException if the caller passes any relational object
            // other than a TaskRelational, even when no concrete mapper is found.
            var workflowTaskRelational = (TaskRelational)relationalObject;

            ITaskConcreteMapper mapper;
            // Element types with no entry in the task factory are skipped silently, leaving the
            // relational object unchanged rather than raising an error.
            if (_taskConcreteMapperFactory.TryGetInstance(metadataObjectAdapter.Type, out mapper))
            {
                // The processes dictionary is not passed on; task concrete mappers only see the
                // element and its JSON.
                mapper.Map(workflowTaskRelational, metadataObjectAdapter, jsonObject);
            }
        }
    }
}

using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Transition;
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
    internal class TransitionMapper : IRelationalObjectMapper
    {
        private readonly ITransitionConcreteMapperFactory _transitionConcreteMapperFactory;

        public TransitionMapper(ITransitionConcreteMapperFactory transitionConcreteMapperFactory)
        {
            _transitionConcreteMapperFactory = transitionConcreteMapperFactory;
        }

        /// <summary>
        /// Map JSON Objects to metadata entity objects.
        /// </summary>
        /// <param name="jsonObject">JSON Object to get information, plain object taken from repository or file system</param>
        public void BuildCatalogObjectToRelational(IRelationalObject relationalObject, MetaDataCatalogObject metadataObjectAdapter, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            ITransitionConcreteMapper mapper;

            // The cast runs before the factory lookup, so a wrong relational type fails even for
            // element types that would be skipped.
            var workflowTransitionRelational = (TransitionRelational)relationalObject;

            // Unregistered element types fall through without error and the transition record is
            // left as it was.
            if (_transitionConcreteMapperFactory.TryGetInstance(metadataObjectAdapter.Type, out mapper))
            {
                // Unlike tasks and workflows, transition mappers receive the processes dictionary,
                // presumably to resolve elements referenced by the flow.
                mapper.Map(workflowTransitionRelational, metadataObjectAdapter, processesCatalogObjects, jsonObject);
            }
        }
    }
}

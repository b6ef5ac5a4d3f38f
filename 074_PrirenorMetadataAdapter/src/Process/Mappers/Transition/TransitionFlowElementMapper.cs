/*
 * Maps a flow element onto a transition by narrowing the catalog object to FlowElementCatalog and
 * delegating to the same sequence flow mapper that ArtifactToRelationalMapper uses for
 * associations.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.SequenceFlow;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Transition
{
    internal class TransitionFlowElementMapper : ITransitionConcreteMapper
    {
        private readonly ISequenceFlowToRelationalMapper _sequenceFlowToRelationalMapper;

        public TransitionFlowElementMapper(ISequenceFlowToRelationalMapper sequenceFlowToRelationalMapper)
        {
            _sequenceFlowToRelationalMapper = sequenceFlowToRelationalMapper;
        }

        public void Map(TransitionRelational transitionRelational, MetaDataCatalogObject metadataCatalogObject, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // A catalog object of another type makes this cast throw InvalidCastException, and the
            // catalog dictionary is forwarded last, after the JSON.
            var sequenceFlowCatalog = (FlowElementCatalog)metadataCatalogObject;

            _sequenceFlowToRelationalMapper.BuildCatalogObjectToRelational(transitionRelational, sequenceFlowCatalog, jsonObject, processesCatalogObjects);
        }
    }
}

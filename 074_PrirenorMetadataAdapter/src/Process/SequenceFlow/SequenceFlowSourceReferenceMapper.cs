/*
 * Sets a transition's idTaskFrom from the sourceRef of a sequence flow's JSON. When the source is
 * a boundary event, the boundary event mapper returns a task guid, which is turned into a numeric
 * task id. Any other source is resolved to a task id directly by the sequence flow reference
 * mapper. SequenceFlowToRelationalMapper reads the stored value to decide whether a condition is
 * mapped.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.BoundaryEvent;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SequenceFlowSourceReferenceMapper : ISequenceFlowSourceReferenceMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly ISequenceFlowCatalogReferenceMapper _sequenceFlowCatalogReferenceMapper;
        private readonly IBoundaryEventCatalogReferenceMapper _boundaryEventCatalogReferenceMapper;

        public SequenceFlowSourceReferenceMapper(IBoundaryEventCatalogReferenceMapper boundaryEventCatalogReferenceMapper,
            ISequenceFlowCatalogReferenceMapper sequenceFlowCatalogReferenceMapper, IRelationGuidId relationGuidId)
        {
            _boundaryEventCatalogReferenceMapper = boundaryEventCatalogReferenceMapper;
            _sequenceFlowCatalogReferenceMapper = sequenceFlowCatalogReferenceMapper;
            _relationGuidId = relationGuidId;
        }

        public void MapSourceReference(TransitionRelational transitionRelational, MetaDataCatalogObject flowElementCatalog,
            IJsonObject jsonObject, Dictionary<Guid, MetaDataCatalogObject> flowElementsCatalogObjects)
        {
            int? idTaskFrom;
            if (_boundaryEventCatalogReferenceMapper.IsReferenceABoundaryEvent(jsonObject, "sourceRef", flowElementsCatalogObjects))
            {
                var taskId = _boundaryEventCatalogReferenceMapper.GetBoundaryReferenceTaskGuid(jsonObject, "sourceRef",
                    flowElementsCatalogObjects);

                // The task guid is converted to its integer id for TableType.Task; the id is
                // nullable, as in the other branch.
                idTaskFrom = _relationGuidId.GetId(taskId, TableType.Task);
            }
            else
            {
                idTaskFrom = _sequenceFlowCatalogReferenceMapper.GetTaskId(jsonObject, "sourceRef");
            }
            // A null id is stored as it is, and this makes SequenceFlowToRelationalMapper skip
            // condition mapping.
            transitionRelational.idTaskFrom = idTaskFrom;
        }
    }
}

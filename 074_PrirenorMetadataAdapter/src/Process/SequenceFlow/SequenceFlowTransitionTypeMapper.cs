/*
 * Sets a transition's idTransitionType from the source of its sequence flow. The field is first
 * reset to 1. Only when sourceRef names a boundary event is it replaced by the transition type
 * that the boundary event mapper reports for that source.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.BoundaryEvent;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SequenceFlowTransitionTypeMapper : ISequenceFlowTransitionTypeMapper
    {
        private readonly IBoundaryEventCatalogReferenceMapper _boundaryEventCatalogReferenceMapper;
        private readonly IReferenceMapper _referenceMapper;

        public SequenceFlowTransitionTypeMapper(IBoundaryEventCatalogReferenceMapper boundaryEventCatalogReferenceMapper,
            IReferenceMapper referenceMapper)
        {
            _boundaryEventCatalogReferenceMapper = boundaryEventCatalogReferenceMapper;
            _referenceMapper = referenceMapper;
        }

        public void MapTransitionType(TransitionRelational transitionRelational, MetaDataCatalogObject flowElementCatalog,
            IJsonObject jsonObject, Dictionary<Guid, MetaDataCatalogObject> flowElementsCatalogObjects)
        {
            const string sourceRef = "sourceRef";
            // Used here only to test whether a source exists; the boundary check below reads
            // sourceRef from the JSON again.
            var sourceReference = _referenceMapper.GetReferenceGuid(jsonObject, sourceRef);

            const byte defaultTransitionType = 1;
            // Every ordinary source gets the default, so a type stored while the source was a
            // boundary event does not stay once the source is an ordinary task.
            transitionRelational.idTransitionType = defaultTransitionType;

            // With no source reference, the default stays.
            if (sourceReference == null)
            {
                return;
            }

            // A source that is an ordinary task falls through with the default already set.
            if (_boundaryEventCatalogReferenceMapper.IsReferenceABoundaryEvent(jsonObject, sourceRef, flowElementsCatalogObjects))
            {
                var boundaryEventTransitionType = _boundaryEventCatalogReferenceMapper.GetBoundaryReferenceTransitionType(jsonObject, sourceRef, flowElementsCatalogObjects);

                // The boundary event mapper's value is cast to byte to match idTransitionType.
                transitionRelational.idTransitionType = (byte)boundaryEventTransitionType;
            }
        }
    }
}

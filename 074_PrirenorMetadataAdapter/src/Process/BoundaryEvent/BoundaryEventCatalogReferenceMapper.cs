/*
 * Follows a named reference from a flow element's JSON to the JSON of the catalog object it points
 * at, then reads that target. The public methods report whether the target is a boundary event,
 * which task it is attached to, and which transition type its element type maps to. Each method
 * repeats the lookup through the catalog reference helper, so none of them depends on a prior call
 * to another.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.BoundaryEvent
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class BoundaryEventCatalogReferenceMapper : IBoundaryEventCatalogReferenceMapper
    {
        private readonly IReferenceMapper _referenceMapper;
        private readonly IElementTypeToTransitionTypeMapper _elementTypeToTransitionTypeMapper;
        private readonly ICatalogReferenceJson _catalogReferenceJson;

        public BoundaryEventCatalogReferenceMapper(IReferenceMapper referenceMapper,IElementTypeToTransitionTypeMapper elementTypeToTransitionTypeMapper,ICatalogReferenceJson catalogReferenceJson)
        {
            _referenceMapper = referenceMapper;
            _elementTypeToTransitionTypeMapper = elementTypeToTransitionTypeMapper;
            _catalogReferenceJson = catalogReferenceJson;
        }

        /// <summary>
        /// A target counts as a boundary event when its eventType contains "Boundary". A missing
        /// target, a missing eventType or an empty string all give false.
        /// </summary>
        public bool IsReferenceABoundaryEvent(IJsonObject jsonObject, string referenceName, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects)
        {

            var jsonForCatalog = _catalogReferenceJson.GetCatalogReferenceJson(jsonObject, referenceName, processesCatalogObjects);

            var isABoundaryEvent = false;

            if (jsonForCatalog != null)
            {
                var eventType = jsonForCatalog.GetPropertyValue<string>
                                                ("eventType");
                if (!string.IsNullOrEmpty(eventType))
                {
                    // Contains is ordinal and case-sensitive: "BoundaryTimer" gives true, but
                    // "boundaryTimer" gives false.
                    isABoundaryEvent = eventType.Contains("Boundary");
                }
                
            }

            return isABoundaryEvent;
        }

        /// <summary>
        /// Reads attachedToRef.baref.ref from the target JSON. A null target makes the reference
        /// mapper throw NullReferenceException. A missing attachedToRef or baref yields null, and
        /// .Value then throws InvalidOperationException.
        /// </summary>
        public Guid GetBoundaryReferenceTaskGuid(IJsonObject jsonObject, string referenceName, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects)
        {

            var jsonForCatalog = _catalogReferenceJson.GetCatalogReferenceJson(jsonObject, referenceName, processesCatalogObjects);

            var attachedRef = _referenceMapper.GetReferenceGuid(jsonForCatalog, "attachedToRef");
           
            return attachedRef.Value;
        }

        /// <summary>
        /// Parses the target's elementType into a transition type. A null target throws
        /// NullReferenceException here, and names outside the mapper's table throw inside
        /// GetTransitionType.
        /// </summary>
        public TransitionType GetBoundaryReferenceTransitionType(IJsonObject jsonObject, string referenceName, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects)
        {
            var jsonForCatalog = _catalogReferenceJson.GetCatalogReferenceJson(jsonObject, referenceName, processesCatalogObjects);

            var elementType = jsonForCatalog.GetPropertyValue<string>("elementType");

            

            return _elementTypeToTransitionTypeMapper.GetTransitionType(elementType);
        }

    }


}

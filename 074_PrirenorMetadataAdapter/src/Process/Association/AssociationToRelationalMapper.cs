/*
 * Sets the transition type of an association from the kind of element its source is. When
 * sourceRef points to a boundary event among the given catalog objects, the transition is Normal.
 * In every other case, including a source that cannot be found, it is Relation.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.BoundaryEvent;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Association
{

    
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class AssociationToRelationalMapper : IAssociationToRelationalMapper
    {
        private readonly IBoundaryEventCatalogReferenceMapper _boundaryEventCatalogReferenceMapper;

        public AssociationToRelationalMapper(IBoundaryEventCatalogReferenceMapper boundaryEventCatalogReferenceMapper)
        {
            _boundaryEventCatalogReferenceMapper = boundaryEventCatalogReferenceMapper;
        }

        public void BuildCatalogObjectToRelational(TransitionRelational transitionRelational, 
                                                    FlowElementCatalog flowElementCatalog, IJsonObject jsonObject, 
                                                    System.Collections.Generic.Dictionary<System.Guid, MetaDataCatalogObject> flowElementsCatalogObjects)
        {
            // Only the sourceRef reference is checked; the target of the association plays no part
            // here.
            if (_boundaryEventCatalogReferenceMapper.IsReferenceABoundaryEvent
                (jsonObject, "sourceRef", flowElementsCatalogObjects))
            {
                transitionRelational.idTransitionType = (int)TransitionType.Normal;
            }
            else
            {
                transitionRelational.idTransitionType = (int)TransitionType.Relation;
            }
        }
    }

}

using System;
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

using DataObject = PrireNor.PM.BusinessEntities.BPMN.DataObject;
using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements
{
    /// <summary>
    /// Concrete mapper for the BPMN 2.0 data element.
    /// </summary>
    internal class DataElementMapper : IConcreteFlowElementMapper
    {
        /// <summary>
        /// Not needed to support in this mapper.
        /// </summary>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
        }

        /// <summary>
        /// Maps DataObject, DataObjectReference and DataStoreReference all onto the single 1.2
        /// DataObject type.
        /// </summary>
        public GraphicalElement ToBpmn12( FlowElement bpmn20FlowElement )
        {
            // validating data
            if( bpmn20FlowElement == null ) 
            {
                // Only null is rejected here; type checking is done by the switch below.
                throw new ArgumentException("The parameter must be a valid data element" );
            }
            
            // Variable declaration
            DataObject data = new DataObject();
            
            // Acording to the Element type we do the mapping
            switch( bpmn20FlowElement.ElementType )
            {
                // Each case casts on the strength of ElementType, so ElementType must agree with
                // the runtime type or the cast throws InvalidCastException.
                case ElementType.DataObject:
                    data = Bpmn20DataObjectToBpmn12( (BusinessEntities.BPMN20.DataObject) bpmn20FlowElement );
                    break;

                case ElementType.DataObjectReference:
                    data = Bpmn20DataObjectReferenceToBpmn12( (BusinessEntities.BPMN20.DataObjectReference) bpmn20FlowElement );
                    break;
                case ElementType.DataStoreReference:
                    data = Bpmn20DataStoreReferenceToBpmn12((BusinessEntities.BPMN20.DataStoreReference)bpmn20FlowElement);
                    break;
            }
            
            return data;
        }
        
        
        /// <summary>
        /// Method to map a BPMN 2.0 DataObject into a BPMN 1.2.
        /// </summary>
        /// <param name="bpmn20DataObject">The element to be mapped.</param>
        internal DataObject Bpmn20DataObjectToBpmn12( BusinessEntities.BPMN20.DataObject bpmn20DataObject )
        {
            // Only the state's display name is carried over; the 1.2 object gets no Id from the
            // 2.0 element.
            DataObject bpmn12DataObject = new DataObject();
            if( bpmn20DataObject.DataState != null )
            {
                bpmn12DataObject.State = bpmn20DataObject.DataState.DisplayName;
            }

            return bpmn12DataObject;
        }
 
        /// <summary>
        /// Method to map a BPMN 2.0 DataObjectReference into a BPMN 1.2.
        /// </summary>
        /// <param name="bpmn20DataObjectReference">The element to be mapped.</param>
        internal DataObject Bpmn20DataObjectReferenceToBpmn12( BusinessEntities.BPMN20.DataObjectReference bpmn20DataObjectReference )
        {
            // Same mapping as a plain DataObject: only the state display name survives.
            DataObject bpmn12DataObject = new DataObject();
            if( bpmn20DataObjectReference.DataState != null )
            {
                bpmn12DataObject.State = bpmn20DataObjectReference.DataState.DisplayName;
            }
            
            return bpmn12DataObject;
        }

        /// <summary>
        /// Method to map a BPMN 2.0 DataStoreReference into a BPMN 1.2.
        /// </summary>
        /// <param name="bpmn20DataStoreReference">The element to be mapped.</param>
        internal DataObject Bpmn20DataStoreReferenceToBpmn12(BusinessEntities.BPMN20.DataStoreReference bpmn20DataStoreReference)
        {
            // A data store reference becomes a 1.2 DataObject too, so the round trip through
            // ToBpmn20 comes back as a DataObject rather than a store reference.
            DataObject bpmn12DataObject = new DataObject();
            if (bpmn20DataStoreReference.DataState != null)
            {
                bpmn12DataObject.State = bpmn20DataStoreReference.DataState.DisplayName;
            }

            return bpmn12DataObject;
        }

        /// <summary>
        /// Transforms a BPMN 1.2 element into its BPMN 2.0 counterpart. 
        /// </summary>
        /// <param name="bpmn12GraphicalElement">
        /// The element to be mapped.
        /// </param>
        /// <returns>
        /// BPMN 2.0 DataObject object.
        /// </returns>
        public FlowElement ToBpmn20( GraphicalElement bpmn12GraphicalElement )
        {
            // Validating the data
            var bpmn12DataObject = bpmn12GraphicalElement as DataObject;
            
            // Validating the data
            if ( bpmn12DataObject == null)
            {
                throw new ArgumentException("The parameter must be a valid data object" );
            }
            
            // Variable declaration and initialization
            var bpmn20DataObject = new BusinessEntities.BPMN20.DataObject { Id = bpmn12DataObject.Id, IsCollection = false, };
            
            // A DataState is always created, even when State is null, so the 2.0 object never has
            // a null DataState.
            bpmn20DataObject.DataState =
                new DataState
                {
                    DisplayName = bpmn12DataObject.State,
            };
            
            return bpmn20DataObject;
        }

        /// <summary>
        /// Not needed to support in this mapper.
        /// </summary>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, ElementCollection<Resource> resources)
        {
        }
    }
}

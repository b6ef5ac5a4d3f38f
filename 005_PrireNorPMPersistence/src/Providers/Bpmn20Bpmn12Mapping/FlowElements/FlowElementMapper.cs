/*
 * Sends flow-element mapping to a concrete mapper chosen by the element's runtime type, using the
 * factory passed to the constructor. Conversion in either direction looks up one mapper from the
 * source object's type and delegates to it. The two association methods instead fan out to every
 * mapper the factory lists, passing each one the same element list.
 */
#region Using

using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

#endregion

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements
{
    internal class FlowElementMapper : IConcreteGraphicalElementMapper
    {
        private IConcreteFlowElementMapperFactory _concreteFlowElementMapperFactory;

        public FlowElementMapper(IConcreteFlowElementMapperFactory concreteFlowElementMapperFactory)
        {
            _concreteFlowElementMapperFactory = concreteFlowElementMapperFactory;
        }

        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            //Map each element
            foreach (var concreteFlowElementMapper in _concreteFlowElementMapperFactory.AllMappers)
            {
                concreteFlowElementMapper.AssociateBpmn12Elements(allElements);
            }
        }


        /// <summary>
        /// The mapper is chosen from GetType(), which is the object's exact runtime type and not
        /// its declared type.
        /// </summary>
        public GraphicalElement ToBpmn12(GraphicalElementBase bpmn20FlowElement)
        {
            var concreteFlowElementMapper =
                _concreteFlowElementMapperFactory.GetMapperFromBpmn20(bpmn20FlowElement.GetType());

            var result = concreteFlowElementMapper.ToBpmn12(bpmn20FlowElement as FlowElement);
            return result;
        }

        /// <summary>
        /// The lookup works the same way in this direction, keyed on the runtime type of the BPMN
        /// 1.2 element.
        /// </summary>
        public GraphicalElementBase ToBpmn20(GraphicalElement bpmn12GraphicalElement)
        {
            var concreteFlowElementMapper =
                _concreteFlowElementMapperFactory.GetMapperFromBpmn12(bpmn12GraphicalElement.GetType());

            FlowElement result = concreteFlowElementMapper.ToBpmn20(bpmn12GraphicalElement);
            return result;
        }


        /// <summary>
        /// Each concrete mapper receives the whole element list and the resource collection, so any
        /// of them can link its own elements to other elements or to resources.
        /// </summary>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, ElementCollection<Resource> resources)
        {
            //Map each element
            foreach (var concreteFlowElementMapper in _concreteFlowElementMapperFactory.AllMappers)
            {
                concreteFlowElementMapper.AssociateBpmn20Elements(allElements, resources);
            }
        }
    }
}

/*
 * Maps whole lists of flow elements between BPMN 2.0 and BPMN 1.2 by sending each element through
 * the injected graphical element mapper. Both directions keep the order and count of the input
 * list and throw ArgumentNullException on a null list.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements
{
    /// <summary>
    /// Maps flow elements
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class FlowElementsMapper : IFlowElementsMapper
    {
        private readonly IGraphicalElementMapper _graphicalElementMapper;

        public FlowElementsMapper(
            IGraphicalElementMapper graphicalElementMapper)
        {
            _graphicalElementMapper = graphicalElementMapper;
        }

        #region IFlowElementsMapper Members

        /// <summary>
        /// Each element becomes one BPMN 1.2 graphical element in the same position, so three flow
        /// elements give a list of three.
        /// </summary>
        public List<GraphicalElement> ToBpmn12(
            ElementCollection<FlowElement> bpmn20GraphicalElements)
        {
            if (bpmn20GraphicalElements == null)
                throw new ArgumentNullException("bpmn20GraphicalElements");

            var returnValue = bpmn20GraphicalElements.ConvertAll(
                bpmn20GraphicalElement =>
                    _graphicalElementMapper.ToBpmn12(bpmn20GraphicalElement));

            return returnValue;
        }

        public ElementCollection<FlowElement> ToBpmn20(List<FlowObject> bpmn12GraphicalElements)
        {
            if (bpmn12GraphicalElements == null)
                throw new ArgumentNullException("bpmn12GraphicalElements");

            // Each mapped result is cast to FlowElement, so the graphical element mapper must
            // return a flow element for every BPMN 1.2 flow object passed in.
            var returnValue = new ElementCollection<FlowElement>(
                bpmn12GraphicalElements.ConvertAll(
                    bpmn12GraphicalElement =>
                    _graphicalElementMapper.ToBpmn20(
                        bpmn12GraphicalElement).CastTo<FlowElement>()));

            return returnValue;
        }

        #endregion
    }
}

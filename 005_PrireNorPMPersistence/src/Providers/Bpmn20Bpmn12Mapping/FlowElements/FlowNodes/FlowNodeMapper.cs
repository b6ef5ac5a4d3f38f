using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;


namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes
{
    /// <summary>
    /// Dispatches each flow node to the concrete mapper that the factory registers for its node
    /// type. The association passes run every registered mapper.
    /// </summary>
    internal class FlowNodeMapper : IConcreteFlowElementMapper
    {
        /// <summary>
        /// Factory that provides the concrete mapper for each flow node type
        /// </summary>
        private readonly IConcreteFlowNodeMapperFactory _concreteFlowNodeMapperFactory;

        /// <summary>
        /// Creates a flow node mapper with the factory of concrete mappers
        /// </summary>
        /// <param name="concreteFlowNodeMapperFactory">The factory of concrete flow node mappers</param>
        public FlowNodeMapper(IConcreteFlowNodeMapperFactory concreteFlowNodeMapperFactory)
        {
            // The factory is stored unchecked; a null only fails on first use.
            _concreteFlowNodeMapperFactory = concreteFlowNodeMapperFactory;
        }

        /// <summary>
        /// Calls all the associators for the nodes
        /// </summary>
        /// <param name="allElements">A list of all the elements in the diagram</param>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            // Every mapper runs over the full element list, whatever the node types present, so
            // each mapper must accept lists that hold none of its own elements.
            foreach (IConcreteFlowNodeMapper mapper in _concreteFlowNodeMapperFactory.AllMappers)
            {
                mapper.AssociateBpmn12Elements(allElements);
            }
        }

        /// <summary>
        /// Returns a BPMN 1.2 flow node, based on a BPMN 2.0 flow node
        /// </summary>
        /// <param name="bpmn20FlowElement"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException" />
        public GraphicalElement ToBpmn12(BusinessEntities.BPMN20.FlowElement bpmn20FlowElement)
        {
            // The "as" cast turns a null argument and a non-flow-node argument into the same
            // ArgumentException below.
            BusinessEntities.BPMN20.FlowNode bpmn20FlowNode = bpmn20FlowElement as BusinessEntities.BPMN20.FlowNode;

            //if the bpmn20 element is not a flow node, throw exception
            if (bpmn20FlowNode == null)
            {
                // A null argument also lands here, as ArgumentException rather than
                // ArgumentNullException.
                throw new System.ArgumentException("The parameter must be a valid BPMN 2.0 Flow node");
            }

            //requests for the corresponding transformation mapper according to the flow node type
            IConcreteFlowNodeMapper concreteMapper = _concreteFlowNodeMapperFactory.GetMapperFromBpmn20(bpmn20FlowNode.FlowNodeType);

            //according to the requested mapper, generate the flow element.
            GraphicalElement pFlowElement = concreteMapper.ToBpmn12(bpmn20FlowNode);

            //the flow element has been transformed!
            return pFlowElement;
        }

        /// <summary>
        /// Returns a BPMN 2.0 flow node, based on a BPMN 1.2 flow node
        /// </summary>
        /// <param name="bpmn12GraphicalElement"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException" />
        public BusinessEntities.BPMN20.FlowElement ToBpmn20(GraphicalElement bpmn12GraphicalElement)
        {
            // The "as" cast means a null argument and a non-flow-object argument both end in the
            // ArgumentException below.
            BusinessEntities.BPMN.FlowObject bpmn12FlowObject = bpmn12GraphicalElement as BusinessEntities.BPMN.FlowObject;

            //if the bpmn12 element is not a flow object, throw exception
            if (bpmn12FlowObject == null)
            {
                // A null argument also lands here, as ArgumentException rather than
                // ArgumentNullException.
                throw new System.ArgumentException("The parameter must be a valid Flow Object");
            }

            //requests for the corresponding transformation mapper according to the flow node type
            IConcreteFlowNodeMapper concreteMapper = _concreteFlowNodeMapperFactory.GetMapperFromBpmn12(bpmn12FlowObject.FlowObjectType);

            //according to the requested mapper, generate the flow element.
            BusinessEntities.BPMN20.FlowNode pFlowNode = concreteMapper.ToBpmn20(bpmn12FlowObject);

            bpmn12FlowObject.State = bpmn12FlowObject.State;

            //the flow element has been transformed!
            return pFlowNode;
        }

        #region Implementation of IAssociateable<FlowElement>

        /// <summary>
        /// Asociative method to retrieve any desired association of the flow element
        /// </summary>
        /// <param name="allElements">The list containing all the elements gathered so far</param>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, BusinessEntities.Common.ElementCollection<Resource> resources)
        {
            // Every concrete mapper gets the full list and the shared resource collection, in the
            // order the factory gives them.
            foreach (IConcreteFlowNodeMapper mapper in _concreteFlowNodeMapperFactory.AllMappers)
            {
                mapper.AssociateBpmn20Elements(allElements, resources);
            }
        }

        #endregion
    }
}

using PrireNor.PM.BusinessEntities.BPMN20;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Defines all required methods to run a shape factory
    /// </summary>
    public interface IShapeFactory
    {
        /// <summary>
        /// Creates the crainiate element and his shape
        /// </summary>
        /// <param name="bpmnElementType">Type of the BPMN element.</param>
        /// <returns></returns>
        Element Create(ElementDescriptor bpmnElementType);
        /// <summary>
        /// Creates the diagram shape for an existing model element, as opposed to the overload that
        /// creates a new element from its descriptor.
        /// </summary>
        BaseShape Create(GraphicalElementBase graphicalElement);
        /// <summary>
        /// Creates a connecting shape object for the specified type
        /// </summary>
        /// <param name="connectingObjectType">Type of the connecting object.</param>
        /// <returns></returns>
        ConnectingShape Create(ConnectingObjectType connectingObjectType);
        /// <summary>
        /// Creates a connecting shape object for the specified connecting object
        /// </summary>
        /// <param name="connectingObject">The connecting object.</param>
        /// <returns></returns>
        ConnectingShape Create(IConnectingObject connectingObject);
    }
}

using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// A sequence flow drawn in both directions (named by LaneShape; another version's class)
    /// </summary>
    internal class BidirectionalSequenceFlowConnector : SequenceFlow
    {
        /// <summary>
        /// Gets the element the connector ends at
        /// </summary>
        public GraphicalElementBase GetDestinationElementShape()
        {
            return Target;
        }
    }

    internal static class CrossPoolElementExtensions
    {
        /// <summary>
        /// Tells whether the element is a message flow, the only flow that crosses pools
        /// </summary>
        public static bool IsCrossPoolMessageFlow(this GraphicalElementBase element)
        {
            return element != null && element.ElementType == ElementType.MessageFlow;
        }
    }
}

using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents a gateway with default sequence flow.
    /// </summary>
    public interface IGatewayWithDefaultSequenceFlow : IElement
    {
        /// <summary>
        /// Default outgoing flow (by definition, the priority outgoing flow).
        /// </summary>
        SequenceFlow DefaultSequenceFlow { get; set;}
        /// <summary>
        /// Default outgoing flow (by definition, the priority outgoing flow).
        /// </summary>
        string Default { get; set; }
    }
}

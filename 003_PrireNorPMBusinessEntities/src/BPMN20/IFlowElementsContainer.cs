using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents a flow element containers (Subprocess and Process elements).
    /// </summary>
    public interface IFlowElementsContainer
    {
        /// <summary>
        /// Gets the set of sub-elements.
        /// </summary>
        ElementCollection<FlowElement> FlowElements { get; }
        /// <summary>
        /// Gets the set of sub-artifacts.
        /// </summary>
        ElementCollection<Artifact> Artifacts { get; }
        /// <summary>
        /// LaneSet: Specifies a list of Lane elements that are contained in the same Diagram element, and that are defined in the 
        /// current XPDL document.
        /// </summary>
        ElementCollection<LaneSet> LaneSets { get; }
    }
}

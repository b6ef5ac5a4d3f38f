namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents a flow element with data outputs.
    /// </summary>
    public interface IFlowNodeWithDataOutputs
    {
        /// <summary>
        /// Collection of DataOutputAssociations.
        /// </summary>
        Common.ElementCollection<DataOutputAssociation> DataOutputAssociations { get; }
    }
}

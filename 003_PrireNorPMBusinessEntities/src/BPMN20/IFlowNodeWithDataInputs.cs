namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents a flow element with data inputs.
    /// </summary>
    public interface IFlowNodeWithDataInputs
    {
        /// <summary>
        /// Collection of DataInputs.
        /// </summary>
        Common.ElementCollection<DataInputAssociation> DataInputAssociations { get; }
    }
}

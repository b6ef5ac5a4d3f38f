namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Contains the possible condition types of a flow node element.
    /// </summary>
    public enum FlowNodeType
    {
        /// <summary>
        /// Activity.
        /// </summary>
        Activity,
        /// <summary>
        /// Gateway.
        /// </summary>
        Gateway,
        /// <summary>
        /// Event.
        /// </summary>
        Event,
        Task,
    }
}

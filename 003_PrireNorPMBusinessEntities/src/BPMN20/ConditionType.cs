namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Contains the possible condition types of a flow event.
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Expression.
        /// </summary>
        Expression,
        /// <summary>
        /// Default.
        /// </summary>
        Default
    }
}

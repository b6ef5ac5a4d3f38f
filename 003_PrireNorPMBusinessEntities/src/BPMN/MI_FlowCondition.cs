namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the possible values of the Multiple Instance Flow Condition.
	/// </summary>
    public enum MI_FlowCondition
    {
        /// <summary>
        /// Stablishes no special flow condition for a Multiple Instance Sub Process.
        /// </summary>
        None,
		/// <summary>
		/// Continues the flow as soon as the first task instance has finished.
		/// </summary>
        One,
		/// <summary>
		/// Continues the flow just when all the task instances have finished.
		/// </summary>
        All,
        /// <summary>
        /// Allows to specify a custom conditional expression.
        /// </summary>
        Complex,
        ALL,
        COMPLEX,
        NONE,
        ONE,
        Some,
    }
}

namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Specifies the condition to be met to activate the flow towards the following tasks.
    /// </summary>
    public enum FlowCondition
    {
        /// <summary>
        /// All Condition: The done flow in advance when all sources are complete.
        /// </summary>
        All = 1,

        /// <summary>
        /// None Condition: The flow is done when the source task ends
        /// </summary>
        None = 2,

        /// <summary>
        /// One Condition: The flow is done when the first antecedent task ends
        /// </summary>
        One = 3,

        /// <summary>
        /// Variable Condition: The flow is done if the condition is met
        /// to a variable.
        /// </summary>
        Variable = 4
    }
}

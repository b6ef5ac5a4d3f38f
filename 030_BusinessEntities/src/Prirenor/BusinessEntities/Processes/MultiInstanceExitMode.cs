namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Specifies the way to determine the next transition after executing 
    /// the task.
    /// </summary>
    public enum MultiInstanceExitMode
    {
        /// <summary>
        /// AllTokens exit mode: The flow is execute only when the task end all tokens.
        /// </summary>
        AllTokens = 1,

        /// <summary>
        /// EachToken exit mode: The flow is execute independently for each token.
        /// </summary>
        EachToken = 2,

        /// <summary>
        /// Variable exit mode: The flow is execute only if the condition is met
        /// to a variable.
        /// </summary>
        Variable = 3,

        /// <summary>
        /// One exit mode: The flow is execute only when the first
        /// token finish execution.
        /// </summary>
        One = 4
    }
}

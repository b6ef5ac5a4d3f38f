namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Specifies the way to execute the tasks in the 
    /// Multiinsttance.
    /// </summary>
    public enum MultiInstanceRunMode
    {
        /// <summary>
        /// Parallel: All tasks are activated at the same time
        /// </summary>
        Parallel = 1,

        /// <summary>
        /// Sequential: Tasks are activated one after another
        /// </summary>
        Sequential = 2
    }
}

namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Establishes the principle of prioritizing the queue tasks of the resource
    /// defined.
    /// </summary>
    public enum AllocationPrinciple
    {
        /// <summary>
        /// FIFO Principle: Task are arranged in order of arrival
        /// </summary>
        Fifo = 1,

        /// <summary>
        /// LIFO Principle: Tasks are arranged in inverse order of arrival
        /// </summary>
        Lifo = 2,

        /// <summary>
        /// SPT Principle: Tasks are arranged by order of minor cycle time
        /// </summary>
        Spt = 3,

        /// <summary>
        /// LPT Principle: Tasks are arranged by order of largest cycle time
        /// </summary>
        Lpt = 4,

        /// <summary>
        /// SRPT Principle: Tasks are arranged by minor order inverse
        /// </summary>
        Srpt = 5,

        /// <summary>
        /// LRPT Principle: Tasks are arranged by largest inverse order
        /// </summary>
        Lrpt = 6,

        /// <summary>
        /// EDD Principle: Tasks are arranged in order of expiry
        /// </summary>
        Edd = 7
    }
}

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Contains the possible values of the Multiple Instance Ordering.
    /// </summary>
    public enum MI_Ordering
    {
        /// <summary>
        /// Sequential ordering.
        /// </summary>
        Sequential,
        /// <summary>
        /// Parallel ordering.
        /// </summary>
        Parallel
    }
}

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Contains the possible condition types of a gateway element.
    /// </summary>
    public enum GatewayType
    {
        /// <summary>
        /// Exclusive gateway.
        /// </summary>
        Exclusive,
        /// <summary>
        /// Event Based Gateway.
        /// </summary>
        EventBased,
        /// <summary>
        /// Event Based (Exclusive) Gateway.
        /// </summary>
        EventBasedExclusive,
        /// <summary>
        /// Event Based (Parallel) Gateway.
        /// </summary>
        EventBasedParallel,
        /// <summary>
        /// Inclusive gateway.
        /// </summary>
        Inclusive,
        /// <summary>
        /// Complex gateway.
        /// </summary>
        Complex,
        /// <summary>
        /// Parallel gateway.
        /// </summary>
        Parallel,
        EventBasedExclusiveInstantiate,
        EventBasedExclusiveNonInstantiate,
        ExclusiveDataBased,
        ExclusiveEventBased,
        ExclusiveMerge,
        Unspecified,
    }
}

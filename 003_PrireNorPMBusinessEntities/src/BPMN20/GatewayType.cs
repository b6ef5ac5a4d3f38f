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
        ExclusiveDataBased,
        ExclusiveEventBased,
        ExclusiveMerge,
        Unspecified,

        // The XPDL 2.2 adapter and the SVG export name the event-based kinds by whether they instantiate:
        // the same kinds as EventBasedExclusive (instantiating) and EventBased (not instantiating).
        EventBasedExclusiveInstantiate = EventBasedExclusive,
        EventBasedExclusiveNonInstantiate = EventBased,
    }
}

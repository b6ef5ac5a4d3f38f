namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Event type.
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// Start type.
        /// </summary>
        Start,
        /// <summary>
        /// Intermediate Throw type.
        /// </summary>
        IntermediateThrow,
        /// <summary>
        /// Intermediate Catch type.
        /// </summary>
        IntermediateCatch,
        /// <summary>
        /// Boundary type.
        /// </summary>
        Boundary,
        /// <summary>
        /// End type.
        /// </summary>
        End,
        /// <summary>
        /// Implicit.
        /// </summary>
        Implicit,
        BoundaryEvent,
        EndEvent,
        Intermediate,
        IntermediateCatchEvent,
        IntermediateThrowEvent,
        StartEvent,
        Undefined,
    }
}

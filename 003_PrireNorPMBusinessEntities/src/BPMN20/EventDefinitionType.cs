namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// EventDefinitionType specifies the possible event definition types that an event can have.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    public enum EventDefinitionType
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Message.
        /// </summary>
        Message,
        /// <summary>
        /// Timer.
        /// </summary>
        Timer,
        /// <summary>
        /// Escalation.
        /// </summary>
        Escalation,
        /// <summary>
        /// Conditional.
        /// </summary>
        Conditional,
        /// <summary>
        /// Link.
        /// </summary>
        Link,
        /// <summary>
        /// Error.
        /// </summary>
        Error,
        /// <summary>
        /// Cancel.
        /// </summary>
        Cancel,
        /// <summary>
        /// Compensate.
        /// </summary>
        Compensation,
        /// <summary>
        /// Signal.
        /// </summary>
        Signal,
        /// <summary>
        /// Terminate.
        /// </summary>
        Terminate,
        /// <summary>
        /// Multiple.
        /// </summary>
        Multiple,
        Blank,
        CancelEventDefinition,
        Compensate,
        CompensateEventDefinition,
        Condition,
        ConditionalEventDefinition,
        ErrorEventDefinition,
        EscalationEventDefinition,
        LinkEventDefinition,
        MessageEventDefinition,
        MultipleEventDefinition,
        SignalEventDefinition,
        TimerEventDefinition,
        // Added: the parallel-multiple detail the modeler window (PrireNor.PM.UI) switches on.
        Parallel,
    }
}

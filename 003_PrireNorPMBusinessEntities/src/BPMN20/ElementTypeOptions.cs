using System;
namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents the options that Bpmn2.0 can set.
    /// </summary>
    [Flags]
    public enum ElementTypeOptions
    {
        /// <summary>
        /// None option is set.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Intermediate Event Catch.
        /// </summary>
        IntermediateEventCatch = 0x1,
        /// <summary>
        /// Intermediate Event Throw.
        /// </summary>
        IntermediateEventThrow = 0x2,
        /// <summary>
        /// Intermediate Event Boundary.
        /// </summary>
        IntermediateEventBoundary = 0x4,
        /// <summary>
        /// Is Non interrupting event.
        /// </summary>
        IsNonInterruptingEvent = 0x8,
        /// <summary>
        /// Ad-Hoc sub-process.
        /// </summary>
        AdHocSubProcess = 0x10,
        /// <summary>
        /// Transaction sub-process.
        /// </summary>
        TransactionSubProcess = 0x20,
        /// <summary>
        /// Event sub-process.
        /// </summary>
        EventSubProcess = 0x40,
        /// <summary>
        /// Data object collection.
        /// </summary>
        DataObjectCollection = 0x80,
        // Named by the modeler UI (007): the interrupting counterpart of IsNonInterruptingEvent.
        Interrupting = 0x100
    }
}

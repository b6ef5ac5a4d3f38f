namespace Prirenor.MD.BusinessEntities.Processes
{
    /// <summary>
    /// Types of workflow transition
    /// </summary>
    public enum TransitionType
    {
        /// <summary>
        /// Normal transition
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Exception transition
        /// </summary>
        Exception = 2,

        /// <summary>
        /// Compensation transition
        /// </summary>
        Compensation = 3,

        /// <summary>
        /// Cancel transition
        /// </summary>
        Cancel = 4,

        /// <summary>
        /// Error transition
        /// </summary>
        Error = 5,

        /// <summary>
        /// Relation transition
        /// </summary>
        Relation = 6,

        /// <summary>
        /// Timer event transition
        /// </summary>
        TimerEvent = 7,

        /// <summary>
        /// Event transition
        /// </summary>
        Event = 8,

        /// <summary>
        /// Message event transition
        /// </summary>
        MessageEvent = 9,

        /// <summary>
        /// Signal event transition
        /// </summary>
        SignalEvent = 10,
    }
}

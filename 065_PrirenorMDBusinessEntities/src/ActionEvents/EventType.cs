namespace Prirenor.MD.BusinessEntities.ActionEvents
{
    /// <summary>
    /// Types of task events
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// Event raised on entering the task
        /// </summary>
        OnEnter = 1,

        /// <summary>
        /// Event raised on saving the task
        /// </summary>
        OnSave = 2,

        /// <summary>
        /// Event raised on leaving the task
        /// </summary>
        OnExit = 3,
    }
}

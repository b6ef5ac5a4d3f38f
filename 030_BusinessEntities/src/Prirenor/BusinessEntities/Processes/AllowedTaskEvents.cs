using System;

namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Enumeration of allowed events, combined
    /// </summary>
    [Flags]
    public enum AllowedTaskEvents
    {
        /// <summary>
        /// Task has no events
        /// </summary>
        None = 0,

        /// <summary>
        /// Task has onEnter Events
        /// </summary>
        OnEnter = 1,

        /// <summary>
        /// Task has onSave events
        /// </summary>
        OnSave = 2,

        /// <summary>
        /// Task has onExit events
        /// </summary>
        OnExit = 4,

        /// <summary>
        /// Task has onEnter and onExit Events
        /// </summary>
        AutomaticEvents = 5,

        /// <summary>
        /// Task has On Timer events
        /// </summary>
        OnTimer = 8,

        /// <summary>
        /// Task has onSave AND onExit Events
        /// </summary>
        ManualEvents = 15,

        /// <summary>
        /// Task has On OnBackExit Events
        /// </summary>
        OnBackExit = 16,

        /// <summary>
        /// Task has On OnBackEnter Events
        /// </summary>
        OnBackEnter = 32,

        /// <summary>
        /// Task has on ontermitate Events
        /// </summary>
        OnTerminate = 64,

        /// <summary>
        /// Task has On OnCommit Events
        /// </summary>
        OnCommit = 128,

        /// <summary>
        /// Task has On OnRollback Events
        /// </summary>
        OnRollBack = 256,

        /// <summary>
        /// Task has onEnter, onExit, OnCommit and OnRollback Events
        /// </summary>
        AutomaticTaskEvents = OnRollBack | OnCommit | OnEnter | OnExit
    }
}

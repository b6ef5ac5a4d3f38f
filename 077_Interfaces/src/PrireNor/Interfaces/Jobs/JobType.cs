namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Represents the types of job available in Prirenor
    /// </summary>
    public enum JobType
    {
        /// <summary>
        /// The job was created by a normal user
        /// and is yet to being executed
        /// </summary>
        User = 1,

        /// <summary>
        /// The job was created by the system (system job)
        /// and is yet to being executed
        /// </summary>
        System = 2,

        /// <summary>
        /// The job is waiting an event to be resume
        /// Example: error step, trigger, signal, etc.
        /// </summary>
        Wait = 3,

        /// <summary>
        /// The job alarm was created via scheduled tasks
        /// and is yet to being executed
        /// </summary>
        Alarm = 4,
    }
}

namespace Prirenor.UtilCommon.Scheduler.Enum
{
    /// <summary>
    /// Describe the types of jobs
    /// </summary>
    public enum JobType: int
    {
        /// <summary>
        /// The user
        /// </summary>
        User = 1, 
        /// <summary>
        /// The system
        /// </summary>
        System = 2, 
        /// <summary>
        /// The wait
        /// </summary>
        Wait = 3, 
        /// <summary>
        /// The alarm
        /// </summary>
        Alarm = 4,
        // Jobs run at once (072 CaseHandlerFacade's RPA retry)
        Immediate = 5,
    }
}

namespace Prirenor.UtilCommon.Scheduler.Enum
{
    /// <summary>
    /// Describe the Content type of the Job
    /// </summary>
    public enum JobContentType: int
    {
        /// <summary>
        /// The undefined
        /// </summary>
        Undefined = -1,
        /// <summary>
        /// The data
        /// </summary>
        Data = 1,
        /// <summary>
        /// The metadata
        /// </summary>
        Metadata = 2,
        // The job processors 017's alarms, timers, bots and agents hand their jobs to (web call, notification,
        // trigger, stored procedure, code, JS expression, read step).
        WEB = 3,
        Notify = 4,
        Trigger = 5,
        StoredProcedure = 6,
        Code = 7,
        JSEXPRESSION = 8,
        ReadStep = 9,
        // The processors 072's CaseHandlerFacade retries RPA jobs with (no binding in 047's factory)
        Bot = 10,
        Automatic = 11,
    }
}

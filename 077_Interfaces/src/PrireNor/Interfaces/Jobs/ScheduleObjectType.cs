namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Describe the object that generates the trigger to schedule a job execution.
    /// </summary>
    public enum ScheduleObjectType
    {
        /// <summary>
        /// The only member is 1, so default(ScheduleObjectType), which is 0, names no member.
        /// </summary>
        StartTimer = 1
    }
}
